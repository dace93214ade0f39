/*
 * Lists the player's heroes that have a raid skill of the chosen ability kind, in a reusable
 * scroll view. The owned-hero list is loaded from the database on the first Show. Each later Show
 * or tab click rebuilds the filtered, sorted list from that cache and re-initialises the scroll
 * view. The selected kind stays in cur_kind, so reopening the popup shows the last tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllAssistListPopup : PopupBase
{
	public UIReuseScrollView heroScrollview;
	
	List<HeroHaveData> heroHaveList = new List<HeroHaveData>();

	private List<HeroData> heroDataList = new List<HeroData>();

	private ABILITY_KIND cur_kind = ABILITY_KIND.Attack;
	
	private void InitList()
	{
		heroHaveList.Clear();

		Global.db.GetAllHeroListInSceneHeroList(ref heroHaveList);
	}
	
	public void Show()
	{
		base.Show();
		
		// The list is only fetched while it is empty, so if the database returns no heroes the
		// fetch runs again on each Show.
		if(heroHaveList.Count == 0)
		{
			InitList();
		}

		SetData_RaidAssist(cur_kind);
	}

	void SetData_RaidAssist(ABILITY_KIND kind)
	{
		cur_kind = kind;
		
		HeroData heroData = null;
		
		heroDataList.Clear();
		
		for(int j = 0; j < heroHaveList.Count; j++)
		{
			// Heroes with no matching data are skipped rather than shown as empty rows.
			heroData = Global.db.FindHeroDataByEnd(heroHaveList[j].heroGroupId, -1, heroHaveList[j].tier);

			if(heroData == null)
				continue;

			// ABILITY_KIND.Max turns the filter off and keeps every hero that was found.
			if(cur_kind != ABILITY_KIND.Max)
			{
				if(!HeroSubTypeData.ContainAbilityKind_ByRaidSkill(heroData, cur_kind))
					continue;
			}
			
			heroDataList.Add(heroData); 
		}

		// Sorts ascending by ability_raid, with ties broken by groupId; for example (5, 20), (3,
		// 40), (3, 10) becomes (3, 10), (3, 40), (5, 20).
		heroDataList.Sort((lhs, rhs) =>
		                  {
					if (lhs.ability_raid < rhs.ability_raid) return -1;
					else if (lhs.ability_raid > rhs.ability_raid) return 1;
					
					if (lhs.groupId < rhs.groupId) return -1;
					else if (lhs.groupId > rhs.groupId) return 1;
					
					return 0;
				}
		);
		
		heroScrollview.Init(heroDataList.Count, (item, index) => {
			
			if(heroDataList.Valid(index))
			{
				AllAssistListItem content = item.GetContent<AllAssistListItem>();
				if(content != null)
				{
					content.SetData(heroDataList[index]);
				}
			}			
		});
	}

	public void OnClickAtkType()
	{
		SetData_RaidAssist(ABILITY_KIND.Attack);
	}

	public void OnClickDefType()
	{
		SetData_RaidAssist(ABILITY_KIND.Defence);
	}

	public void OnClickCrowdControlType()
	{
		SetData_RaidAssist(ABILITY_KIND.CC);
	}
}
