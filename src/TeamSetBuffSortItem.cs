/*
 * Computes a sort score for a team set buff, where fully available sets of many known heroes get
 * the most negative values. HeroGradeCount buffs simply use their id. Only orderScore and
 * isTeamChangeEnable are written; the setBuff field is left as it was.
 */
using UnityEngine;
public struct TeamSetBuffSortItem
{
	public TeamSetBuff setBuff;
	public int orderScore;
	public bool isTeamChangeEnable;
	public void ComputeOrderScore(TeamSetBuff setBuff, bool isRaid = false)
	{
		if (setBuff.type == TEAMSETBUFF_TYPE.HeroGradeCount)
		{
			this.orderScore = setBuff.id;
			return;
		}
		// Example: a buff with id 5 and 3 known heroes, all owned, scores -5 - 3000 - 30000 -
		// 100000 = -133005. With only 2 of them owned, it scores -5 - 2000 - 30000 = -32005.
		int knownCount = 0;
		int ownedCount = 0;
		int heroCount = setBuff.values.Length;
		bool usable = true;
		UsedHeroGroupIdList usedHeroList = Global.me.raidDataHelper.GetUsedHeroList();
		for (int i = 0; i < heroCount; i++)
		{
			HeroData heroDataByGroupId = Global.db.GetHeroDataByGroupId(setBuff.values[i]);
			if (heroDataByGroupId != null)
			{
				knownCount++;
				HeroList.Desc heroDesc = Global.heroList.GetHeroDesc(heroDataByGroupId.HeroGroupId, false);
				// In raid mode, a hero also counts only if it can join raids and is not already
				// used. Outside raids, usable stays true.
				if (isRaid)
				{
					usable = (heroDesc != null && heroDesc.JoinRaid && !usedHeroList.IsUsedHero(heroDataByGroupId.groupId));
				}
				if (heroDesc != null && heroDesc.Own && usable)
				{
					ownedCount++;
				}
			}
		}
		this.isTeamChangeEnable = (knownCount == ownedCount);
		this.orderScore = -setBuff.id;
		this.orderScore -= 1000 * ownedCount;
		this.orderScore -= 10000 * knownCount;
		if (this.isTeamChangeEnable)
		{
			this.orderScore -= 100000;
		}
	}
}
