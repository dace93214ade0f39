using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raid assists jumping in: when the playing hero raises a condition that the striker table ties
/// to one of its assist heroes, that assist (if off cooldown and the chance rolls) is summoned to
/// use its first active skill.
/// </summary>
public static class StrikerSkill
{
	static readonly Dictionary<int, StrikerSkillInfo> infos = new Dictionary<int, StrikerSkillInfo>();
	static LevelManager infosLevel;   // the battle the infos were built for

	public static bool CheckCondition(SkillManager skillManager, AUTOABILITY_CONDITION condition)
	{
		if (skillManager == null || !LevelPlayData.IsRaid() || LevelManager.Instance == null)
			return false;
		AI owner = skillManager.ai;
		if (owner == null || !owner.IsPlayingPlayer() || owner.IsDead())
			return false;

		StrikerSkillInfo info = GetInfo(owner);
		if (info.activeList == null)
			return false;
		Dictionary<int, SkillCooltimeData> cooltimes = LevelManager.Instance.Cooltime.GetStrikerSkillCooltime(owner.characterId);

		for (int i = 0; i < info.activeList.Count; i++)
		{
			SkillStrikerData data = info.activeList[i];
			if (data.autoAbilityCondition != condition)
				continue;
			SkillCooltimeData cooltime;
			if (cooltimes != null && cooltimes.TryGetValue(data.targetHeroGroupId, out cooltime) && cooltime.RemainTime > 0f)
				continue;
			if (Random.Range(1, 101) > data.autoAbilityRate)
				continue;
			if (!AutoAbilityChecker.IsValidConditionWhenEvent(owner, owner.targetObject.ai, condition, data.autoAbilityParam))
				continue;

			AI striker = LevelManager.Instance.summoners.GetAI(false, data.targetHeroGroupId);
			if (striker == null || striker.skillManager == null)
				continue;
			List<int> skills = striker.skillManager.autoSkillIndexList;
			int skillIndex = skills.Count > 0 ? skills[0] : 0;
			if (!LevelManager.Instance.summoners.SummonStriker(striker, skillIndex, info.afterDelay))
				continue;
			if (cooltimes != null && cooltimes.TryGetValue(data.targetHeroGroupId, out cooltime))
			{
				cooltime.RemainTime = data.cooltime;
				cooltime.EndTime = data.cooltime;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The striker rows of the hero against the raid's assist heroes, built once per hero and battle.
	/// </summary>
	static StrikerSkillInfo GetInfo(AI owner)
	{
		StrikerSkillInfo info;
		if (infosLevel != LevelManager.Instance)
		{
			infos.Clear();
			infosLevel = LevelManager.Instance;
		}
		if (infos.TryGetValue(owner.characterId, out info))
			return info;
		info = new StrikerSkillInfo();
		List<int> targets = new List<int>();
		List<int> assists = Global.me.deck.RaidAssist.HeroIdList;
		for (int i = 0; i < assists.Count; i++)
		{
			if (assists[i] != 0)
				targets.Add(HeroData.ComputeHeroGroupId(assists[i]));
		}
		Global.db.GetSkillStrikerData(HeroData.ComputeHeroGroupId(owner.characterId), ref targets, ref info);
		LevelManager.Instance.Cooltime.AddStrikerCooltime(owner.characterId, targets);
		infos.Add(owner.characterId, info);
		return info;
	}
}
