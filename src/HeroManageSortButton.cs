/*
 * Drives the hero list's controls: a class and ownership filter combo, a tier-order combo, and
 * grade and level sort buttons. Each setting lives either in ConfigUI or in this instance's
 * private fields, chosen on every access by isStored. Init must run first: it stores the change
 * callbacks, fills each combo once and selects the current values. UpdateList builds one
 * HeroManageHeroData per entry of Global.heroList.table, drops filtered entries and sorts the rest
 * with HeroManageHeroData.Compare under the current settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroManageSortButton : MonoBehaviour
{
	public ComboBox filter;
	public ComboBox tierFilter;

	public SortButton sortGrade;
	public SortButton sortLevel;

	public GameObject sortGradeSelected;
	public GameObject sortLevelSelected;

	private OnChanged onSortChanged;
	private OnChanged onFilterChanged;

    public delegate void OnChanged();

	private HERO_FILTER heroListFilter;
    private HERO_SORT heroLevelSort;
	private HERO_SORT heroGradeSort;
	private HERO_SORT heroTierSort;
	private bool heroLevelSortEnable = true;
	/// <summary>
	/// Decides where all five setting properties read and write; changing it mid-use switches which
	/// set of values is in effect.
	/// </summary>
	public bool isStored = true;

	/// <summary>
	/// The other four setting properties follow this same pattern.
	/// </summary>
	private HERO_FILTER HeroListFilter
	{
		get
		{
			if (isStored)
			{
				return ConfigUI.HeroListFilter;
			}
			return heroListFilter;
		}
		set
		{
			if (isStored)
			{
				ConfigUI.HeroListFilter = value;
			}
			else
			{
				heroListFilter = value;
			}
		}
	}

    private HERO_SORT HeroLevelSort
    {
        get
        {
            if (isStored)
            {
                return ConfigUI.HeroLevelSort;
            }
            return heroLevelSort;
        }
        set
        {
            if (isStored)
            {
                ConfigUI.HeroLevelSort = value;
            }
            else
            {
                heroLevelSort = value;
            }
        }
    }

	private HERO_SORT HeroGradeSort
	{
		get
		{
			if (isStored)
			{
				return ConfigUI.HeroGradeSort;
			}
			return heroGradeSort;
		}
		set
		{
			if (isStored)
			{
				ConfigUI.HeroGradeSort = value;
			}
			else
			{
				heroGradeSort = value;
			}
		}
	}

	private HERO_SORT HeroTierSort
	{
		get
		{
			if (isStored)
			{
				return ConfigUI.HeroTierSort;
			}
			return heroTierSort;
		}
		set
		{
			if (isStored)
			{
				ConfigUI.HeroTierSort = value;
			}
			else
			{
				heroTierSort = value;
			}
		}
	}

	private bool HeroLevelSortEnable
	{
		get
		{
			if (isStored)
			{
				return ConfigUI.HeroLevelSortEnable;
			}
			return heroLevelSortEnable;
		}
		set
		{
			if (isStored)
			{
				ConfigUI.HeroLevelSortEnable = value;
			}
			else
			{
				heroLevelSortEnable = value;
			}
		}
	}

	public void Toggle()
	{
		if (gameObject.activeSelf)
		{
			Hide();
		}
		else
		{
			// Both dropdowns close before the panel appears, so it never opens with a list
			// expanded.
			filter.Close();
			tierFilter.Close();
			gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Init(OnChanged onSortChanged, OnChanged onFilterChanged)
	{
		this.onSortChanged = onSortChanged;
		this.onFilterChanged = onFilterChanged;

        sortLevel.SetData(HeroLevelSort == HERO_SORT.Asc);
        sortGrade.SetData(HeroGradeSort == HERO_SORT.Asc);

		// Items are added only when the combo is empty, so calling Init again neither duplicates
		// entries nor re-registers the callback. The item order must match HERO_FILTER, because
		// selected indices are cast straight to it.
		if (filter.GetItemCount() == 0)
		{
			filter.SetOnChanged(OnComboChanged);
			filter.AddItem(Localization.Get("BTN_ALL"));
			filter.AddItem(Localization.Get("BTN_SORT_TYPE_UNIVERSAL"));
			filter.AddItem(Localization.Get("BTN_SORT_TYPE_BLAST"));
			filter.AddItem(Localization.Get("BTN_SORT_TYPE_SPEED"));
			filter.AddItem(Localization.Get("BTN_SORT_TYPE_COMBAT"));
			filter.AddItem(Localization.Get("BTN_DONTHAVE"));
			filter.AddItem(Localization.Get("BTN_HAVE"));
		}
		filter.Close();
		filter.Select((int)HeroListFilter);

		// Item indices 0 to 2 are cast straight to HERO_SORT, so this order must match that enum.
		if (tierFilter.GetItemCount() == 0)
		{
			tierFilter.SetOnChanged(OnTierComboChanged);
			tierFilter.AddItem(Localization.Get("BTN_TIERSORT_DESC"));
			tierFilter.AddItem(Localization.Get("BTN_TIERSORT_ASC"));
			tierFilter.AddItem(Localization.Get("BTN_TIERSORT_UNC"));
		}
		tierFilter.Close();
		tierFilter.Select((int)HeroTierSort);

		UpdateSortTypeUI();
	}

	/// <summary>
	/// Only resets the stored values; no control is refreshed and no callback fires.
	/// </summary>
	public void InitConfg()
	{
		HeroListFilter = HERO_FILTER.ALL;
		HeroLevelSort = HERO_SORT.Desc;
		HeroGradeSort = HERO_SORT.Desc;
		HeroLevelSortEnable = true;
		HeroTierSort = HERO_SORT.Desc;
	}

	private void UpdateSortTypeUI()
	{
		sortGradeSelected.SetActive(!HeroLevelSortEnable);
		sortLevelSelected.SetActive(HeroLevelSortEnable);
	}

	public bool IsFiltered(bool own, HERO_CLASS heroClass)
	{
		return IsFiltered(own, heroClass, HeroListFilter);
	}

	/// <summary>
	/// Returns true when the hero should be hidden. For example, CLASS_BLAST with a Speed hero
	/// gives true, while ALL gives false for every hero.
	/// </summary>
	public bool IsFiltered(bool own, HERO_CLASS heroClass, HERO_FILTER filter)
	{
		switch (filter)
		{
			case HERO_FILTER.CLASS_UNIVERSE:
				return (heroClass != HERO_CLASS.Universe);
			case HERO_FILTER.CLASS_BLAST:
				return (heroClass != HERO_CLASS.Blast);
			case HERO_FILTER.CLASS_SPEED:
				return (heroClass != HERO_CLASS.Speed);
			case HERO_FILTER.CLASS_COMBAT:
				return (heroClass != HERO_CLASS.Combat);
			case HERO_FILTER.NOTOWN:
				return own;
			case HERO_FILTER.OWN:
				return !own;
			default:
				return false;
		}
	}

	public void OnClickSortGrade()
    {
        // A click while level sort is active only switches modes and keeps the direction; a click
        // on the already active grade sort flips it.
        if (!HeroLevelSortEnable)
        {
            sortGrade.SetData(!sortGrade.ascending);
        }
        HeroLevelSortEnable = false;
        HeroGradeSort = sortGrade.ascending ? HERO_SORT.Asc : HERO_SORT.Desc;
        UpdateSortTypeUI();
        if (onSortChanged != null)
        {
            onSortChanged();
        }
    }

	public void OnClickSortLevel()
	{
		// Same toggle rule as the grade button, for level sort.
		if (HeroLevelSortEnable)
		{
			sortLevel.SetData(!sortLevel.ascending);
		}
		HeroLevelSortEnable = true;
        HeroLevelSort = sortLevel.ascending ? HERO_SORT.Asc : HERO_SORT.Desc;
		UpdateSortTypeUI();
		if (onSortChanged != null)
		{
			onSortChanged();
		}
	}

	public void OnClickFilter()
	{
		filter.OnClickExpand();
		tierFilter.Close();
	}

	public void OnClickFilterTier()
	{
		filter.Close();
		tierFilter.OnClickExpand();
	}

	private void OnComboChanged(int idx)
	{
		HeroListFilter = (HERO_FILTER)idx;
		if (onFilterChanged != null)
		{
			onFilterChanged();
		}
	}

	private void OnTierComboChanged(int idx)
	{
		HeroTierSort = (HERO_SORT)idx;
		if (onSortChanged != null)
		{
			onSortChanged();
		}
	}

	public void Sort(ref List<HeroManageHeroData> list)
	{
		if (isStored)
		{
			// The stored mode also re-sorts the player's own hero list.
			Global.me.SortMyHeroes();
		}

		if (list != null)
		{
			// The comparer reads the setting properties on every comparison.
			list.Sort((HeroManageHeroData lhs, HeroManageHeroData rhs) => 
			{ return lhs.Compare(rhs, HeroLevelSortEnable, HeroTierSort, HeroLevelSort, HeroGradeSort); }
			);
		}
	}

    public void UpdateList(ref List<HeroManageHeroData> heroDataList)
    {
		heroDataList.Clear();

		HeroData heroData = null;
		// Both are reused across iterations; each branch reassigns the one it uses before it is
		// read.
		MyHeroInfo heroInfo = null;

		Dictionary<int, HeroList.Desc>.Enumerator iter = Global.heroList.table.GetEnumerator();
		while (iter.MoveNext())
		{
			// An owned hero whose info is missing keeps AllKind, which any class filter hides but
			// ALL and OWN keep.
			HERO_CLASS heroClass = HERO_CLASS.AllKind;
			if (iter.Current.Value.Own)
			{
				heroInfo = Global.me.GetHeroByGroupId(iter.Current.Key);
				if (heroInfo != null && heroInfo.Data != null)
				{
					heroClass = heroInfo.Data.classType;
				}
			}
			else
			{
				heroData = Global.db.FindHeroDataByStart(iter.Current.Key, -1);
				// The lookup's result is read without a null check, so every unowned group must
				// resolve to data.
				heroClass = heroData.classType;
			}

			if (IsFiltered(iter.Current.Value.Own, heroClass))
			{
				continue;
			}

			HeroManageHeroData item = new HeroManageHeroData();
			item.heroGroupId = iter.Current.Key;
			if (iter.Current.Value.Own)
			{
				item.heroInfo = heroInfo;
			}
			else
			{
				item.heroData = heroData;
				item.ownable = iter.Current.Value.Ownable;
			}
			heroDataList.Add(item);
		}

		Sort(ref heroDataList);
	}

	public void GetCount(ref int count, ref int total)
	{
		total = 0;
		count = 0;

		Dictionary<int, HeroList.Desc>.Enumerator iter = Global.heroList.table.GetEnumerator();

		HERO_FILTER heroFilter = HeroListFilter;
		// Ownership filters are widened to ALL so both numbers reflect only the class filter. With
		// Blast selected, 10 Blast heroes and 4 owned give count 4 and total 10.
		if (heroFilter == HERO_FILTER.NOTOWN || heroFilter == HERO_FILTER.OWN)
		{
			heroFilter = HERO_FILTER.ALL;
		}

		while (iter.MoveNext())
		{
			HERO_CLASS heroClass = Global.db.GetHeroClass(iter.Current.Key);
			if (IsFiltered(iter.Current.Value.Own, heroClass, heroFilter))
			{
				continue;
			}

			total++;
			if (iter.Current.Value.Own)
			{
				count++;
			}
		}
	}
};
