/*
 * A hero's union skill ids, with the group id taken from the hero id. MakeSkillData keeps only the
 * hero's skills that are raid union skills of Active type, and returns null without hero data.
 * GetRandomSkill picks one id uniformly and returns 0 when none is picked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// =============================================================================================
// 영웅별 유니온 스킬 데이타
// =============================================================================================
public class UnionSkillByHero
{
	public int	heroId;
	int heroGroupId;

	public List<int> skillIdList = new List<int>();

	public int HeroGroupId {
		get { return heroGroupId; }
	}

	public void AddSkillId(int skId) {
		skillIdList.Add(skId);
	}

	public void SetData(int _heroId) {
		heroId = _heroId;
		heroGroupId = HeroData.ComputeHeroGroupId(heroId);
	}

	public int GetRandomSkill() {
		// Integer Random.Range excludes the maximum, so each stored id is equally likely.
		int index = UnityEngine.Random.Range(0, skillIdList.Count);
		if (skillIdList.Valid(index))
			return skillIdList[index];

		return 0;
	}

	public static UnionSkillByHero MakeSkillData(MyHeroInfo heroInfo)
	{
		// 레이드 스킬은 내 덱에 정보만 있다.
		if (heroInfo == null || heroInfo.Data == null)
			return null;
		
		// An object is returned even when no skill matches, and that alone lets InitRaid enable
		// the union skill.
		var unionSkill = new UnionSkillByHero();
		unionSkill.SetData(heroInfo.HeroId);
		
		for (int i = 0; i < heroInfo.Data.skillIds.Length; ++i) {
			var skId = heroInfo.Data.skillIds[i];
			var sd = Global.db.GetSkillData(skId, false);
			if (sd != null && sd.IsRaidUnionSkill() && sd.skillType == SKILL_TYPE.Active)
				unionSkill.AddSkillId(skId);
		}
		
		return unionSkill;
	}
}
