/*
 * Holds one row of the hero management list and orders two rows for sorting. A row is either an
 * owned hero (heroInfo set) or an unowned hero's static data (heroData set). Compare ranks ownable
 * rows first and owned rows next, hands two owned heroes to MyHeroInfo.Compare, and otherwise
 * falls back to tier, grade, remaining count and group id.
 */
using System;

public class HeroManageHeroData
{
	public int heroGroupId;
	public MyHeroInfo heroInfo;
	public HeroData heroData;
	public bool ownable;

	/// <summary>
	/// Prefers the owned hero's data; the raw heroData field is filled only for unowned rows.
	/// </summary>
	public HeroData HeroData
	{
		get
		{
			if (heroInfo != null)
			{
				return heroInfo.Data;
			}
			return heroData;
		}
	}

	public bool HasHero
	{
		get { return (heroInfo != null); }
	}

	public int Compare(HeroManageHeroData rhs, bool isLevelSort, HERO_SORT tierSort, HERO_SORT levelSort, HERO_SORT gradeSort)
	{
		// A zero here means both rows have heroInfo or both lack it, so past the next check only
		// two unowned rows remain.
		int ret = CompareCommon(rhs);
		if (ret != 0)
		{
			return ret;
		}

		//양 쪽다 획득한 영웅일 경우
		if (heroInfo != null && rhs.heroInfo != null)
		{
			return heroInfo.Compare(rhs.heroInfo, tierSort, isLevelSort, levelSort, gradeSort);
		}
		// The active sort mode picks the direction: with isLevelSort true and levelSort Desc,
		// grades below are compared descending.
		bool descOrder = true;
		if (isLevelSort)
		{
			descOrder = (levelSort == HERO_SORT.Desc);
		}
		else
		{
			descOrder = (gradeSort == HERO_SORT.Desc);
		}
		return CompareDefault(rhs, descOrder, tierSort);
	}

	/// <summary>
	/// UpdateList sets ownable only on unowned rows, so an ownable but unowned hero sorts ahead of
	/// owned ones.
	/// </summary>
	private int CompareCommon(HeroManageHeroData rhs)
	{
		//우선순위에 따라 순서 정렬
		if (ownable && !rhs.ownable)
		{
			return -1;
		}
		if (!ownable && rhs.ownable)
		{
			return 1;
		}

		if (heroInfo != null && rhs.heroInfo == null)
		{
			return -1;
		}
		if (heroInfo == null && rhs.heroInfo != null)
		{
			return 1;
		}

		return 0;
	}

	private int CompareDefault(HeroManageHeroData rhs, bool descOrder, HERO_SORT heroTierSort)
	{
		int ret = 0;

		int myTierGrade = (int)((heroData != null) ? heroData.TierGrade : TIER.NONE);
		int rhsTierGrade = (int)((rhs.heroData != null) ? rhs.heroData.TierGrade : TIER.NONE);

		// Tier is compared before grade unless the mode is UnUsed; value 0 keeps the numeric tier
		// order, and Asc inverts it.
		if (0 == heroTierSort)
		{
			ret = myTierGrade.CompareTo(rhsTierGrade);
			if (ret != 0)
			{
				return ret;
			}
		}
		else if (HERO_SORT.Asc == heroTierSort)
		{
			ret = myTierGrade.CompareTo(rhsTierGrade);
			if (ret != 0)
			{
				return -ret;
			}
		}

		// A row with no data counts as grade 0 and tier NONE.
		int myGrade = (heroData != null) ? (int)heroData.grade : 0;
		int rhsGrade = (rhs.heroData != null) ? (int)rhs.heroData.grade : 0;

		ret = myGrade.CompareTo(rhsGrade);
		if (ret != 0)
		{
			return descOrder ? -ret : ret;
		}

		// UnUsed compares tier only once grades are equal.
		if (HERO_SORT.UnUsed == heroTierSort)
		{
			//비교그룹.티어 순으로 정렬
			ret = myTierGrade.CompareTo(rhsTierGrade);
			if (ret != 0)
			{
				return ret;
			}
		}

		ret = MyHeroInfo.CompareRemainCountForGet(HeroData, rhs.HeroData);
		if (ret != 0)
		{
			return ret;
		}

		// The group id is the last tie-breaker, in the same direction as the grade.
		return MyHeroInfo.CompareHeroGroupId(heroGroupId, rhs.heroGroupId, descOrder);
	}
};
