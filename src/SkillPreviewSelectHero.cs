/*
 * Hero picker opened during skill preview. Awake registers for the hero-selected event and, once,
 * splits the visible heroes into normal and costume lists. Enabling the panel pauses the game,
 * opens the last tab (Normal the first time) and highlights the preview hero; disabling it
 * unpauses. Selections only set LevelPlayData.SkillPreview.HeroIdBySelectUI. OnClickOk applies
 * that hero, destroys every projectile and swaps the active player before hiding.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillPreviewSelectHero : MonoBehaviour {
    public enum HeroTab
    {
        Normal,
        Costume,
        Max
    }
    /// <summary>
    /// Holds one scroll view per tab, indexed by the HeroTab value. Both entries must be assigned,
    /// because InitScrollView and GetSrollView index the array directly.
    /// </summary>
    public UIReuseScrollView[] listScrollView = new UIReuseScrollView[(int)HeroTab.Max];
    List<HeroData> listNormal = new List<HeroData>();
    List<HeroData> listCostume = new List<HeroData>();
    /// <summary>
    /// Max means no tab has been opened yet. ChangeHeroTab then skips hiding a previous view.
    /// </summary>
    HeroTab curTab = HeroTab.Max;
    public UILabel labelHeroName = null;
    public UILabel labelHeroCount = null;
    public GameObject ignoreTimescale = null;

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
    }
    void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }
    void Awake()
    {
        Global.Event.addEventListener(CUSTOM_EVENT.BOOK_HERO_INFO_SELECT_SKILLPREVIEW, gameObject, "OnEvent_SelectedHero", 9999999);
        InitScrollView();
    }
    void OnEnable()
    {
        // Reopening keeps the last tab. Because ChangeHeroTab returns early for the same tab,
        // UpdateList is not run again on a reopen.
        ChangeHeroTab(curTab == HeroTab.Max ? HeroTab.Normal : curTab);
        SelecteHero(LevelPlayData.SkillPreview.HeroId);
        Pause(true);
    }
    void OnDisable()
    {
        Pause(false);
    }
    /// <summary>
    /// The pause state is sent only when a LevelUIManager instance exists. Otherwise enabling and
    /// disabling change nothing.
    /// </summary>
    void Pause(bool pause)
    {
        if (null != LevelUIManager.Instance)
        {
            LevelUIManager.Instance.PauseGame(pause, false);
        }
    }
    /// <summary>
    /// Walks heroTable from its last entry to its first. It keeps visible heroes whose grade and
    /// tier equal their group's maxGrade and endTier, so only each group's final form passes.
    /// </summary>
    void GetAllHeroList(ref List<HeroData> list)
    {
        BetterDictionary<int, HeroData> all = Global.db.heroTable;
        for (int i = all.Count - 1; 0 <= i; --i)
        {
            HeroData data = all.Values[i];

            if (data.isVisible == false)
                continue;

            // currentGrade만 보여줌.
            HeroGroupData groupData = Global.db.GetHeroGroupData(data.groupId);
            if (groupData.maxGrade != data.grade)
                continue;

            if (groupData.endTier != data.tier)
                continue;
            
            list.Add(data);
        }
    }
    void InitScrollView()
    {
        for (int i = 0; i < (int)HeroTab.Max; ++i)
        {
            listScrollView[i].gameObject.SetActive(false);
        }

        // init data
        if (0 >= listNormal.Count)
        {
            List<HeroData> list = new List<HeroData>();
            GetAllHeroList(ref list);

			// Sort order: new heroes first, then TIER.TWO before other tiers, then lower
			// classType, then groupId and heroId ascending. A new tier-one hero therefore still
			// sorts ahead of an old TIER.TWO hero.
			list.Sort(delegate(HeroData lhs, HeroData rhs) 
			{
				if (lhs.IsNew != rhs.IsNew)
				{ 
					return lhs.IsNew == true ? -1 : 1;
				}

				if (lhs.tier != rhs.tier)
				{
					return lhs.tier == TIER.TWO ? -1 : 1;
				}

				if (lhs.classType != rhs.classType)
				{
					return lhs.classType < rhs.classType ? -1 : 1;
				}

				if (lhs.groupId != rhs.groupId)
				{
					return lhs.groupId.CompareTo(rhs.groupId);
				}
				return lhs.heroId.CompareTo(rhs.heroId);
			});

            for (int i = 0; i < list.Count; ++i)
            {
                // A costume hero goes to the costume tab only if its CostumeData exists and
                // CanVisible passes; otherwise it is dropped. Heroes without a costume go to the
                // normal tab.
                if (list[i].costumeId > 0)
                {
                    CostumeData costumeData = Global.db.GetCostumeData(list[i].HeroGroupId, list[i].costumeId);
                    if (null != costumeData && costumeData.CanVisible())
                    {
                        listCostume.Add(list[i]);
                    }
                }
                else
                {
                    listNormal.Add(list[i]);
                }
            }
        }
    }
    UIReuseScrollView GetSrollView(HeroTab category)
    {
        return listScrollView[(int)category];
    }
    List<HeroData> GetHeroList(HeroTab category)
    {
        switch (category)
        {
            case HeroTab.Normal:
                return listNormal;

            case HeroTab.Costume:
                return listCostume;
        }
        // Any other tab value falls back to the normal list.
        return listNormal;
    }
    void UpdateList()
    {
        UIReuseScrollView scrollView = GetSrollView(curTab);
        scrollView.gameObject.SetActive(true);
        List<HeroData> tempListHero = GetHeroList(curTab);
        // A view is initialised only while it has no items, so each tab builds its rows on its
        // first visit and keeps them after that.
        if (scrollView.ItemCount <= 0)
        {
            scrollView.Init(tempListHero.Count,
                (item, index) =>
                {
                    if (index < tempListHero.Count)
                    {
                        HeroData data = tempListHero[index];
                        HeroBookListItem content = item.GetContent<HeroBookListItem>();
                        if (null != content)
                        {
                            content.SetData(data, HeroBookListItem.Type.SkillPreview, false);
                        }
                    }
                });
        }

        // 해금한 캐릭터 / 전체
        if (null != labelHeroCount)
        {
            // A costume hero counts as unlocked when the player has its costume, and a normal hero
            // when its HeroDesc is owned. With 12 heroes and 5 owned, the label reads "5 / 12".
            int numUnlock = 0;
            for (int i = 0; i < tempListHero.Count; ++i)
            {
                HeroData heroData = tempListHero[i];
                if (heroData == null)
                    continue;

                if (heroData.costumeId > 0)
                {
                    if (Global.me.myCostume.HasCostume(heroData.costumeId))
                    {
                        numUnlock++;
                    }
                }
                else
                {
                    HeroDesc heroDesc = Global.heroList.GetHeroDesc(heroData.HeroGroupId, false);
                    if (heroDesc.Own)
                    {
                        numUnlock++;
                    }
                }
            }

            labelHeroCount.text = string.Format("{0} / {1}", numUnlock, tempListHero.Count);
        }
    }
    /// <summary>
    /// Returns false without doing anything when the tab is already active. Otherwise it hides the
    /// old view, and UpdateList shows the new one.
    /// </summary>
    bool ChangeHeroTab(HeroTab category)
    {
        if (curTab == category)
            return false;

        if (curTab != HeroTab.Max)
        {
            listScrollView[(int)curTab].gameObject.SetActive(false);
        }
        curTab = category;

        UpdateList();
        return true;
    }
    public void OnClickClose()
    {
        Hide();
    }
    public void OnClickOk()
    {
        // Uses the id last chosen in the UI, not the one the preview started with.
        HeroData heroData = Global.db.GetHeroData(LevelPlayData.SkillPreview.HeroIdBySelectUI);
        if (null != heroData)
        {
            LevelPlayData.SkillPreview.SetData(heroData);
            LevelPlayData.SkillPreview.MakeMyHeroInfoOfPlayer();

            // replace hero
            MyHeroInfo myHero = Global.userMgr.GetHeroInfoAt(CHARACTER_TYPE.Player
                , 0);
            // The swap uses slot 0 of the player's hero infos, rebuilt by MakeMyHeroInfoOfPlayer.
            // It happens only when that info and the result of GetActiveHeroAI both exist.
            AI ai = LevelManager.Instance.GetActiveHeroAI();
            if (null != ai && null != myHero)
            {
                RemoveProjectileAll();

                LevelLoader.Instance.CreateAndChangeActivePlayer(ai, myHero);    
            }
        }
        Hide();
    }
    public void OnClickTabHeroNormal()
    {
        ChangeHeroTab(HeroTab.Normal);
        SelecteHero(LevelPlayData.SkillPreview.HeroIdBySelectUI);
    }
    public void OnClickTabHeroCostume()
    {
        ChangeHeroTab(HeroTab.Costume);
        SelecteHero(LevelPlayData.SkillPreview.HeroIdBySelectUI);
    }
    public void OnEvent_SelectedHero(CustomEvent e)
    {
        // The event carries the id under the key "selectedHeroId", unboxed here as an int.
        int selectedHeroId = (int)e.arguments["selectedHeroId"];
        SelecteHero(selectedHeroId);
    }
    /// <summary>
    /// Ids of 0 or less are ignored. A valid id is stored even when no row in the current tab
    /// matches; in that case the name label is cleared instead of filled.
    /// </summary>
    void SelecteHero(int heroId)
    {
        if (heroId <= 0)
            return;

        HeroData data = Global.db.GetHeroData(heroId);
        if (null != data)
        {
            LevelPlayData.SkillPreview.HeroIdBySelectUI = data.heroId;
            
            bool chk = false;
            UIReuseScrollView scrollView = GetSrollView(curTab);
            // Only rows held in the current view's mList are checked and marked.
            List<UIListItem> list = scrollView.mList;
            for (int i = 0; i < list.Count; ++i)
            {
                HeroBookListItem content = list[i].GetContent<HeroBookListItem>();
                if (null != content)
                {
                    if (content.HeroId == heroId)
                    {
                        chk = true;
                        content.SetVisibleSelectedImage(true);
                    }
                    else
                    {
                        content.SetVisibleSelectedImage(false);
                    }
                }
            }

            if (chk)
            {
				labelHeroName.SetText(data.NameWithCostume);
            }
            else
            {
                labelHeroName.SetText(string.Empty);
            }
        }
    }
    void RemoveProjectileAll()
    {
        // Finds every active Projectile in the scene and sets each to the DESTROY state.
        Projectile[] aryProjectiles = UnityEngine.Object.FindObjectsOfType(typeof(Projectile)) as Projectile[];
        for (int i = 0; i < aryProjectiles.Length; ++i)
        {
            aryProjectiles[i].SetState(Projectile.STATE.DESTROY);
        }
    }
    void Update()
    {
        // The back key closes the picker, which also unpauses through OnDisable.
        if (CommonUtil.IsBackKeyPressed(gameObject))
        {
            Hide();
        }
    }
}
