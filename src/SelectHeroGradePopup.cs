/*
 * Shows a popup for picking one hero or hero map from a random-pick table, listing the candidates
 * with a popularity rank and share, a filter, and a model, skill and stat preview. Show resets the
 * state, loads mItemList from Global.db, requests hot-rank data with this gameObject as receiver,
 * and fills the combo box once. The main UI stays hidden until GetHeroHotRankOk or
 * GetHeroHotRankFail runs Show_Internal. InitItemList rebuilds the grid from the sorted and
 * filtered list, and clicking an item stores it and opens the hero preview. RefreshUI switches the
 * preview panels and fills them. The select confirmation calls DoSelectHeroItem by name, which
 * passes the item, mChosenType and index to mOnSelectDelegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectHeroGradePopup : SelectHeroPopup
{
    /// <summary>
    /// The order matches the combo box entries added in Show, so a combo index casts directly to
    /// this enum (All=0 … Universe=6), and OnClickFilterToggle steps through the same range.
    /// </summary>
    public enum Filters
    {
        All = 0,
        Have,
        HaveNot,
        Combat,
        Blast,
        Speed,
        Universe
    }

    /// <summary>
    /// Chooses which of the three panels RefreshUI shows; UNSELECTED also disables the select
    /// button and skips filling the preview.
    /// </summary>
    public enum SHOW_TYPE
    {
        UNSELECTED = 0,
        HERO_PREVIEW,
        SKILL_PREVIEW
    }

    private Filters filterValue;

    public GameObject mainRoot;
    public UILabel labelTitle;

    public GameObject unSelectedRoot;
    public GameObject heroPreviewRoot;
    public GameObject skillPreviewRoot;

    public LobbyCharacterView preview;
    public GameObject rootHave;
    public UILabel labelHave;
    public UILabel labelHaveHeromap;
    public Camera renderTextureCamera;
    public UITexture renderTextureTarget;
    public GameObject[] chosenTypeHero;
    public GameObject[] chosenTypeHeroMap;
    public HeroClassIcon[] IconClassList;
    public UILabel[] labelClassList;
    public UILabel[] labelNameList;
    public HeroGrade[] heroGradeList;
    public HeroInfoSkillItem leaderSkillItem;
    public List<HeroInfoSkillItem> passiveSkillItemList = new List<HeroInfoSkillItem>();
    public List<HeroInfoSkillItem> activeSkillItemList = new List<HeroInfoSkillItem>();
    public List<UILabel> statLabelList;
    public List<UILabel> valueLabelList;
    public UIButton btnCancel;
    public UIButton btnSelect;

    private List<RewardData> mItemList = null;
    private RewardData mSelectedItem = null;
    /// <summary>
    /// Grid position of the selected item after filtering, taken from content.DataIndex;
    /// InitItemList passes regturnIndex into SetData and compares against it when re-highlighting.
    /// </summary>
    private int mSelectedIndex = -1;

    public UICustomGrid grid;
    public GameObject prefabRanker1;
    public GameObject prefabRanker2;

    public ComboBox comboBox;

    /// <summary>
    /// No shown code changes this, so stats and grades preview at awakening 0 and the leader skill
    /// is shown as not usable.
    /// </summary>
    int awakenLevel = 0; //각성 전
    SelectHeroGradePopup.SHOW_TYPE showType = SHOW_TYPE.UNSELECTED; 

    void OnDestroy()
    {
        if (Global.isQuit) 
            return;

        Global.db.ClearRandomPickTable();
    }

	public void SetEnableBtnSelect(bool enabled)
	{
		if (btnSelect != null)
		{
			btnSelect.isEnabled = enabled;
		}
	}

    // Use this for initialization
    void Start()
    {
        // A 512x512 ARGB32 texture with a 16-bit depth buffer, shared by the preview camera and
        // the UITexture so the camera's picture appears in the UI.
        RenderTexture rt = new RenderTexture(512, 512, 16, RenderTextureFormat.ARGB32);
        renderTextureCamera.targetTexture = rt;
        renderTextureTarget.mainTexture = rt;
    }

	public override void Show(string title, int randomPickId, ItemSelectChosenType chosenType)
    {
        base.Show();
        
        // Kept hidden until the hot-rank request answers, so the list is not built before that.
        mainRoot.SetActive(false);

        if (labelTitle != null)
        {
            labelTitle.text = title;
        }

        mChosenType = chosenType;

        showType = SHOW_TYPE.UNSELECTED;
        mSelectedItem = null;

        mItemList = Global.db.GetRandomPickList(randomPickId);

        // Either reply leads to Show_Internal, so the list appears whether or not rank data
        // arrived.
        Global.packetTransfer.GetHeroHotRank(gameObject, PacketTransfer.CacheCmd.Send);

        filterValue = Filters.All;

        // The entries and the change handler are added only on the first Show; later Shows reuse
        // them.
        if (comboBox.GetItemCount() == 0)
        {
            comboBox.SetOnChanged(OnComboChange);
            comboBox.AddItem(Localization.Get("SELECT_TICKET_SORT_ALL"));
            comboBox.AddItem(Localization.Get("SELECT_TICKET_SORT_HAVE"));
            comboBox.AddItem(Localization.Get("SELECT_TICKET_SORT_NOTHAVE"));
            comboBox.AddItem(Localization.Get("SELECT_TICKET_SORT_COMBAT"));
            comboBox.AddItem(Localization.Get("SELECT_TICKET_SORT_BLAST"));
            comboBox.AddItem(Localization.Get("SELECT_TICKET_SORT_SPEED"));
            comboBox.AddItem(Localization.Get("SELECT_TICKET_SORT_UNI"));
        }

        comboBox.Select((int)Filters.All);
    }

    private void GetHeroHotRankOk(string text)
    {
        Show_Internal();
    }

    private void GetHeroHotRankFail(string text)
    {
        Show_Internal();
    }

    private void Show_Internal()
    {
        mainRoot.SetActive(true);

        // Objects tied to hero rewards or to hero-map rewards are shown only for the matching
        // chosen type.
        for (int i = 0; i < chosenTypeHero.Length; i++)
            chosenTypeHero[i].SetActive(mChosenType == ItemSelectChosenType.Hero);

        for (int i = 0; i < chosenTypeHeroMap.Length; i++)
            chosenTypeHeroMap[i].SetActive(mChosenType == ItemSelectChosenType.HeroMap);

        InitItemList();
        RefreshUI();
    }

    private void RefreshUI()
    {
        unSelectedRoot.SetActive(showType == SHOW_TYPE.UNSELECTED);
        heroPreviewRoot.SetActive(showType == SHOW_TYPE.HERO_PREVIEW);
        skillPreviewRoot.SetActive(showType == SHOW_TYPE.SKILL_PREVIEW);

		SetEnableBtnSelect(showType != SHOW_TYPE.UNSELECTED);

        // The preview is filled only when a panel other than UNSELECTED is open and the selected
        // item yields HeroData.
        if (showType != SHOW_TYPE.UNSELECTED)
        {
            HeroData heroData = mSelectedItem.GetHeroData();
            if (heroData != null)
            {
                LobbyPreviewManager.PreviewHeroId = heroData.heroId;

                // The model is loaded and set to idle only while the hero panel is open; stats and
                // skills are filled for either panel.
                if (heroPreviewRoot.activeSelf)
                {
                    preview.LoadPreviewHero(8);

                    preview.PlayAnimation(0, "idle");
                }

                UpdateStatusData(heroData);
                UpdateSkillData(heroData);

                // Ownership is checked by group id, so owning any hero of the same group counts.
                MyHeroInfo findGroupIdInfo = Global.me.GetHeroByGroupId(heroData.HeroGroupId);

                bool haveHero = (findGroupIdInfo != null ? true : false);

                // For hero maps the owned hero's grade is shown; for heroes a message with the
                // name and heroMapRefundCount is shown instead.
                rootHave.gameObject.SetActive(mChosenType == ItemSelectChosenType.HeroMap && haveHero);
                if (rootHave.gameObject.activeSelf)
                    SetGrade(findGroupIdInfo);

                labelHave.gameObject.SetActive(mChosenType == ItemSelectChosenType.Hero && haveHero);
                if (labelHave.gameObject.activeSelf)
                    labelHave.text = string.Format(Localization.Get("SELECT_TICKET_MSG_4"), heroData.Name, heroData.heroMapRefundCount);

                if (labelHaveHeromap != null)
                {
                    // The count of this hero's map item in the inventory is shown whenever the
                    // label exists.
                    int mapcount = Global.me.inventory.GetItemCount(heroData.heroMapId);
                    labelHaveHeromap.text = string.Format(Localization.Get("SELECT_TICKET_HAVE"), mapcount);
                }
            }
        }
    }
    
	private void InitItemList()
	{
		if (mItemList != null && grid != null)
		{
            // Clears the grid before every rebuild so that child positions match the regturnIndex
            // values given to items below.
            grid.ClearChildAll();
            grid.ClearMaxPerLineChange();
            grid.AddMaxPerLineChange(1, 3);
            grid.AddMaxPerLineChange(2, 4);

            //정렬
            RewardData.SortBy_HeroOrHeroMapSelector(ref mItemList);

            // The total covers every item, including ones the filter hides, so shares stay
            // relative to the whole table; sort params 50, 30, 20 give a total of 100 and 30% for
            // the second.
            long totalSortValue = 0;
            for (int i = 0; i < mItemList.Count; ++i)
            {
                totalSortValue += mItemList[i].GetSortParam();
            }

            // 랭커들 - Top3
            int regturnIndex = 0;

            for (int i = 0; i < mItemList.Count; i++)
			{
                RewardData reward = mItemList[i];

                // A continue skips the item without advancing regturnIndex; items whose HeroData
                // is null pass every filter.
                switch (filterValue)
                {
                    case Filters.All:
                        break;
                    case Filters.Have:
                        {
                            HeroData data = reward.GetHeroData();
                            if (data != null)
                            {
                                if (Global.me.GetHeroByGroupId(data.HeroGroupId) == null)
                                    continue;
                            }
                        }
                        break;
                    case Filters.HaveNot:
                        {
                            HeroData data = reward.GetHeroData();
                            if (data != null)
                            {
                                if (Global.me.GetHeroByGroupId(data.HeroGroupId) != null)
                                    continue;
                            }
                        }
                        break;
                    case Filters.Combat:
                        {
                            HeroData data = reward.GetHeroData();
                            if (data != null)
                            {
                                if (data.classType != HERO_CLASS.All)
                                    continue;
                            }
                        }
                        break;
                    case Filters.Blast:
                        {
                            HeroData data = reward.GetHeroData();
                            if (data != null)
                            {
                                if (data.classType != HERO_CLASS.Blast)
                                    continue;
                            }
                        }
                        break;
                    case Filters.Speed:
                        {
                            HeroData data = reward.GetHeroData();
                            if (data != null)
                            {
                                if (data.classType != HERO_CLASS.Speed)
                                    continue;
                            }
                        }
                        break;
                    case Filters.Universe:
                        {
                            HeroData data = reward.GetHeroData();
                            if (data != null)
                            {
                                if (data.classType != HERO_CLASS.Universe)
                                    continue;
                            }
                        }
                        break;

                }

                GameObject gameObject = null;
                // The first three visible items use prefabRanker1 at offsets 0, 1 and 2 cell
                // widths; later ones use prefabRanker2 at ((i - 3) % 4) widths, so positions 3, 6
                // and 7 get offsets 0, 3 and 0.
                if (regturnIndex < 3)
                {
                    gameObject = grid.AddChildWithPrefab(prefabRanker1);
                    UICustomGridItem cgi = gameObject.GetComponent<UICustomGridItem>();
                    if (cgi != null)
                    {
                        cgi.SetCellOffsetX((regturnIndex % 3) * cgi.CellWidth());
                    }
                }
                else
                {
                    gameObject = grid.AddChildWithPrefab(prefabRanker2);
                    UICustomGridItem cgi = gameObject.GetComponent<UICustomGridItem>();
                    if (cgi != null)
                    {
                        cgi.SetCellOffsetX(((regturnIndex - 3) % 4) * cgi.CellWidth());
                    }
                }

                SelectHeroListItem content = gameObject.GetComponent<SelectHeroListItem>();
                if (content != null)
				{
                    // Rank counts only visible items, so filtering renumbers ranks; the first
                    // three get the top-rank flag.
                    int rank = regturnIndex + 1;

                    // The share is capped at 100 and left at 0 when the total is 0; e.g. 30 of 100
                    // gives 30, formatted with one decimal.
                    float percent = 0;
                    if (totalSortValue > 0)
                    {
                        double p = (double)reward.GetSortParam() / (double)totalSortValue;
                        percent = Mathf.Min(1, (float)p) * 100;
                    }

					content.InitData();
					content.SetData(reward, this.gameObject, regturnIndex, false, true);
					content.SetRankAndSelectedRate(CommonUtil.GetPercentString(percent, 1), rank, rank <= 3);
					

					// 선택된 항목이면 표시
					if (mSelectedIndex == regturnIndex)
					{
						content.SetVisibleSelected(true);
					}

                    // The position advances only when the item has a SelectHeroListItem.
                    ++regturnIndex;
				}
			}

			// After a rebuild the grid scrolls back to its first item.
			grid.ScrollToItem(0);
		}
	}

    //--------------------------------------------------
    //ui event handlers
    //--------------------------------------------------
    public void OnClickSelect()
	{
		if (mSelectedItem != null)
		{
			// OK in this confirmation calls DoSelectHeroItem by name on this gameObject.
			Global.popup.ShowOkCancel(string.Format(Localization.Get("SELECT_TICKET_GET"), mSelectedItem.name), gameObject, "DoSelectHeroItem");
		}
    }
    
    public void DoSelectHeroItem()
	{
		if (mOnSelectDelegate != null)
		{
			// The index passed on is the filtered grid position, not an index into mItemList.
			mOnSelectDelegate(mSelectedItem, mChosenType, mSelectedIndex);
		}
        Close();
	}
    
    public override void OnClickCancel()
	{
		if (mOnCancelDelegate != null)
		{
			mOnCancelDelegate();
		}
        Close();
	}

    public void OnClickSkill()
    {
        // Switching panels reruns RefreshUI, which refills the preview for the stored item.
        showType = SHOW_TYPE.SKILL_PREVIEW;
        RefreshUI();
    }

    public void OnClickHero()
    {
        showType = SHOW_TYPE.HERO_PREVIEW;
        RefreshUI();
    }

    public void SelectItem(int index, bool selected)
	{
		if (grid != null)
        {
			// The index is used as a child position, which matches regturnIndex because children
			// are added in list order after ClearChildAll.
			Transform transform = grid.GetChild(index);
			if (transform != null)
			{
                SelectHeroListItem content = transform.GetComponent<SelectHeroListItem>();
                SelectItem(content, selected);
            }
		}
	}

	public void SelectItem(SelectHeroListItem content, bool selected)
	{
		if (content != null)
		{
			content.SetVisibleSelected(selected);
		}
	}

	public void OnClick_SelectHeroListItem(SelectHeroListItem content)
	{
		// 이전 선택 해제
		if (mSelectedIndex >= 0)
		{
			SelectItem(mSelectedIndex, false);
		}

        mSelectedIndex = content.DataIndex;
		mSelectedItem = content.RewardData;

        // The first pick opens the hero preview; if a panel is already open, it stays open.
        if (showType == SHOW_TYPE.UNSELECTED)
            showType = SHOW_TYPE.HERO_PREVIEW;
        
		SelectItem(content, true);

		RefreshUI();
	}

    /// <summary>
    /// Decides whether a reward or item uses this popup: a HERO reward is checked before a hero-map
    /// item, and type is set on every path, with Etc paired with false.
    /// </summary>
    public static bool IsUseHeroGradePopup(RewardData reward, ItemData itemdata, ref ItemSelectChosenType type)
    {
        if (reward != null && reward.type == REWARD_TYPE.HERO)
        {
            type = ItemSelectChosenType.Hero;
            return true;
        }

        if (itemdata != null && itemdata.IsHeroMapItem())
        {
            type = ItemSelectChosenType.HeroMap;
            return true;
        }

        type = ItemSelectChosenType.Etc;
        return false;
    }

    public void OnComboChange(int idx)
    {
        filterValue = (Filters)idx;

        // The grid is rebuilt with new positions, so the old highlight is cleared and the index is
        // reset.
        if (mSelectedIndex >= 0)
        {
            SelectItem(mSelectedIndex, false);
            mSelectedIndex = -1;
        }

        InitItemList();
        RefreshUI();
    }

     
    public void OnClickFilterToggle()
    {
        if (mSelectedIndex >= 0)
        {
            SelectItem(mSelectedIndex, false);
            mSelectedIndex = -1;
        }


        // Steps the filter by one and wraps from Universe (6) back to All (0).
        int minLimit = (int)Filters.All;
        int maxLimit = (int)Filters.Universe;

        int temp = (int)filterValue;
        temp = temp + 1;

        if (temp > maxLimit)
            temp = minLimit;

        filterValue = (Filters)temp;

        InitItemList();
        RefreshUI();
    }

    //--------------------------------------------------
    void UpdateSkillData(HeroData heroData)
    {
        if (heroData == null)
        {
            Debug.LogError("[E] heroData doesn't exist> heroId(" + LobbyPreviewManager.PreviewHeroId + ")");
            return;
        }

        // Takes the group's hero data with TIER.NONE from Global.db.FindHeroDataByEnd; its skill
        // list is the set displayed, and each skill is marked usable only if the previewed hero's
        // own skillIds contain it.
        HeroData lastHeroData = Global.db.FindHeroDataByEnd(heroData.groupId, heroData.costumeId, TIER.NONE);
        if (lastHeroData == null)
        {
            Debug.LogError(string.Format("[E] HeroInfoSkill heroData is null, {0}, {1}, {2}", heroData.groupId, Global.db.GetHeroMaxGradeFromGroupId(heroData.groupId), heroData.costumeId));
            return;
        }

        int[] skillIds = lastHeroData.skillIds;
        
        // All slots are hidden first so slots left from a previous hero do not stay visible.
        for (int i = 0; i < passiveSkillItemList.Count; ++i)
            passiveSkillItemList[i].gameObject.SetActive(false);

        for (int i = 0; i < activeSkillItemList.Count; ++i)
            activeSkillItemList[i].gameObject.SetActive(false);

        if (leaderSkillItem)
            leaderSkillItem.gameObject.SetActive(false);
        
        // 스킬
        int maxSkillCount = skillIds.Length;
        
        int currentPassiveSkillCount = 0;
        int currentActiveSkillCount = 0;

        for (int i = 0; i < maxSkillCount; ++i)
        {
            int skillId = skillIds[i];
            
            // 최대 각성된 영웅의 스킬중 현재 영웅의 각성 레벨에서 사용할수 있는 스킬인지 확인
            bool canUseSkill = false;

            for (int j = 0; j < heroData.skillIds.Length; ++j)
            {
                if (skillId == heroData.skillIds[j])
                {
                    canUseSkill = true;
                    break;
                }
            }

            HeroInfoSkillItem skill = null;

            // 스킬 타입 구분
            SkillData sData = Global.db.GetSkillData(skillId);

            // A skill id with no SkillData ends the loop, so none of the skills after it are
            // shown.
            if(sData == null)
                    break;
            

            // Passive skills fill passive slots and every other type fills active slots; skills
            // beyond the slot count are skipped through the Valid check.
            if (sData.skillType == SKILL_TYPE.Passive)
            {
                if (passiveSkillItemList.Valid(currentPassiveSkillCount))
                {
                    skill = passiveSkillItemList[currentPassiveSkillCount];
                    skill.gameObject.SetActive(true);
                    skill.SetData(skillId, canUseSkill);

                    currentPassiveSkillCount++;

                }
            }
            else if (activeSkillItemList.Valid(currentActiveSkillCount))
            {
                skill = activeSkillItemList[currentActiveSkillCount];
                skill.gameObject.SetActive(true);
                skill.SetData(skillId, canUseSkill);

                currentActiveSkillCount++;
            }
            // Only a skill that got a slot receives tooltip data.
            if (skill != null)
                {
                    var tooltip = skill.gameObject.GetComponent<SkillTooltip>();
                    if (tooltip)
                        tooltip.SetData(skillId, SKILL_KIND.Normal);
                }
            
        }

        // 도전 스테이지에서 오프닝때 보여줄 각재 스킬 그게 각성레벨 + 1번 두번째껏이다. 그래서 각성1인놈 보여줘야함
        HeroAwakeData awakenData = Global.db.GetHeroAwakenData(heroData.groupId, 1);
        if(awakenData != null)
        {
            int leaderSkillId = awakenData.GetLeaderSkillId(heroData);
            leaderSkillItem.gameObject.SetActive(true);
            leaderSkillItem.SetData(leaderSkillId, awakenLevel != 0);
            var tooltip = leaderSkillItem.gameObject.GetComponent<SkillTooltip>();
            if (tooltip)
                tooltip.SetData(leaderSkillId, SKILL_KIND.LeaderSkill);
        }
    }
    
    /// <summary>
    /// Maps a grade to the level used for preview stats: 3→45, 4→50, 5→55, 6→60, any other grade
    /// →40.
    /// </summary>
    private int GetLevel(int grade)
    {
        switch (grade)
        {
            case 3 : return 45;
            case 4 : return 50;
            case 5 : return 55;
            case 6 : return 60;
            default : return 40;
        }
    }

    private void SetGrade(MyHeroInfo myHeroInfo)
    {
        for (int i = 0; i < heroGradeList.Length; ++i)
        {
            heroGradeList[i].SetGrade(myHeroInfo.Grade, myHeroInfo.AwakenGrade);
        }
    }

    void UpdateStatusData(HeroData heroData)
    {
        if (heroData == null)
        {
            Debug.LogError("heroData is null");
            return;
        }

        StatusData statusData = null;
        // Base status at the grade's level and awakenLevel; when it comes back null, the labels
        // are left as they were.
        StatusData.GetHeroBaseStatus(GetLevel(heroData.grade), awakenLevel, heroData, ref statusData);
        if (statusData == null)
        {
            Debug.LogError("statusData is null");
            return;
        }

        if (statusData != null)
        {
            int statusDataIndex = 0;
            // Attack rows depend on mainAtk, with All using two rows; physical and energy defense
            // and HP follow, so a Physic hero fills rows 0–3.
            switch (heroData.mainAtk)
            {
                case HeroData.MAIN_ATK.Physic:
                    statLabelList[statusDataIndex].SetText(Localization.Get("STAT_PHYSICAL_POWER"));
                    valueLabelList[statusDataIndex++].SetText(statusData.FinalAtkPhysic.ToString());
                    break;
                case HeroData.MAIN_ATK.Energy:
                    statLabelList[statusDataIndex].SetText(Localization.Get("STAT_ENERGY_POWER"));
                    valueLabelList[statusDataIndex++].SetText(statusData.FinalAtkEnergy.ToString());
                    break;
                case HeroData.MAIN_ATK.All:
                    statLabelList[statusDataIndex].SetText(Localization.Get("STAT_PHYSICAL_POWER"));
                    valueLabelList[statusDataIndex++].SetText(statusData.FinalAtkPhysic.ToString());
                    statLabelList[statusDataIndex].SetText(Localization.Get("STAT_ENERGY_POWER"));
                    valueLabelList[statusDataIndex++].SetText(statusData.FinalAtkEnergy.ToString());
                    break;
            }

            statLabelList[statusDataIndex].SetText(Localization.Get("STAT_DEFENSE_POWER"));
            valueLabelList[statusDataIndex++].SetText(statusData.FinalDefPhysic.ToString());
            statLabelList[statusDataIndex].SetText(Localization.Get("STAT_ENERGY_DEF_POWER"));
            valueLabelList[statusDataIndex++].SetText(statusData.FinalDefEnergy.ToString());
            statLabelList[statusDataIndex].SetText(Localization.Get("STAT_HP"));
            valueLabelList[statusDataIndex++].SetText(statusData.FinalHp.ToString());

            int statusDataCount = statLabelList.Count;
            // Rows after the last filled one are hidden.
            for (int i = statusDataIndex; i < statusDataCount; ++i)
            {
                statLabelList[i].gameObject.SetActive(false);
                valueLabelList[i].gameObject.SetActive(false);
            }
        }

        //status data
        for (int i = 0; i < labelNameList.Length; ++i)
        {
            labelNameList[i].text = heroData.Name;
        }

        for (int i = 0; i < labelClassList.Length; ++i)
        {
            labelClassList[i].text = heroData.ClassTypeName;
        }

        for (int i = 0; i < IconClassList.Length; ++i)
        {
            IconClassList[i].SetData(heroData);
        }

        for (int i = 0; i < heroGradeList.Length; ++i)
        {
            heroGradeList[i].SetGrade(heroData.grade, awakenLevel);
        }


    }
}
