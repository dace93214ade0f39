/*
 * Shows the hero-book detail screen for one hero: a 3D preview, name, class, grade, stats, skills,
 * costume list and striker list, with buttons that step the level, grade, awaken level and tier
 * through table data. The hero is identified by LobbyPreviewManager.PreviewHeroId, which Show,
 * Set, SelectHero and ShowHeroWithHeroId write and UpdateData reads back. UpdateData is the full
 * refresh; the stepping handlers change the level, awakenLevel, maxLevel, tier and heroData fields
 * and then call UpdateStatusData, UpdateSkillData and UpdateButtonState, which all read those same
 * fields. UpdateButtonState has to run after each change so the buttons keep matching the bounds
 * the stepping methods clamp to.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneBookHeroInfo : SceneBase<SceneBookHeroInfo>
{
	public LobbyCharacterView preview;
	/// <summary>
	/// Returned by preview.LoadPreviewHero in ShowHero; ChangeTier compares its prefabName with the
	/// new hero's prefab, and PlayTierEffect sends tier changes through it. Null until the first
	/// preview load.
	/// </summary>
	private LobbyPreviewManager.PreviewDesc previewDesc;

	public UILabel labelName;
    public UILabel labelCostumeName;
	public HeroGrade heroGrade;
    public UILabel labelClass;
    public HeroClassIcon IconClass;
    
    public UILabel labelLv;
    public UILabel labelEvolution;
    
    public UIButton btnLvUp;
    public UIButton btnMaxLvUp;
    public UIButton btnEvolution;
    public UIButton btnMaxEvolution;    
    public UIButton btnAwake;
    public UIButton btnMaxAwake;
    public UIButton btnNext;
    public UIButton btnPre;
    public UIButton btnCostume;
    public UIButton btnTierUp;
    public UIButton btnTierDown;
    public GameObject tierPanel;

    public HeroInfoSkillItem leaderSkillItem;

	public List<HeroInfoSkillItem> passiveSkillItemList = new List<HeroInfoSkillItem>();
	public List<HeroInfoSkillItem> activeSkillItemList = new List<HeroInfoSkillItem>();

	public List<UILabel> statLabelList;
    public List<UILabel> valueLabelList;

	public UIReuseScrollView viewStriker;

    public GameObject panelStat;
    public HeroIntroduce panelIntroduce;
    public GameObject panelStriker;
    public UIReuseScrollView viewCostume;

    public UIToggle[] tabs;
    public UITexture costumeImage;

    /// <summary>
    /// Tier currently shown; UpdateData copies it from the loaded hero and ChangeTier sets it, and
    /// UpdateButtonState enables exactly one of the two tier buttons from it.
    /// </summary>
    private TIER tier = TIER.ONE;

    List<SCENE> listPrevScene = new List<SCENE>();

    public int TestHeroId = 0;

    private HeroData heroData;
    /// <summary>
    /// Index in viewCostume of the entry whose costumeId matches heroData; reset to 0 and
    /// reassigned in UpdateCostumeList, then read by UpdateStatusDataBaseInfo to mark the selected
    /// entry.
    /// </summary>
    private int selectedUniformIndex;
    /// <summary>
    /// Filled by GetFirstSkillIds for the current group and costume; UpdateSkillData uses its entry
    /// at the same position whenever heroData.skillIds holds 0 there.
    /// </summary>
    private int[] firstSkillIds;
    private int level;
    private int awakenLevel;
    private int maxLevel;
    /// <summary>
    /// Built lazily by InitList the first time SelectHero runs without a HeroBook scene to delegate
    /// to.
    /// </summary>
    private List<int> heroGroupIdList;

	void Awake()
	{
		AddScene(SCENE.BookHeroInfo);

		// Listeners are bound by method name string, so the three public handlers below must keep
		// exactly these names for the events to reach them.
		Global.Event.addEventListener(CUSTOM_EVENT.BOOK_HERO_INFO_SELECT_COSTUME, gameObject, "OnEvent_SelectedCostume");
        Global.Event.addEventListener(CUSTOM_EVENT.ENTER_HEROINFO_ZOOM_MODE, gameObject, "OnEnterZoomMode");
        Global.Event.addEventListener(CUSTOM_EVENT.LEAVE_HEROINFO_ZOOM_MODE, gameObject, "OnLeaveZoomMode");
	}

	/// <summary>
	/// opt, when given, must be a boxed int hero group id, because the cast below is unchecked; the
	/// group is turned into a full hero id through ComputeHeroId with fixed arguments 1, 0 and
	/// TIER.ONE.
	/// </summary>
	public override void Show (bool isBack, object opt)
    {
        base.Show(isBack, opt);

        if (opt != null)
        {
            int heroGroupId = (int)opt;
            LobbyPreviewManager.PreviewHeroId = HeroData.ComputeHeroId(heroGroupId, 1, 0, TIER.ONE);
        }
        // Prev/next buttons appear when this screen was opened from the hero book stack or when
        // returning from the skill preview, whose reserved data is read here and then cleared so
        // that a later Show does not see it again.
        bool isExistPreviewData = LevelPlayData.SkillPreview.IsExistPreviewData();
        bool isButtonShow = Global.sceneMgr.IsPrevSceneWithStack(SCENE.HeroBook) || isExistPreviewData;
        if(isExistPreviewData)
        {
            LevelPlayData.SkillPreview.ClearData();
        }
        btnNext.gameObject.SetActive(isButtonShow);
        btnPre.gameObject.SetActive(isButtonShow);
	    UpdateData(true);
        UpdateButtonState();
    }
    
    public override void Hide(bool isBack)
    {
        // Stops the coroutine by its string name, the same name UpdateData starts it with.
        StopCoroutine("ShowHero");
        base.Hide(isBack);
    }

	/// <summary>
	/// Full refresh of the screen from LobbyPreviewManager.PreviewHeroId; changedHeroId decides
	/// whether the costume list is rebuilt or only re-marked, and resetPreviewHeroId decides
	/// whether the id is normalized first.
	/// </summary>
	private void UpdateData(bool changedHeroId, bool resetPreviewHeroId = true)
    {
        // Re-enables and re-shows every stepping button before the data is loaded, so a state left
        // by an earlier hero does not carry over; UpdateButtonState narrows them again at the end.
        btnLvUp.isEnabled = btnMaxLvUp.isEnabled = true;
        btnEvolution.isEnabled = btnMaxEvolution.isEnabled = true;
        btnAwake.isEnabled = btnMaxAwake.isEnabled = true;
        btnEvolution.gameObject.SetActive(true);
        btnMaxEvolution.gameObject.SetActive(true);
        labelEvolution.gameObject.SetActive(btnEvolution.gameObject.activeSelf);

        if (resetPreviewHeroId)
        {
            // Normalizes the shared preview id through RemoveTierAndGrade plus one before it is
            // looked up; Set passes false so the exact id it received is kept.
            LobbyPreviewManager.PreviewHeroId = HeroData.RemoveTierAndGrade(LobbyPreviewManager.PreviewHeroId) + 1;
        }

        heroData = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
        // On a missing hero or a missing end-of-line hero the method returns early, leaving the
        // previous UI and fields as they were.
        if (heroData == null)
        {
            Debug.LogError("[E] heroData doesn't exist> heroId(" + LobbyPreviewManager.PreviewHeroId + ")", LogFilter.SYSTEM);
            return;
        }
        HeroData maxHeroData = Global.db.FindHeroDataByEnd(heroData.groupId, heroData.costumeId, TIER.NONE);
        if (maxHeroData == null)
        {
            Debug.LogError(string.Format("[E] HeroInfoSkill heroData is null, {0}, {1}, {2}", heroData.groupId, Global.db.GetHeroMaxGradeFromGroupId(heroData.groupId), heroData.costumeId), LogFilter.SYSTEM);
            return;
        }
        // Each full refresh starts at level 1 with no awakening; Set may override these
        // afterwards.
        level = 1;
        awakenLevel = 0;
        maxLevel = heroData.limitLV;
        tier = heroData.tier;
        Global.db.GetFirstSkillIds(heroData.groupId, heroData.costumeId, out firstSkillIds);
        // The tier panel is shown only when the group's end hero found with TIER.NONE reports both
        // IsNewTier and IsEvolutedTier2.
        tierPanel.SetActive(maxHeroData.IsNewTier && maxHeroData.IsEvolutedTier2);

        StartCoroutine("ShowHero");

        labelName.text = heroData.Name;
        labelCostumeName.text = heroData.NameOfCostume;

        if (Global.db.ValidCostumeWithHeroGroupId(heroData.HeroGroupId))
            btnCostume.isEnabled = (heroData.costumeId == 0) || CostumeData.CanVisible(heroData.HeroGroupId, heroData.costumeId);
        else
            btnCostume.isEnabled = false;

        // Costume image is set from the hero loaded by preview id, before heroData is looked up
        // again by its group, grade, costume and tier.
        UniformData.SetUniformImage(heroData.costumeId, costumeImage);

        // heroData reuse
        heroData = Global.db.FindHeroData(heroData.groupId, heroData.grade, heroData.costumeId, heroData.tier);

        // Stats and skills must come after the lookup above, and the costume list after the stats,
        // since UpdateStatusDataBaseInfo reads the selectedUniformIndex left by the previous
        // UpdateCostumeList.
        UpdateStatusData();
        UpdateSkillData();

        UpdateCostumeList(changedHeroId);
        UpdateStrikerList();
        UpdateButtonState();
    }

    /// <summary>
    /// Opens a given hero at a given level and awaken level: the id is used as is, UpdateData
    /// resets level to 1 and awakenLevel to 0, and only when the argument differs from those values
    /// are they replaced and the stats redrawn.
    /// </summary>
    private void Set(SceneBookHeroInfoData arg)
    {
        LobbyPreviewManager.PreviewHeroId = arg.heroId;

        UpdateData(true, false);

        // level, awakenLevel은 Set을 통해 외부(도감 다른 영웅에서 HeroInfo 화면으로 이동) 입력될 수도 있다.
        if (level != arg.level ||
            awakenLevel != arg.awakenLevel)
        {
            level = arg.level;
            awakenLevel = arg.awakenLevel;

            UpdateStatusData();
        }
    }

    /// <summary>
    /// Rebuilds the skill slots from heroData.skillIds: passive skills fill passiveSkillItemList in
    /// order, every other type fills activeSkillItemList, and the leader skill comes from the
    /// awaken table.
    /// </summary>
    private void UpdateSkillData()
    {
        // 모든 스킬 UI를 숨기고 데이터가 몇 개 들어가있는지 확인하고 UI에 표시 - SceneHeroUpgrade 참조
        foreach (HeroInfoSkillItem item in activeSkillItemList)
            item.gameObject.SetActive(false);

        foreach (HeroInfoSkillItem item in passiveSkillItemList)
            item.gameObject.SetActive(false);

        if (leaderSkillItem) leaderSkillItem.gameObject.SetActive(false);

        // Example: skillIds {101, 0, 103} becomes 101, firstSkillIds[1], 103, each looked up and
        // placed in the next free slot of its kind.
        int len = heroData.skillIds.Length;

        int passiveSkillIndex = 0;
        int activeSkillIndex = 0;
        for (int i = 0; i < len; ++i)
        {
            int skillId = heroData.skillIds[i];
            if (skillId == 0)
                skillId = firstSkillIds[i];

            bool acquired = false;
            for (int j = 0; j < heroData.skillIds.Length; ++j)
            {
                if (skillId == heroData.skillIds[j])
                {
                    acquired = true;
                    break;
                }
            }

            HeroInfoSkillItem item = null;
            SkillData skillData = Global.db.GetSkillData(skillId);

            // A missing skill entry stops the loop, so that skill and every skill after it are
            // left hidden.
            if (skillData == null)
                break;

            switch (skillData.skillType)
            {
                case SKILL_TYPE.Passive:
                    item = passiveSkillItemList[passiveSkillIndex];
                    item.gameObject.SetActive(true);
                    item.SetData(skillId, acquired);
                    ++passiveSkillIndex;
                    break;
                default:
                    {
                        // When the active slots are used up, the extra active skill is skipped
                        // with continue, which also skips the tooltip step for it.
                        if (false == activeSkillItemList.Valid(activeSkillIndex))
                            continue;
                        item = activeSkillItemList[activeSkillIndex];
                        item.gameObject.SetActive(true);
                        item.SetData(skillId, acquired);
                        ++activeSkillIndex;
                        break;
                    }
            }

            // 툴팁을 달아두자.
            SkillTooltip tooltip = item.gameObject.GetComponent<SkillTooltip>();

            if (tooltip)

                tooltip.SetData(skillId, SKILL_KIND.Normal);
        }

        // 리더 스킬
        HeroAwakeData awakeData = null;

        // An unawakened hero still shows the leader skill of awaken level 1, but SetData below
        // receives false for it, while any awaken level above 0 passes true.
        if (awakenLevel == 0)
        {   //일반 영웅
            awakeData = Global.db.GetHeroAwakenData(heroData.groupId, 1);
        }
        else
        {
            awakeData = Global.db.GetHeroAwakenData(heroData.groupId, awakenLevel);
        }

        if (awakeData != null)
        {
            int leaderSkillId = awakeData.GetLeaderSkillId(heroData);
            leaderSkillItem.gameObject.SetActive(true);
            leaderSkillItem.SetData(leaderSkillId, awakenLevel != 0);

            SkillTooltip tooltip = leaderSkillItem.gameObject.GetComponent<SkillTooltip>();

            if (tooltip)
                tooltip.SetData(leaderSkillId, SKILL_KIND.LeaderSkill);
        }
    }

    /// <summary>
    /// Guard for the stat panels; both parts read heroData, level, awakenLevel and maxLevel, so
    /// those must be set before this is called.
    /// </summary>
    void UpdateStatusData()
    {
        if (heroData == null)
        {
            Debug.LogError("heroData is null", LogFilter.SYSTEM);
            return;
        }
        UpdateStatusDataBaseInfo();
        UpdateStatusDataDetailInfo();
    }

    /// <summary>
    /// Fills label rows in order from index 0 with base stats for the current level and awaken
    /// level, then hides the unused rows.
    /// </summary>
    void UpdateStatusDataDetailInfo()
    {
        StatusData statusData = null;
        StatusData.GetHeroBaseStatus(level, awakenLevel, heroData, ref statusData, false);
        if (statusData == null)
        {
            Debug.LogError("statusData is null", LogFilter.SYSTEM);
            return;
        }

        int i = 0;
        // Example: a Physic hero fills attack, defense, energy defense and HP, ending with i = 4;
        // an All hero adds energy attack and ends with i = 5. Both lists need at least that many
        // rows and valueLabelList at least as many as statLabelList, since the hiding loop indexes
        // both with the same i.
        switch(heroData.mainAtk)
        {
        case HeroData.MAIN_ATK.Physic:
            statLabelList[i].SetText(Localization.Get("STAT_PHYSICAL_POWER"));
            valueLabelList[i++].SetText(statusData.FinalAtkPhysic.ToString());
            break;
        case HeroData.MAIN_ATK.Energy:
            statLabelList[i].SetText(Localization.Get("STAT_ENERGY_POWER"));
            valueLabelList[i++].SetText(statusData.FinalAtkEnergy.ToString());
            break;
        case HeroData.MAIN_ATK.All:
            statLabelList[i].SetText(Localization.Get("STAT_PHYSICAL_POWER"));
            valueLabelList[i++].SetText(statusData.FinalAtkPhysic.ToString());

            statLabelList[i].SetText(Localization.Get("STAT_ENERGY_POWER"));
            valueLabelList[i++].SetText(statusData.FinalAtkEnergy.ToString());
            break;
        }

        statLabelList[i].SetText(Localization.Get("STAT_DEFENSE_POWER"));
        valueLabelList[i++].SetText(statusData.FinalDefPhysic.ToString());

        statLabelList[i].SetText(Localization.Get("STAT_ENERGY_DEF_POWER"));
        valueLabelList[i++].SetText(statusData.FinalDefEnergy.ToString());

        statLabelList[i].SetText(Localization.Get("STAT_HP"));
        valueLabelList[i++].SetText(statusData.FinalHp.ToString());

        for (int j = 0; j < i; ++j)
        {
            statLabelList[j].gameObject.SetActive(true);
            valueLabelList[j].gameObject.SetActive(true);
        }

        // Rows from i up to statLabelList.Count are hidden, so switching from an All hero to a
        // single-attack hero hides the fifth row again.
        for (int len = statLabelList.Count; i < len; ++i)
        {
            statLabelList[i].gameObject.SetActive(false);
            valueLabelList[i].gameObject.SetActive(false);
        }
    }

    void UpdateStatusDataBaseInfo()
    {
        // Shown as "level / maxLevel", e.g. "12 / 40".
        labelLv.text = string.Format("{0} / {1}", level, maxLevel);
        labelClass.text = heroData.ClassTypeName;
        IconClass.SetData(heroData);

        heroGrade.SetGrade(heroData.grade, awakenLevel, 0);
        
        if ((null != panelIntroduce))
        {
            panelIntroduce.SetData(heroData.HeroGroupId);
        }

        // Only the costume entry at selectedUniformIndex gets the new-tier mark here; the others
        // are handled by UpdateCostumeList.
        UIListItem selectedItem = viewCostume.GetItem(selectedUniformIndex);
        if (selectedItem != null)
        {
            HeroBookListItem item = selectedItem.GetContent<HeroBookListItem>();
            if (item != null)
                item.SetVisibleNewTier(heroData.IsNewTier);
        }
    }

    /// <summary>
    /// Points the shared preview id at the given hero before reloading, because ShowHero loads
    /// whatever that id currently names.
    /// </summary>
    void ShowHeroWithHeroId(int heroId)
    {
        LobbyPreviewManager.PreviewHeroId = heroId;
        ShowHero();
    }

    void ShowHero()
    {
        // Replaces previewDesc with the newly loaded preview and starts its idle animation.
        previewDesc = preview.LoadPreviewHero(8);
        preview.PlayAnimation(0, "idle");
    }

    private void PlayTierEffect(HeroData _heroData)
    {
        if (previewDesc != null && _heroData != null)
        {
            previewDesc.OnChangeTier(_heroData.heroId, _heroData.tier);
        }
    }
    
    /// <summary>
    /// Out-of-range levels are ignored rather than clamped, so with maxLevel 40 a step from 40 to
    /// 41 leaves level at 40.
    /// </summary>
    void ChangeLevel(int _level)
    {
        if (_level > maxLevel) return;
        if (_level < 1) return;

        level = _level;
        UpdateStatusData();
    }
    
    /// <summary>
    /// Moves to another grade of the same group, costume and tier; the grade is clamped to 1
    /// through MaxGrade, and level and awakenLevel are lowered when they exceed the new grade's
    /// limits.
    /// </summary>
    void Evolution(int heroGroupId, int grade)
    {
        if (grade > Global.constant.MaxGrade)
            grade = Global.constant.MaxGrade; 

        if (grade < 1)
            grade = 1;

        heroData = Global.db.FindHeroData(heroData.HeroGroupId, grade, heroData.costumeId, heroData.tier);
        
        maxLevel = heroData.limitLV;
        // Example: at level 50 with limitLV 50, stepping down to a grade whose limitLV is 40 sets
        // maxLevel 40 and level 40.
        level = Mathf.Min(level, maxLevel);    // 진화를 하고 람을 하향하게 되면 그 차이만큼 줄어들어야한다

        // Awaken level can never exceed the grade, so dropping from grade 4 with awakenLevel 4 to
        // grade 3 leaves awakenLevel 3.
        awakenLevel = Mathf.Min(awakenLevel, heroData.grade);

        UpdateStatusData();
        UpdateSkillData();
    }

    void EnableBeyond(bool enable)
    {
        btnEvolution.gameObject.SetActive(!enable);
        btnMaxEvolution.gameObject.SetActive(!enable);
        labelEvolution.gameObject.SetActive(!enable);
    }

    /// <summary>
    /// Overload taking the awaken level, separate from the parameterless Awake above. Clamps to
    /// AwakenLevelMax, then to the current grade, then to 0; e.g. grade 3 with awakenLevel 3 plus
    /// one becomes 4 and is clamped back to 3.
    /// </summary>
    void Awake (int _awakenLevel)
    {
        if (_awakenLevel > Global.constant.AwakenLevelMax)
            _awakenLevel = Global.constant.AwakenLevelMax;

        if (_awakenLevel > heroData.grade)
            _awakenLevel = heroData.grade;

        if (_awakenLevel < 0)
            _awakenLevel = 0;

        awakenLevel = _awakenLevel;

        UpdateStatusData();
        UpdateSkillData();
    }
    
    public void OnClickLevelUp()
    {
        ChangeLevel(level + 1);
        UpdateButtonState();
    }

    public void OnClickLevelUpPrev()
    {
        ChangeLevel(level - 1);
        UpdateButtonState();
    }

    public void OnClickEvolution()
    {
        Evolution(heroData.HeroGroupId, heroData.grade + 1);
        UpdateButtonState();
    }

    public void OnClickEvolutionPrev()
    {
        Evolution(heroData.HeroGroupId, heroData.grade - 1);
        UpdateButtonState();
    }

    public void OnClickAwake()
    {
        Awake(awakenLevel + 1);
        UpdateButtonState();
    }

    public void OnClickAwakePrev()
    {
        Awake(awakenLevel - 1);
        UpdateButtonState();
    }

    public void OnClickTierPrev()
    {
        ChangeTier(TIER.ONE);
    }

    public void OnClickTierNext()
    {
        ChangeTier(TIER.TWO);
    }

    /// <summary>
    /// Tier one jumps to grade 1, level 1 and no awakening; any other tier jumps to the group's end
    /// hero found with TIER.NONE, at its maximum level and with awakenLevel set to MaxGrade.
    /// </summary>
    private void ChangeTier(TIER tier)
    {
        this.tier = tier;
        if (tier == TIER.ONE)
        {
            heroData = Global.db.FindHeroData(heroData.HeroGroupId, 1, heroData.costumeId, tier);

            maxLevel = heroData.limitLV;
            level = 1;
            awakenLevel = 0;
        }
        else
        {
            heroData = Global.db.FindHeroDataByEnd(heroData.HeroGroupId, heroData.costumeId, TIER.NONE);
            maxLevel = heroData.limitLV;
            level = maxLevel;
            awakenLevel = Global.constant.MaxGrade;
        }
        
        // 3티어가 존재 하는 영웅일경우 Show로 갱신해야 하지만 현재 싱글톤 씬에서
        // 굳이 다시 불러 올 필요가 갱신된 ID로 바로 붙일 수 있다.
        if (heroData != null && previewDesc != null && !string.IsNullOrEmpty(previewDesc.prefabName) && !previewDesc.prefabName.Equals(heroData.prefabName))
        {
            // The preview is reloaded only when the new hero uses a different prefab than the one
            // loaded; either way PlayTierEffect then reports the tier change to the current
            // preview.
            ShowHeroWithHeroId(heroData.heroId);
        }

        UpdateStatusData();
        UpdateSkillData();
        UpdateButtonState();
        PlayTierEffect(heroData);
    }

    void UpdateButtonState()
    {
        // 기존 데이터 null 일경우 버튼을 갱신 할수가 없는 문제 발생
        if (heroData == null)
            return;
        // The two tier buttons are always opposite, so only the tier not currently shown can be
        // selected.
        btnTierUp.isEnabled = (tier == TIER.ONE);
        btnTierDown.isEnabled = !btnTierUp.isEnabled;

        //3차 진화가 되지 않은 영웅이 3차 진화 체크시 모든 버튼 비활성화
        if (btnTierDown.isEnabled && !heroData.IsNativelyTier2)
        {
            // All stepping buttons stay off until the player switches back to tier one, because
            // the return below skips the per-value rules.
            btnLvUp.isEnabled = false;
            btnMaxLvUp.isEnabled = false;
            btnEvolution.isEnabled = false;
            btnMaxEvolution.isEnabled = false;
            btnAwake.isEnabled = false;
            btnMaxAwake.isEnabled = false;
            return;
        }

        // These rules mirror the clamps in ChangeLevel, Evolution and Awake: e.g. at level 1 of
        // 40, grade 1 and awakenLevel 0, only btnLvUp, btnEvolution and btnAwake are enabled.
        btnLvUp.isEnabled = level < maxLevel;
        btnMaxLvUp.isEnabled = level > 1;
            
        btnEvolution.isEnabled = heroData.grade < Global.constant.MaxGrade;
        btnMaxEvolution.isEnabled = heroData.grade > 1;

        btnAwake.isEnabled = awakenLevel < heroData.grade;
        btnMaxAwake.isEnabled = awakenLevel > 0;
    }

    public void OnClickPlaceToGet()
    {
        if (heroData == null)
            return;

        // Opens the item gather info for this hero's heroMapId.
        Global.itemGatherInfo.Show(heroData.heroMapId);
    }

    public void OnClickTeamSetBuff()
    {
        if (heroData == null)
            return;

        Global.GetPrefab<TeamSetBuffPopup>().Show(TeamSetBuffPopup.TAB.CLASSIFIED_TEAM,
                                                    heroData.groupId,
                                                    null,
                                                    true,
                                                    false);
    }

    public void HideTooltip()
    {
        Global.tooltip.Hide();
    }

    /// <summary>
    /// Scans the whole striker table; an entry is used when the activeHeroGroupId of its first
    /// element equals the current group, and its targetHeroGroupId hero is added to the list.
    /// </summary>
    void UpdateStrikerList()
    {
        /// [경고] 스트라이커 테이블이 더럽다. 색인을 제대로 하지 않았다.
        Dictionary<int, List<SkillStrikerData>>.Enumerator iter = Global.db.skillStrikerTable.GetEnumerator();

        List<HeroData> listStriker = new List<HeroData>();

        while(iter.MoveNext())
        {
            if(iter.Current.Value[0].activeHeroGroupId != heroData.HeroGroupId)
            {
                continue;
            }

            listStriker.Add(Global.db.GetHeroDataByGroupId(iter.Current.Value[0].targetHeroGroupId));
        }
        // The item callback reads the heroData field when each row is bound, so rows bound later
        // use whatever hero is current at that time.
        viewStriker.Init(listStriker.Count, (UIListItem item, int index) =>
        {
            if (listStriker.Valid(index))
            {
                StrikerListItem content = item.GetContent<StrikerListItem>();

                content.SetData(heroData.HeroGroupId, listStriker[index]);
            }
        },
            null, false);
    }
    
    // 선택한 HeroData와 동일한 groupId를 가진 유니폼만 표시
    void UpdateCostumeList(bool changedHeroId)
    {
        if (null == viewCostume)
            return;

        if (heroData == null)
        {
            viewCostume.gameObject.SetActive(false);
            return;
        }

        // Hero entries of the current group at MaxGrade and current tier, one per costume; with
        // none found the list is hidden and selectedUniformIndex is not touched.
        List<HeroData> costumeHeroDataList = Global.db.GetAllHeroDataListByGroupId(heroData.HeroGroupId, Global.constant.MaxGrade, heroData.tier);
        if (null == costumeHeroDataList || costumeHeroDataList.Count <= 0)
        {
            viewCostume.gameObject.SetActive(false);
            return;
        }

        // [커스텀 워킹] costume id 값을 키로 갖는 데이터 구조 개선
        List<HeroData> listCostumeHeroData = new List<HeroData>();
        for (int i = 0; i < costumeHeroDataList.Count; i++)
        {
            int costumeId = costumeHeroDataList[i].costumeId;
            // Entries with costumeId 0 are always listed; a positive costumeId is listed only when
            // CostumeData.CanVisible allows it.
            if (costumeId > 0)
            {
                if (CostumeData.CanVisible(costumeHeroDataList[i].groupId, costumeId))
                    listCostumeHeroData.Add(costumeHeroDataList[i]);
            }
            else
                listCostumeHeroData.Add(costumeHeroDataList[i]);
        }

        // Falls back to the first entry when no listed costume matches heroData.costumeId.
        selectedUniformIndex = 0;

        // A changed hero rebuilds the list through Init; otherwise the rows already bound are
        // re-marked in place, which expects viewCostume to hold an item for each index of the new
        // list.
        if (changedHeroId)
        {
            viewCostume.gameObject.SetActive(true);
            viewCostume.Init(listCostumeHeroData.Count, (UIListItem item, int index) =>
            {
                HeroBookListItem content = item.GetContent<HeroBookListItem>();

                content.SetDataForCostumeInHeroBook(listCostumeHeroData[index]);               

                if (heroData.costumeId == listCostumeHeroData[index].costumeId)
                {
                    selectedUniformIndex = index;
                    content.SetVisibleNewTier(listCostumeHeroData[index].IsNativelyTier2);
                }
                else
                {
                    content.SetVisibleNewTier(false);
                }
            });
        }
        else
        {
            for (int i = 0; i < listCostumeHeroData.Count; i++)
            {
                UIListItem item = viewCostume.GetItem(i);
                HeroBookListItem content = item.GetContent<HeroBookListItem>();

                if (heroData.costumeId == listCostumeHeroData[i].costumeId)
                {
                    selectedUniformIndex = i;
                    content.SetVisibleNewTier(listCostumeHeroData[i].IsNativelyTier2);
                }
                else
                {
                    content.SetVisibleNewTier(false);
                }
            }
        }

        // A rebuild selects as an initialization, a re-mark selects by snapping the scroll to the
        // entry.
        viewCostume.SelectItem(selectedUniformIndex, (changedHeroId ? UIReuseScrollView.SelectFrom.Initialize : UIReuseScrollView.SelectFrom.SnapScroll));
    }

    /// <summary>
    /// SelectHero only moves the preview id; UpdateData(true) then normalizes it and redraws the
    /// whole screen for the new hero.
    /// </summary>
    public void OnClickPrev()
    {
        SelectHero(true);
        UpdateData(true);
    }

    public void OnClickNext()
    {
        SelectHero(false);
        UpdateData(true);
    }

    public void OnClickZoomMode()
    {
        // Toggles zoom mode; the scene manager's events then reach OnEnterZoomMode or
        // OnLeaveZoomMode through the listeners registered in Awake.
        if (Global.sceneMgr.IsHeroInfoZoomMode())
            Global.sceneMgr.DispatchEvent_LeaveZoomMode();
        else
            Global.sceneMgr.DispatchEvent_EnterZoomMode();
    }

    public void OnClickCostume()
    {
        if (heroData != null)
        {
            Global.sceneMgr.SwitchSceneWithOption(SCENE.HeroCostumeRoom, heroData.heroId);
        }
    }

    public void OnClickSkillPreview()
    {
        if (heroData != null)
        {
            // Reserves a return to this scene with the current hero, which Show later detects with
            // IsExistPreviewData to keep the prev/next buttons and then clears.
            LevelPlayData.SkillPreview.ReserveInfo(SCENE.BookHeroInfo, heroData.heroId);
            LevelPlayData.SkillPreview.SetData(heroData);
            SceneLoading.LoadLevel("skillpreview");
        }
    }

    enum Tabs
    {
        Stat,
        Introduce,
        Striker,
    }

    /// <summary>
    /// Exactly one of the three panels is active after each call; the striker list is scrolled back
    /// to its start whenever its tab is opened.
    /// </summary>
    private void SetTab(Tabs tab)
    {
        switch (tab)
        {
            case Tabs.Stat:
                panelStat.gameObject.SetActive(true);
                panelIntroduce.gameObject.SetActive(false);
                panelStriker.gameObject.SetActive(false);
                break;
            case Tabs.Introduce:
                panelStat.gameObject.SetActive(false);
                panelIntroduce.gameObject.SetActive(true);
                panelStriker.gameObject.SetActive(false);
                break;
            case Tabs.Striker:
                panelStat.gameObject.SetActive(false);
                panelIntroduce.gameObject.SetActive(false);
                panelStriker.gameObject.SetActive(true);
                if (viewStriker != null)
                {
                    viewStriker.ResetPosition(true);
                }
                break;
        }
    }

    public void OnClickShowStat()
    {
        SetTab(Tabs.Stat);
    }

    public void OnClickShowIntroduce()
    {
        SetTab(Tabs.Introduce);
    }

    public void OnClickShowStrikerInfo()
    {
        SetTab(Tabs.Striker);
    }

    // 선행된 씬에서 다른 Back()을 실행시키기 위해 강제로 갱신할 부분
    void OnBack()
    {
        // 3탭을 원상 복구 시켜줘야하는데..
        for (int i = 0; i <= (int)Tabs.Striker; ++i)
            tabs[i].value = (i == (int)Tabs.Stat);
        // 스탯 탭으로 초기화 한다
        SetTab(Tabs.Stat);
    }

    // 코스튬을 선택하고 다시 들어왔을 때 동기화
    public void OnEvent_SelectedCostume(CustomEvent e)
    {
        // Refreshes with changedHeroId false, so the costume list is only re-marked and snapped to
        // the chosen costume instead of rebuilt.
        UpdateData(false);
    }
        
    public void OnEnterZoomMode(CustomEvent evt)
    {
        // Looks up the hero by the current preview id in a local that hides the heroData field;
        // only a positive costumeId changes the lobby background.
        HeroData heroData = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
        if (heroData != null && heroData.costumeId > 0)
        {
            UniformData.SetUniformImageLobbyBg(heroData.costumeId);
        }
    }

    public void OnLeaveZoomMode(CustomEvent evt)
    {
        // 이전 화면 배경화면으로 되돌려준다.
        Global.sceneMgr.EnableBackGround(backGroundImgae);
    }
    
    /// <summary>
    /// Prefers the loaded HeroBook scene for prev/next; otherwise it steps through heroGroupIdList
    /// with wrap-around and writes the chosen hero's id to the shared preview id.
    /// </summary>
    void SelectHero(bool prev)
    {
        GameObject scene = Global.sceneMgr.GetScene(SCENE.HeroBook);
        if (scene != null)
        {
            SceneHeroBook book = scene.GetComponent<SceneHeroBook>();
            if (book != null)
            {
                if (prev)
                    book.SetPrevHero();
                else
                    book.SetNextHero();
                return;
            }
        }
        if (heroGroupIdList == null)
            InitList();

        int selectedHeroIdGroupIndex = 0;
        int selectedPreveiwHeroIdGroupId = HeroData.ComputeHeroGroupId(LobbyPreviewManager.PreviewHeroId);
        int heroCount = heroGroupIdList.Count;
        // Example with five groups: prev from index 0 gives -1, which wraps to 4; next from index
        // 4 gives 5, which wraps to 0. When the current group is not in the list, the index stays
        // 0.
        for (int i = 0; i < heroCount; ++i)
        {
            int heroGroupId = heroGroupIdList[i];
            if (selectedPreveiwHeroIdGroupId == heroGroupId)
            {
                if (prev)
                    selectedHeroIdGroupIndex = i = i - 1;
                else
                    selectedHeroIdGroupIndex = i = i + 1;
                break;
            }
        }
        if (selectedHeroIdGroupIndex >= heroCount)
            selectedHeroIdGroupIndex = 0;
        else if (selectedHeroIdGroupIndex < 0)
            selectedHeroIdGroupIndex = heroCount - 1;
        
        // The hero returned for the group supplies the id written to the shared preview id.
        HeroData selectedHeroData = Global.db.GetHeroDataByGroupId(heroGroupIdList[selectedHeroIdGroupIndex]);
        int heroId = selectedHeroData.heroId;
        LobbyPreviewManager.PreviewHeroId = heroId;
    }

    /// <summary>
    /// Builds the ordered group id list from the database's hero list, sorted with CompareByNew.
    /// </summary>
    void InitList()
    {
        List<HeroHaveData> tempList = new List<HeroHaveData>();
        Global.db.GetAllHeroListInSceneHeroList(ref tempList);
        // 영웅의 등급과 정렬 순서, 사용 유무를 비교하여 정렬
        tempList.Sort((lhs, rhs) =>
        {
            return lhs.CompareByNew(rhs);
        });
        heroGroupIdList = new List<int>();
        for (int i = 0; i < tempList.Count; ++i)
            heroGroupIdList.Add(tempList[i].heroGroupId);
    }
}
