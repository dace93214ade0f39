/*
 * Lists heroes in three tabbed scroll views (all heroes, owned heroes and unowned heroes) and
 * sorts them by level or by grade. OnEnable reloads charList from the database, re-applies the
 * last chosen sort and shows the current tab. Each tab's view is built once, on first show, with a
 * callback that binds the row at an index to a hero card; the owned and unowned tabs first copy
 * group ids out of charList. Sorting reorders charList, the owned-id list and the player's own
 * hero list in place, then refreshes every view so the rows rebind.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one row of the hero list: a hero group, whether the player has it, and the flags used for
/// ordering.
/// </summary>
public class HeroHaveData
{
	public bool have;
	public int heroGroupId;
	public HERO_CLASS heroClass;
	public bool newHero;
	public TIER tier = TIER.ONE;

	/// <summary>
	/// Puts new heroes first, then TIER.TWO before any other tier, then the lower group id first.
	/// For two non-new heroes of the same tier with ids 7 and 3, it returns 1, so 3 comes first.
	/// </summary>
	public int CompareByNew(HeroHaveData rhs)
	{
		if(newHero != rhs.newHero)
			return newHero ? -1 : 1;

		if(tier != rhs.tier)
			return tier == TIER.TWO ? -1 : 1;

		if(heroGroupId != rhs.heroGroupId)
			return heroGroupId > rhs.heroGroupId ? 1 : -1;

		return 0;
	}
}

public class LobbyHeroListPanel : MonoBehaviour
{
    public UIReuseScrollView[] dragPanels;
    public UILabel labelHeroCount;
    public GameObject prefabHeroCard;

    /// <summary>
    /// Each array holds two indicators: index 0 is shown when the direction flag is false, and
    /// index 1 when it is true. The property setters below need both entries to exist.
    /// </summary>
    public GameObject[] gradeSortSprite;
    public GameObject[] levelSortSprite;

	private bool gradeSortAscending = true;
	/// <summary>
	/// Starts false, so the first level-button click flips it to true and sorts ascending.
	/// </summary>
	private bool levelSortAscending;

	public bool GradeSortAscending
	{
		get {return gradeSortAscending;}
		set {
			gradeSortAscending = value;
			gradeSortSprite[0].SetActive(!gradeSortAscending);
			gradeSortSprite[1].SetActive(gradeSortAscending);
		}
	}

	public bool LevelSortAscending
	{
		get {return levelSortAscending;}
		set {
			levelSortAscending = value;
			levelSortSprite[0].SetActive(!levelSortAscending);
			levelSortSprite[1].SetActive(levelSortAscending);
		}
	}

	/// <summary>
	/// Tracks the tab currently shown: 0 is all heroes, 1 is owned, 2 is unowned.
	/// </summary>
	private int panelIndex = 0;

	private List<HeroHaveData> charList = new List<HeroHaveData>();
	/// <summary>
	/// Group ids of owned and unowned heroes, copied from charList when their tab's view is built.
	/// </summary>
	private List<int> charList_have = new List<int>();
    private List<int> charList_donthave = new List<int>();

	/// <summary>
	/// Remembers the last sort mode so OnEnable re-applies it after reloading charList.
	/// </summary>
	private bool sortByLevel = true;
    // make the cards look bigger
    private float scaleSize = 1.1f;
	void OnBack()
	{
        
		// Resets to level sort and the first tab. panelIndex is set before it is used, so the
		// first tab's view is the one scrolled back.
		sortByLevel = true;
		panelIndex = 0;

		dragPanels [panelIndex].ResetPosition(true);
		CommonUtil.ResetToggles(gameObject, -1);
	}
	
	private void Start()
	{
    }
	
	void OnEnable()
	{
		// Cleared so the reload starts from an empty list.
		charList.Clear();
		Global.db.GetAllHeroListInSceneHeroList(ref charList);
		
		// 정렬
		if(sortByLevel == false)
			SortByGrade();
		else
			SortByLevel();

        ShowCardListPanel(panelIndex);

		// Shows owned over total, such as 12/40 for 12 owned heroes out of 40 listed.
		labelHeroCount.text = string.Format ("{0}/{1}", Global.me.myHeroes.Count, charList.Count);
	}
	
    private void ShowCardListPanel(int panelIndex)
    {
		// Stored so OnEnable reopens the same tab.
		this.panelIndex = panelIndex;
		
        // Each view is built only once; the count passed to Init is the list's size at that
        // moment.
        if(dragPanels[panelIndex].init == false)
        {
            switch(panelIndex)
            {
            case 0:
                dragPanels[panelIndex].Init(charList.Count,
                    delegate(UIListItem item, int index) {
				
						HeroHaveData heroData = charList [index];
						int heroGroupId = heroData.heroGroupId;
						bool have = heroData.have;
						
						// item = 생성된 프리팹의 UIListItem 클래스
						// index = 리스트의 인덱스
						UIListItemHeroCard itemContent = item.GetContent<UIListItemHeroCard>();
						if (null == itemContent) {
							Debug.LogError ("UIListItemHeroCard is null", LogFilter.SYSTEM);
							return;
						}
				
						// Owned heroes bind the player's hero info and unowned ones bind the
						// static hero data. A failed lookup skips SetData, but the card is still
						// scaled.
						if(have)
						{
							MyHeroInfo myHeroInfo = Global.me.GetHeroByGroupId(heroGroupId);
							if(myHeroInfo != null)
							{
								itemContent.SetData (prefabHeroCard, myHeroInfo);
							}
						}
						else
						{
							HeroData characterData = Global.db.GetHeroDataByGroupId(heroGroupId);
							if(characterData != null)
							{
								itemContent.SetData (prefabHeroCard, characterData);
							}
						}

                        itemContent.gameObject.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);

					}
				);
                break;
            case 1:
				// Builds the owned-id list in charList's current order; later sorts reorder it
				// through SortByLevel and SortByGrade.
				charList_have.Clear();
				
				for(int i = 0 ; i < charList.Count ; i++)
				{
					HeroHaveData heroData = charList [i];
					
					if(heroData.have == false)
						continue;
					
					charList_have.Add (heroData.heroGroupId);
				}
				
                dragPanels[panelIndex].Init(charList_have.Count,
				(item, index) => 
				            {
                                // item = 생성된 프리팹의 UIListItem 클래스
                                // index = 리스트의 인덱스
                                UIListItemHeroCard itemContent = item.GetContent<UIListItemHeroCard>();
                                int heroGroupId = charList_have[index];
                                MyHeroInfo myHeroInfo = Global.me.GetHeroByGroupId(heroGroupId);
				
                                if (myHeroInfo != null)
                                {
                                    itemContent.SetData (prefabHeroCard, myHeroInfo);
                                }

                                itemContent.gameObject.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
				            }	);
				break;
            case 2:
				// Applies the same filter inverted, for unowned heroes.
				charList_donthave.Clear();
				
				for(int i = 0 ; i < charList.Count ; i++)
				{
					HeroHaveData heroData = charList [i];
					
					if(heroData.have == true)
						continue;
					
					charList_donthave.Add (heroData.heroGroupId);
				}
				
                dragPanels[panelIndex].Init(charList_donthave.Count,
				(item, index) => 
				            {
                                // item = 생성된 프리팹의 UIListItem 클래스
                                // index = 리스트의 인덱스
                                UIListItemHeroCard itemContent = item.GetContent<UIListItemHeroCard>();
                                int heroGroupId = charList_donthave[index];
                                HeroData characterData = Global.db.GetHeroDataByGroupId(heroGroupId);

                                itemContent.SetData (prefabHeroCard, characterData);

                                itemContent.gameObject.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
                            }   );
                break;
            }
        }

        // Only the chosen view stays active. A view that becomes active is scrolled back to its
        // start, while one that is already active keeps its position.
        for (int i = 0; i < dragPanels.Length; ++i)
        {
            bool isActive = i == panelIndex;
            if (dragPanels[i].gameObject.activeInHierarchy != isActive) 
            {
                dragPanels[i].gameObject.SetActive(isActive);
            
                if (isActive)
				{
                    dragPanels[i].ResetPosition(true);
				}
			}
        }
    }

    public void OnClickTabButton1()
    {
        ShowCardListPanel(0);
    }

    public void OnClickTabButton2()
    {
        ShowCardListPanel(1);
    }

    public void OnClickTabButton3()
    {
        ShowCardListPanel(2);
    }

	/// <summary>
	/// The sign sets the direction: with sign 1 the lower grade returns -1 and comes first, and
	/// with -1 the order is reversed. Equal grades fall through to awaken grade.
	/// </summary>
	int CompareGrade(MyHeroInfo heroInfoLhs, MyHeroInfo heroInfoRhs, int sign)
	{
		int gradeOrAwakenGradeLhs = heroInfoLhs.Grade;
		int gradeOrAwakenGradeRhs = heroInfoRhs.Grade;
		if(gradeOrAwakenGradeLhs < gradeOrAwakenGradeRhs)
			return -sign;
		else if(gradeOrAwakenGradeLhs > gradeOrAwakenGradeRhs)
			return sign;
		
		gradeOrAwakenGradeLhs = heroInfoLhs.AwakenGrade;
		gradeOrAwakenGradeRhs = heroInfoRhs.AwakenGrade;
		if(gradeOrAwakenGradeLhs < gradeOrAwakenGradeRhs)
			return -sign;
		else if(gradeOrAwakenGradeLhs > gradeOrAwakenGradeRhs)
			return sign;
		
		return 0;
	}

	int CompareLevel(MyHeroInfo heroInfoLhs, MyHeroInfo heroInfoRhs, int sign)
	{
		int levelLhs = heroInfoLhs.Level;
		int levelRhs = heroInfoRhs.Level;

		if(levelLhs < levelRhs)
			return -sign;
		else if(levelLhs > levelRhs)
			return sign;
		
		return 0;
	}

	int CompareHeroGroupId(MyHeroInfo heroInfoLhs, MyHeroInfo heroInfoRhs, int sign)
	{
		int bySign = heroInfoLhs.HeroGroupId;
		int otherSign = heroInfoRhs.HeroGroupId;
		
		if(bySign < otherSign)
			return -sign;
		else if(bySign > otherSign)
			return sign;
		
		return 0;
	}

	/// <summary>
	/// Owned heroes always sort before unowned ones, whatever the direction, and two unowned heroes
	/// put the higher group id first. Two owned heroes compare grade, then level, then group id,
	/// all in the grade direction. Ascending with grades 3 and 5 returns -1, so grade 3 comes
	/// first.
	/// </summary>
	public int CompareGrade(int heroGroupIdLhs, int heroGroupIdRhs)
	{
		MyHeroInfo heroInfoLhs = Global.me.GetHeroByGroupId(heroGroupIdLhs);
		MyHeroInfo heroInfoRhs = Global.me.GetHeroByGroupId(heroGroupIdRhs);
		
		if(heroInfoLhs != null && heroInfoRhs == null)
			return -1;
		else if(heroInfoLhs == null && heroInfoRhs != null)
			return 1;
		else if(heroInfoLhs == null && heroInfoRhs == null)
		{
			if(heroGroupIdLhs > heroGroupIdRhs)
				return -1;

			return 1;
		}
		else// heroInfo != null
		{
			int sign = -1;
			if(GradeSortAscending)
				sign = 1;
			
			int result = CompareGrade(heroInfoLhs, heroInfoRhs, sign);
			if(result != 0)
				return result;
			
			result = CompareLevel(heroInfoLhs, heroInfoRhs, sign);
			if(result != 0)
				return result;

			return CompareHeroGroupId(heroInfoLhs, heroInfoRhs, sign);
		}
	}

	/// <summary>
	/// Owned heroes come before unowned ones. Two unowned heroes put the one with more inventory
	/// items under its heroMapId first (for example, 30 against 10 gives -1), then the higher group
	/// id. Two owned heroes compare level, then grade, awaken grade and group id, all in the level
	/// direction.
	/// </summary>
	public int CompareLevel(int heroGroupIdLhs, int heroGroupIdRhs)
	{	
		MyHeroInfo heroInfoLhs = Global.me.GetHeroByGroupId(heroGroupIdLhs);
		MyHeroInfo heroInfoRhs = Global.me.GetHeroByGroupId(heroGroupIdRhs);
		
		if(heroInfoLhs != null && heroInfoRhs == null)
			return -1;
		else if(heroInfoLhs == null && heroInfoRhs != null)
			return 1;
		else if(heroInfoLhs == null && heroInfoRhs == null)
		{
			HeroData characterDataLhs = Global.db.GetHeroDataByGroupId(heroGroupIdLhs);
			HeroData characterDataRhs = Global.db.GetHeroDataByGroupId(heroGroupIdRhs);
			
			int lhsItemCount = Global.me.inventory.GetItemCount(characterDataLhs.heroMapId);
			int rhsItemCount = Global.me.inventory.GetItemCount(characterDataRhs.heroMapId);
			
			if( lhsItemCount != rhsItemCount)
				return lhsItemCount > rhsItemCount ? -1 : 1;

			if(heroGroupIdLhs > heroGroupIdRhs)
				return -1;

			return 1;
		}
		else// heroInfo != null
		{
			int sign = -1;
			if(LevelSortAscending)
				sign = 1;
			
			int levelOrGradeOrAwakenGradeOrHeroGroupIdLhs = heroInfoLhs.Level;
			int levelOrGradeOrAwakenGradeOrHeroGroupIdRhs = heroInfoRhs.Level;
			if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs < levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return -sign;
			else if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs > levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return sign;

			levelOrGradeOrAwakenGradeOrHeroGroupIdLhs = heroInfoLhs.Grade;
			levelOrGradeOrAwakenGradeOrHeroGroupIdRhs = heroInfoRhs.Grade;
			if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs < levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return -sign;
			else if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs > levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return sign;

			
			levelOrGradeOrAwakenGradeOrHeroGroupIdLhs = heroInfoLhs.AwakenGrade;
			levelOrGradeOrAwakenGradeOrHeroGroupIdRhs = heroInfoRhs.AwakenGrade;
			if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs < levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return -sign;
			else if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs > levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return sign;

			levelOrGradeOrAwakenGradeOrHeroGroupIdLhs = heroInfoLhs.HeroGroupId;
			levelOrGradeOrAwakenGradeOrHeroGroupIdRhs = heroInfoRhs.HeroGroupId;
			if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs < levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return -sign;
			else if(levelOrGradeOrAwakenGradeOrHeroGroupIdLhs > levelOrGradeOrAwakenGradeOrHeroGroupIdRhs)
				return sign;
			
			return 0;
		}
	}

	public void OnClickSortGradeButton()
	{
		// The direction flips before sorting, so each click sorts in the new direction, and the
		// setter updates the indicator sprites to match.
		GradeSortAscending = !GradeSortAscending;
		sortByLevel = false;
		SortByGrade();
	}

	public void OnClickSortLevelButton()
	{		
		LevelSortAscending = !LevelSortAscending;
		sortByLevel = true;
		SortByLevel();
	}

	private void SortByLevel()
	{
		// The same comparer orders all three lists; sorting Global.me.myHeroes changes the
		// player's hero list in place, and that list is shared state outside this panel.
		charList.Sort((HeroHaveData x, HeroHaveData y) => CompareLevel(x.heroGroupId, y.heroGroupId));
		charList_have.Sort((int heroGroupIdX, int heroGroupIdY) => CompareLevel(heroGroupIdX, heroGroupIdY));
		Global.me.myHeroes.Sort((MyHeroInfo lhs, MyHeroInfo rhs) => CompareLevel(lhs.HeroGroupId, rhs.HeroGroupId));
		
		// Refreshes every view, including hidden ones, so their rows rebind in the new order.
		for(int i = 0 ; i < dragPanels.Length ; ++i)
		{
			dragPanels[i].Refresh();
		}
	}

	private void SortByGrade()
	{
		charList.Sort((HeroHaveData x, HeroHaveData y) => CompareGrade(x.heroGroupId, y.heroGroupId));
		charList_have.Sort((int heroGroupIdX, int heroGroupIdY) => CompareGrade(heroGroupIdX, heroGroupIdY));
		Global.me.myHeroes.Sort((MyHeroInfo lhs, MyHeroInfo rhs) => CompareGrade(lhs.HeroGroupId, rhs.HeroGroupId));
		
		for(int i = 0 ; i < dragPanels.Length ; ++i)
		{
			dragPanels[i].Refresh();
		}
	}
}
