/*
 * Shows a hero's grade, name, class and introduction, with a second tab that lists the team set
 * buffs related to the hero's group. Show resets the view to the first tab and records the group
 * id. Switching to the buff tab rebuilds the list: it filters the global buff table by that group,
 * sorts it and hands the count plus a fill callback to the reusable scroll view.
 */
using UnityEngine;
using System.Collections;

public class HeroResultInfo : MonoBehaviour 
{	
	private enum HERO_RESULT_TAB {
		HERO_INTRODUCE = 0,
		HERO_TEAMBUFF,
	}

	public HeroIntroduce heroIntroduce;

	public HeroGrade heroGrade;
	public UILabel nameLabel;
	public UILabel classLabel;
	public HeroClassIcon classIcon;
	public UIReuseScrollView teamBuffScrollView;
	/// <summary>
	/// Group id of the hero last passed to Show; the buff tab filters by it.
	/// </summary>
	private int mCurHeroGroupID = 0;
	public UIToggle[] toggleList;

	public void Show(int heroId)
	{
		HeroData heroData = Global.db.GetHeroData(heroId);
		// For an unknown id, the panel is left as it was and is not activated.
		if (heroData == null)
		{
			return;
		}
		
		gameObject.SetActive(true);
		teamBuffScrollView.gameObject.SetActive(false);
		heroIntroduce.gameObject.SetActive(true);
		// Old buff items are cleared, because the buff list is only rebuilt when its tab is
		// opened.
		teamBuffScrollView.RemoveAll();
		mCurHeroGroupID = heroData.groupId;

		for(int i = 0; i < toggleList.Length; i ++)
			toggleList[i].value = (i == 0);

		SetHeroDefaultInfo(heroData);
		SetHeroIntroduce(heroData.groupId);
	}

	private void SetHeroDefaultInfo(HeroData heroInfo)
	{
		heroGrade.SetGrade(heroInfo.grade, 0, 0);
		nameLabel.text = heroInfo.Name;
		classLabel.text = heroInfo.ClassTypeName;
		classIcon.SetData(heroInfo);
	}

	public void OnTab1()
	{
		SetHeroInfoTab( HERO_RESULT_TAB.HERO_INTRODUCE );
	}

	public void OnTab2()
	{
		SetHeroInfoTab( HERO_RESULT_TAB.HERO_TEAMBUFF );
	}

	private void SetHeroInfoTab( HERO_RESULT_TAB tab )
	{
		switch(tab)
		{
		case HERO_RESULT_TAB.HERO_INTRODUCE:
			teamBuffScrollView.gameObject.SetActive( false );
			heroIntroduce.gameObject.SetActive( true );
			break;

		case HERO_RESULT_TAB.HERO_TEAMBUFF:
			teamBuffScrollView.gameObject.SetActive( true );
			heroIntroduce.gameObject.SetActive( false );
			SelectHero();
			break;
		}
	}

	private void SetHeroIntroduce(int heroGroupId)
	{
		if( heroIntroduce != null)
		{
			heroIntroduce.SetData(heroGroupId);
		}
	}

	void SelectHero()
	{
		StartCoroutine("GenerateTeamSetGridList");
	}

	IEnumerator GenerateTeamSetGridList()
	{
		System.Collections.Generic.List<TeamSetBuffSortItem> teamSetList = new System.Collections.Generic.List<TeamSetBuffSortItem>();

		System.Collections.Generic.Dictionary<int, TeamSetBuff> table = Global.db.teamSetBuffTable;
		System.Collections.Generic.Dictionary<int, TeamSetBuff>.Enumerator itr = table.GetEnumerator();

		while( itr.MoveNext() )
		{			
			TeamSetBuff teamSetBuff = itr.Current.Value;

			if( teamSetBuff.IsRelatedWithHeroGroupId( mCurHeroGroupID ) )
			{		
				TeamSetBuffSortItem sortItem = new TeamSetBuffSortItem();
				sortItem.setBuff = itr.Current.Value;

				sortItem.ComputeOrderScore(sortItem.setBuff);

				teamSetList.Add( sortItem );
			}
		}

		// Ascending by orderScore, with ties broken by buff type; items equal on both compare as
		// 0.
		teamSetList.Sort(delegate(TeamSetBuffSortItem lhs, TeamSetBuffSortItem rhs)
		{
			if(lhs.orderScore < rhs.orderScore) return -1;
			if(lhs.orderScore > rhs.orderScore) return 1;

			if(lhs.setBuff.type < rhs.setBuff.type) return -1;
			if(lhs.setBuff.type > rhs.setBuff.type) return 1;

			return 0;
		});

		teamBuffScrollView.RemoveAll();

		// The callback fills the item at index i from the sorted list that the closure captures.
		teamBuffScrollView.Init(teamSetList.Count, delegate( UIListItem item, int i )
		{
			TeamSetBuffItem itemInfo = item.GetContent<TeamSetBuffItem>();
			itemInfo.SetData(teamSetList[i].setBuff);
		});

		// All the work is done before this single yield.
		yield return 0;
	}
}
