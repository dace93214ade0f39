using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popular-hero ranking with Normal, Raid and Pvp tabs; each tab's scroll view is filled once and
/// reused until the scene hides.
/// </summary>
public class SceneHeroHotRank : SceneBase<SceneHeroHotRank>
{
    // 탭 종류
	public enum Tab
	{
		Normal,
		Raid,
		Pvp,
		/// <summary>
		/// Max counts the real tabs and doubles as "no tab yet"; tab order must match the tabs,
		/// tabPanelRoot and scrollviewInit arrays.
		/// </summary>
		Max,
	}

    // UI에 publish할 오브젝트
    public UIReuseScrollView scrollviewNormal;
	public UIReuseScrollView scrollviewRaid;
	public UIReuseScrollView scrollviewPvp;
	public UIToggle[] tabs;                     // 상단 탭에 들어갈 버튼
	public GameObject[] tabPanelRoot;           // 탭에 들어갈 각각 스크롤뷰. tabs하고 순서 맞춰서 배치해놓으세요.
	public UILabel lbCrit;
    public UILabel lbRaidBossName;              // 레이드탭에서 쓰이는, 레이드 보스명 보여줄 UILabel
	public GameObject noData;                   // 표시할 데이터 없을 때 활성화시킬 게임오브젝트

    // 인스펙터 노출된 하드코딩
	public HeroCard[] heroCards;                // 레이드 탭에 아쎄가 헤롱이 있는지 표시해줄 히어로카드들
    public TooltipWithGameObject[] heroCardsTooltip;      // heroCards에 표시할 아쎄 특성 있는 툴팁
	public HeroSubTypeSkillIcon subTypeTooltip; // heroCardsTooltip으로 보여줄 특성
	public UILabel lbSubTypeTooltipHeroName;    // 특성 보여줄 때 히어로 이름
	public GameObject raidAssistRoot;           // 레이드 보스 바꿀 수 있는 그 화살표 버튼 그룹

	// private 변수
	private int raidIndex = 0;	// index of current raid boss
    private Tab curTab = Tab.Max; // 현재 보고 있는 탭
    /// <summary>
    /// Indexed by (int)Tab, so its size of 3 must equal Tab.Max.
    /// </summary>
    private bool[] scrollviewInit = new bool[3];    // 스크롤뷰에 아이템 채워져있으면 true

	//--------------------------------------------------------------------------------------------------------------
	// SceneBase override
    void Awake()
    {
        AddScene(SCENE.HeroRank);
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

		// First show opens Normal; coming back keeps the tab that was last open and refills it.
		if (curTab == Tab.Max)
			ChangePanel(Tab.Normal);
		else
			UpdateList();
    }

    public override void Hide(bool isBack)
    {
		// Clearing every flag makes each tab refill from fresh ranking data the next time it is
		// shown.
		for (int iTab = 0; iTab < scrollviewInit.Length; iTab = iTab + 1) 
			scrollviewInit[iTab] = false;	// 컨텐츠 바뀌었으니 다음에 다시 보일 때 다시 채워주자

        base.Hide(isBack);
    }

	//--------------------------------------------------------------------------------------------------------------
    // public interface
	public void OnClickTab1()
	{
		ChangePanel(Tab.Normal);
	}

	public void OnClickTab2()
	{
        ChangePanel(Tab.Raid);
	}

	public void OnClickTab3()
	{
        ChangePanel(Tab.Pvp);
	}
	
	public void OnClickRaidPrev()
	{
        if (curTab != Tab.Raid)
			return;

        // Wraps to the last boss, e.g. index 0 with 4 bosses goes to 3. With no bosses this gives
        // -1, which UpdateList_Raid treats as invalid.
        int index = raidIndex - 1;
        if (index < 0) {
            index = Global.me.heroHotRank.RankRaidListCount - 1;
        }

        raidIndex = index;
		// The raid list belongs to one boss, so changing boss forces the raid scroll view to
		// refill.
		SetScrollViewInitFlag(curTab, false);
        UpdateList_Raid();
    }

	public void OnClickRaidNext()
	{
        if (curTab != Tab.Raid)
			return;

        int index = raidIndex + 1;
        // Wraps forward, e.g. index 3 with 4 bosses goes to 0.
        if (index >= Global.me.heroHotRank.RankRaidListCount) {
            index = 0;
        }

        raidIndex = index;
		SetScrollViewInitFlag(curTab, false);
        UpdateList_Raid();
    }

	//--------------------------------------------------------------------------------------------------------------
	// private member function
	private void ChangePanel(Tab _tab)
	{
		// Clicking the tab already shown does nothing, so its scroll position is kept.
		if (curTab != _tab)
		{
			curTab = _tab;
			UpdateList();
		}
	}
	
	private void UpdateList()
	{
		// 탭 state 전환
		for (int iTab = 0; iTab < tabs.Length; iTab = iTab + 1)
		{
			// Relies on tabs and tabPanelRoot being ordered like the Tab enum and being the same
			// length.
			bool bSelectedTab = ((int)this.curTab == iTab);

			tabs[iTab].SetState(bSelectedTab);
			tabPanelRoot[iTab].SetActive(bSelectedTab);
		}

		// 레이드 탭에서만 보이는 오브젝트들 중 레이드가 아니면 숨겨줌
		raidAssistRoot.SetActive(this.curTab == Tab.Raid);
		// The raid tab shows the boss name and arrows in place of the criteria label.
		lbCrit.gameObject.SetActive(this.curTab != Tab.Raid);
        
        switch (curTab)
		{
			case Tab.Normal: UpdateList_Normal(); break;
			case Tab.Pvp: UpdateList_Pvp(); break;
			case Tab.Raid: UpdateList_Raid(); break;
		}
	}
	
	private void UpdateScrollView(UIReuseScrollView _scrollView, List<HeroHotRankSingle> _dataList)
	{
		if (_dataList == null)
			return;

        // coverflow 있으므로 coverflow 아이템 중 현재 섰어야 할 아이템에 데이터 세팅
		CoverFlow coverFlow = _scrollView.GetComponent<CoverFlow>();
		_scrollView.Init(_dataList.Count
			, delegate(UIListItem item, int index)
			{
				if (_dataList.Valid(index))
				{
					CoverFlowItem coverFlowItem = item.GetContent<CoverFlowItem>();
					if (coverFlowItem != null)
						coverFlowItem.SetData(coverFlow, index);

					HeroHotRankCardGroup coverFlowContent = item.GetContent<HeroHotRankCardGroup>();
					if (coverFlowContent != null)
						coverFlowContent.SetDataBySingle(_dataList[index]);
				}
			});
		// Every fresh fill starts the cover flow centred on the first item.
		coverFlow.SetCenter(0);
	}

    // 일반 탭 리스트업
    private void UpdateList_Normal() 
	{
        // The flag is set before filling, so a null list still counts as filled until the next
        // Hide.
        if (!IsScrollViewInit(Tab.Normal))
		{
			SetScrollViewInitFlag(Tab.Normal, true);

			UpdateScrollView(scrollviewNormal, Global.me.heroHotRank.RankNormalList);
		}

		noData.SetActive(Global.me.heroHotRank.RankNormalList.Count <= 0);
		lbCrit.text = Localization.Get("HERORANK_CRIT_01");
    }

	// pvp 탭 리스트업
	private void UpdateList_Pvp() 
	{
		if (!IsScrollViewInit(Tab.Pvp))
		{
			SetScrollViewInitFlag(Tab.Pvp, true);

			UpdateScrollView(scrollviewPvp, Global.me.heroHotRank.RankPvpList);
		}

        noData.SetActive(Global.me.heroHotRank.RankPvpList.Count <= 0);
		lbCrit.text = Localization.Get("HERORANK_CRIT_02");
    }

	// 레이드 탭 리스트업
    private void UpdateList_Raid() 
	{
		// 리더보드 팀정보 찾아냄 (화살표로 보고 있는 레이드 바뀌면 달라질 수 있음)
		List<HeroHotRankRaid> raidHotRankList = Global.me.heroHotRank.RankRaidList;
        // Out-of-range index, including an empty boss list, blanks the boss name and leaves the
        // rest of the tab as it was.
        if (!raidHotRankList.Valid(raidIndex))
        {
            if (lbRaidBossName != null)
                lbRaidBossName.text = string.Empty;

            return;
        }
		HeroHotRankRaid raidHotRank = raidHotRankList[raidIndex];
        lbRaidBossName.text = raidHotRank.GetStringBossName();

		List<HeroHotRankTeam.Team> teamList = raidHotRank.rankTeam.TeamList;
		// noData is shared by all tabs, so it is set on every visit even when the list is not
		// refilled.
		noData.SetActive(teamList.Count <= 0);

        if (!IsScrollViewInit(Tab.Raid))
        {
			SetScrollViewInitFlag(Tab.Raid, true);
            
			// An empty team list clears leftover rows from the previous boss.
			if (teamList.Count <= 0)
                scrollviewRaid.RemoveAll();
			else
			{
				CoverFlow coverFlow = scrollviewRaid.GetComponent<CoverFlow>();
        		scrollviewRaid.Init(teamList.Count
	        		, delegate(UIListItem item, int index)
	        		{
		        		if (teamList.Valid(index))
		        		{
		        			CoverFlowItem coverFlowItem = item.GetContent<CoverFlowItem>();
		        			if (coverFlowItem != null)
		        				coverFlowItem.SetData(coverFlow, index);

		        			HeroHotRankCardGroup coverFlowContent = item.GetContent<HeroHotRankCardGroup>();
		        			if (coverFlowContent != null)
                            {
		        				// Raid cards get drag forwarding so swipes on a card still move
		        				// the cover flow.
		        				coverFlowContent.SetDragScrollView();
								coverFlowContent.SetDataByTeam(teamList[index]);
                            }
		        		}
		        	});
		        coverFlow.SetCenter(0);
			}
        }

		// 탭 바뀌어도 이전 탭 데이터가 날아가지는 않으므로 현 탭으로 돌아왔다면 아쎄 실었는지 여부 다시 표시해줌
        for (int iHeroCard = 0; iHeroCard < heroCards.Length; iHeroCard = iHeroCard + 1)
            heroCards[iHeroCard].gameObject.SetActive(false);

		List<HeroHotRankSingle> assist = raidHotRank.RankAssist;
        for (int iAssist = 0; iAssist < assist.Count; iAssist = iAssist + 1)
        {
            // Assists with no hero data are skipped yet still use up their slot index, leaving
            // that card hidden.
            HeroData heroData = HeroGroupData.GetHeroDataByHeroIdMax(assist[iAssist].heroGroupId);
			
            if (heroData != null)
            {
                // Only as many assists as there are inspector cards are shown; extra ones are
                // ignored.
                if (heroCards.Valid(iAssist))
                {
                    heroCards[iAssist].gameObject.SetActive(true);
                    heroCards[iAssist].SetData(heroData, 60, heroData.grade, false, HeroCard.Type.Default);
                }

				if (heroCardsTooltip.Valid(iAssist))
                {
					heroCardsTooltip[iAssist].SetPressCallBack((obj) =>
					{
						// The callback gets back the heroId passed as its argument, not the loop
						// variable, so each tooltip shows its own hero.
						int heroId = (int)obj;

						HeroData tooltipHeroData = Global.db.GetHeroData(heroId);
						if (tooltipHeroData != null) {
							subTypeTooltip.SetData(tooltipHeroData.ability_raid, true);
							lbSubTypeTooltipHeroName.text = tooltipHeroData.Name;
						}
                    }, heroData.heroId);
                }
            }
        }
    }

	private bool IsScrollViewInit(Tab _tab)
	{
		// Max is not a real tab and has no flag slot; reading it counts as not filled.
		if (_tab == Tab.Max) 
			return false;

		return scrollviewInit[(int)_tab];
	}

	private void SetScrollViewInitFlag(Tab _tab, bool flag)
	{
		if (_tab == Tab.Max) 
			return;

		scrollviewInit[(int)_tab] = flag;
	}
}
