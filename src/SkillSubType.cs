using UnityEngine;

public class SkillSubType
{
	public static SKILL_KIND GetSkillKind() {
		return SKILL_KIND.Normal;
	}

	public static int GetAbilityCount(bool isRaid) {
		// 아군 레이드 스킬을 cs파일에 상수로 추가하지 않기 위해서.
		// 레이드에서는 아군에만 적용하므로…
		return isRaid ? 1 : HeroData.SUBTYPE_ABILITY_COUNT;
	}

	// 내장된 SkillSubType 정보에 의한 패시브 스킬 ApplyPasssive 여부 반환
	static bool ApplyPassiveSkill(SUBTYPE_TYPE subType, ref SkillManager skillMgr, bool isRaid) {
		// 0은 정보 없음
		if (subType == SUBTYPE_TYPE.NONE)
			return false;

		HeroSubTypeData.Skills dataSkills = HeroSubTypeData.GetSkills(subType);
		if (dataSkills == null)
			return false;

		var result = false;
		var skillIDS = isRaid ? dataSkills.skillIds_raid : dataSkills.skillIds;
		for (int i = 0; i < skillIDS.Length; ++i)
		{
			if (skillIDS[i] == 0)
				continue;

			SkillData skillData = Global.db.GetSkillData(skillIDS[i], false);
			if (skillData == null)
				continue;

			if (skillData.autoAbilityId == 0)
				continue;

			result = true;
			skillMgr.AddComponent_PassiveSkills();
			skillMgr.passiveSkills.AddAutoSkillInfo(skillIDS[i], GetSkillKind(), false);
		}

		return result;
	}

	// MyHeroInfo의 SkillSubType 정보에 의한 패시브 스킬 ApplyPasssive 여부 반환
	public static bool ApplyPassiveSkill(MyHeroInfo heroInfo, ref SkillManager skillMgr, bool isRaid)
	{
		var result = false;

		// 레이드에서는 zone에 저장된 덱 정보에서 어시스트만 불러온다. (지원 호출을 한 경우에 한해서)
		if (isRaid) {
			var heroList = Global.me.deck.RaidAssist.HeroIdList;
			for (var i = 0; i < heroList.Count; ++i) {
				var heroData = Global.db.GetHeroData(heroList[i]);
				if (heroData != null && ApplyPassiveSkill(heroData.ability_raid, ref skillMgr, isRaid))
					result = true;
			}
		}
		else {
			// heroInfo가 진짜 내 영웅인 경우에만 통과
			if (heroInfo == null || heroInfo.Data == null)
				return false;

			var heroData = heroInfo.Data;
			for (int i = 0; i < heroData.abilitys.Length; ++i) {
				if (ApplyPassiveSkill(heroData.abilitys[i], ref skillMgr, isRaid))
					result = true;
			}
		}

		return result;
	}

	// 내장된 SkillSubType 정보에 의한 ApplyStatus 적용
	static void ApplyStatus(SUBTYPE_TYPE subType, ref StatusData status, int heroLevel, bool isRaid) {
		// 0은 정보 없음
		if (subType == SUBTYPE_TYPE.NONE)
			return;

		HeroSubTypeData.Skills dataSkills = HeroSubTypeData.GetSkills(subType);
		if (dataSkills == null)
			return;

		var skillIDS = isRaid ? dataSkills.skillIds_raid : dataSkills.skillIds;
		for (int i = 0; i < skillIDS.Length; ++i)
		{
			if (skillIDS[i] == 0)
				continue;

			StatusData.ApplySkillAbility(ref status, skillIDS[i], heroLevel, GetSkillKind());
		}
	}

	// MyHeroInfo의 SkillSubType 정보에 의한 ApplyStatus 적용
	public static void ApplyStatus(MyHeroInfo heroInfo, ref StatusData status, int heroLevel, bool isRaid)
	{
		// 레이드에서는 zone에 저장된 덱 정보에서 어시스트만 불러온다. (지원 호출을 한 경우에 한해서)
		if (isRaid) {
			var heroList = Global.me.deck.RaidAssist.HeroIdList;
			for (var i = 0; i < heroList.Count; ++i) {
				var heroData = Global.db.GetHeroData(heroList[i]);
				if (heroData != null) {
					ApplyStatus(heroData.ability_raid, ref status, heroLevel, isRaid);
				}
			}
		}
		else {
			// heroInfo가 진짜 내 영웅인 경우에만 통과
			if (heroInfo == null || heroInfo.Data == null)
				return;

			var heroData = heroInfo.Data;
			for (int i = 0; i < heroData.abilitys.Length; ++i) {
				ApplyStatus(heroData.abilitys[i], ref status, heroLevel, isRaid);
			}
		}
	}
}
