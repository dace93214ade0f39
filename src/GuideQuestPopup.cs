/*
 * Runs the guide quest popup: it either starts a grow-type quest straight away or shows a ranked
 * list of heroes that the player can pick for a hero-type quest. Show goes one of two ways. The
 * grow path calls StartGuideQuest at once. The other path requests the hot rank, and either rank
 * reply builds the list. The list item callback and a click then feed the selected RewardData into
 * the preview, stat and skill panels. mSelectedIndex and mSelectedItem are the selection state
 * that the list, the click handler and the confirm flow share. The quest start reply either closes
 * the popup or switches to the hero result scene with the hero and the close delegate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class GuideQuestPopup : PopupBase
{
    public UILabel title;
    public UILabel desc;

    public GameObject selectHeroObj;
    public UIReuseScrollView scrollView;
    public LobbyCharacterView preview;

    public Camera renderTextureCamera;
    public UITexture renderTextureTarget;

    public HeroClassIcon[] IconClassList;             //! <! 직업 Sprite [0], [1]가 세팅됨
    public UILabel[] labelClassList;                  //! <! 직업 명
    public UILabel[] labelNameList;                   //! <! 캐릭터 이름 명
    public HeroInfoSkillItem leaderSkillItem;         //! <! leader_skill

    public List<HeroInfoSkillItem> passiveSkillItemList = new List<HeroInfoSkillItem>();
    public List<HeroInfoSkillItem> activeSkillItemList = new List<HeroInfoSkillItem>();
    public List<UILabel> statLabelList;
    public List<UILabel> valueLabelList;

    public GameObject mainRoot;

    private int mSelectedIndex = 0;
    private RewardData mSelectedItem;
    /// <summary>
    /// Cached random hero id, used only when the guide quest has no selected hero; 0 means not
    /// drawn yet.
    /// </summary>
    private int heroId_ = 0;
    private int heroId
    {
        get
        {
            // A hero chosen by the guide quest always wins; otherwise one random hero is drawn and
            // cached, so repeated reads within one success callback agree.
            if (Global.me.guideQuest.selectHeroId > 0) return Global.me.guideQuest.selectHeroId;
            if (heroId_ == 0)
                heroId_ = Global.me.RandomHero();
            return heroId_;
        }
    }

    List<RewardData> mItemList = new List<RewardData>();

    public void ShowWithCloseDelegate(OnDelegate onDelegate)
    {
        SetOnCloseDelegate(onDelegate);
        Show();
    }

    public override void Show()
    {
        base.Show();

        // A grow quest that has not started skips the selection UI entirely: the UI camera is
        // hidden and the quest is requested with hero id 0.
        if (Global.me.guideQuest.IsProgressQuest() == false && Global.me.guideQuest.enableType == GUIDE_QUEST_TYPE.GROW)
        {
            uiCamera.gameObject.SetActive(false);

            Global.packetTransfer.StartGuideQuest(gameObject, 0, GUIDE_QUEST_TYPE.GROW);
        }
        else
        {
            ShowGuideQuestPopup();
        }
    }

    void ShowGuideQuestPopup()
    {
        // Clears the cached random hero so each opening can draw a new one.
        heroId_ = 0;

        if (title)
            title.text = Global.me.guideQuest.typeName;

        if (desc)
        {
            desc.text = Global.me.guideQuest.typeDesc;
        }

        // The hero list is only shown while guide quests are enabled and none is in progress;
        // otherwise the popup closes at once.
        if (Global.me.enableGuideQuest() == true && !Global.me.guideQuest.IsProgressQuest())
        {
            ShowSelectHero();
            return;
        }
        else
        {
            Close();
            return;
        }
    }

    #region 성장상담가
    protected override void Awake()
    {
        // One 1024x599 ARGB32 texture with a 16-bit depth buffer is shared: the camera renders the
        // hero preview into it and the UI texture displays it.
        RenderTexture rt = new RenderTexture(1024, 599, 16, RenderTextureFormat.ARGB32);
        renderTextureCamera.targetTexture = rt;
        renderTextureTarget.mainTexture = rt;
    }

    void ShowSelectHero()
    {
        // The main root stays hidden until the rank reply arrives and the list is built.
        mainRoot.SetActive(false);

        // hero rank 요청
        Global.packetTransfer.GetHeroHotRank(gameObject, PacketTransfer.CacheCmd.Send);
    }

    /// <summary>
    /// The success and failure replies build the same list, so a failed rank request still shows
    /// heroes, only with whatever order the sort gives.
    /// </summary>
    void GetHeroHotRankOk(string text)
    {
        ShowSelectHero_Internal();
    }

    void GetHeroHotRankFail(string text)
    {
        ShowSelectHero_Internal();
    }

    void ShowSelectHero_Internal()
    {
        mainRoot.SetActive(true);

        selectHeroObj.gameObject.SetActive(true);
        // Cleared so that preview and stats load only if the list build below selects an item.
        mSelectedItem = null;

        InitSelectHeroList();

        // mSelectedItem is set only by OnClick_SelectHeroListItem during the list build, so this
        // runs only when the remembered index was bound.
        if (mSelectedItem != null)
        {
            SetHeroPreview(preview, mSelectedItem.value);
            SelectHeroData(mSelectedItem.value);
        }
    }

    void InitSelectHeroList()
    {
        mItemList.Clear();
        // Heroes whose group the player already owns are dropped. Entries without hero data are
        // kept.
        List<RewardData> rewardDataList = Global.db.GetRandomPickList(Global.constant.GuideQuestRanomPick);
        HeroData selectHeroData = null;

        // convert to reward data
        for (int i = 0; i < rewardDataList.Count; ++i)
        {
            selectHeroData = Global.db.GetHeroData(rewardDataList[i].value);
            if (selectHeroData != null && Global.me.GetHeroByGroupId(selectHeroData.groupId) != null)
            {
                continue;
            }

            mItemList.Add(rewardDataList[i]);
        }
        RewardData.SortBy_HeroOrHeroMapSelector(ref mItemList);
               
        // The sort parameters are summed to turn each entry into a share of all picks.
        long totalSelectedCount = 0;
        for (int i = 0; i < mItemList.Count; ++i)
        {
            totalSelectedCount += mItemList[i].GetSortParam();
        }

        // create
        if (mItemList.Count > 0)
        {
            SelectHeroListItem selectContent = null;
            // Rows are bound through this callback. selectContent captures the row at
            // mSelectedIndex if that row is bound while Init runs.
            scrollView.Init(mItemList.Count, (item, index) =>
            {
                SelectHeroListItem content = item.GetContent<SelectHeroListItem>();

                if (index < mItemList.Count)
                {
                    RewardData data = mItemList[index];
                    int rank = index + 1;
                    float selectRate = 0f;
                    if (totalSelectedCount > 0)
                    {
                        // Share of all picks, capped at 100 percent. Example: sort params 30, 50
                        // and 20 give a total of 100, so the first row shows 30%.
                        double ratio = (double)data.GetSortParam() / (double)totalSelectedCount;
                        selectRate = (float)System.Math.Min(ratio, 1) * 100f;
                    }

                    content.InitData();
                    content.SetData(data, gameObject, index, false, true);
                    // Ranks count from 1, and the top three rows get the highlight flag.
                    content.SetRankAndSelectedRate(CommonUtil.GetPercentString(selectRate), rank, rank <= 3);

                    // 선택
                    if (mSelectedIndex == index)
                    {
                        content.SetVisibleSelected(true);
                        selectContent = content;
                    }
                }
            });
            scrollView.ResetPosition(true);

            if (selectContent != null)
            {
                // Simulates a click so the preselected row drives preview, stats and skills
                // exactly as a user click would.
                OnClick_SelectHeroListItem(selectContent);
            }
        }
    }

    void SelectHeroData(int heroId)
    {
        HeroData heroData = Global.db.GetHeroData(heroId);
        MyHeroInfo heroInfo = Global.me.GetHero(heroId);
        // An owned hero shows its real level and awaken grade.
        if (heroInfo != null)
        {
            UpdateStatusData(heroData, heroInfo.Level, heroInfo.AwakenGrade);
        }
        else // 미보유
        {
            // A hero the player does not own is shown as the tier ONE entry of its group and
            // costume, with default level arguments, which UpdateStatusData turns into the max
            // level.
            heroData = Global.db.FindHeroDataByEnd(heroData.groupId, heroData.costumeId, TIER.ONE);
            UpdateStatusData(heroData);
        }
        UpdateSkillData(heroData);
    }

    void SetHeroPreview(LobbyCharacterView view, int heroId, float posX = -1.2f)
    {
        // LoadPreviewHero receives no hero id, so this shared PreviewHeroId is where the chosen
        // hero is passed on.
        LobbyPreviewManager.PreviewHeroId = heroId;
        view.LoadPreviewHero(27);
        preview.RotateHeroWithAngle(0, 180);
        view.PlaySuccAnimation(0);

        // The hero model is shifted on local X by posX, which defaults to -1.2, after loading.
        var desc = view.GetHeroPreviewDesc(0);
        if (desc != null && desc.obj != null)
        {
            desc.obj.transform.SetLocalPositionX(posX);
        }
    }

    public void SelectItem(int index, bool selected)
    {
        UIListItem uiListItem = scrollView.GetItem(mSelectedIndex);
        if (uiListItem != null)
        {
            SelectItem(uiListItem.GetContent<SelectHeroListItem>(), selected);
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
        // Clears the highlight of the previously selected row before the new row is marked.
        if (mSelectedIndex >= 0)
            SelectItem(mSelectedIndex, false);

        // 새로이 선택
        mSelectedIndex = content.ListItem.Index;
        mSelectedItem = content.RewardData;

        SelectItem(content, true);
        RefreshUI();
    }

    void RefreshUI()
    {
        if (mSelectedItem == null)
            return;

        SetHeroPreview(preview, mSelectedItem.value);
        SelectHeroData(mSelectedItem.value);
    }

    public void OnSelectHero()
    {
        if (mSelectedItem == null)
            return;

        HeroData hData = Global.db.GetHeroData(mSelectedItem.value);
        if (hData == null)
            return;

        StringBuilder builder = new StringBuilder();
        // The localized text is a format string that receives the hero name.
        builder.AppendFormat(Localization.Get("POPUP_GUIDE_SELECT_HERO"), hData.Name);

        // The confirm popup calls back by method name, so OnSelectHeroOk must keep that name.
        Global.popup.ShowOkCancel(builder.ToString(), gameObject, "OnSelectHeroOk");
    }

    public void OnSelectHeroOk()
    {
        if (mSelectedItem == null)
            return;        
        
        Global.packetTransfer.StartGuideQuest(gameObject, mSelectedItem.value, GUIDE_QUEST_TYPE.HERO);
    }

    public void StartGuideQuestSuccess(string text)
    {
        // For grow quests the popup only announces that the guide quest opened and then closes.
        if (Global.me.guideQuest.isGrow)
        {
            /// 견습 성장상담소
            Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.GUIDE_QUEST_OPEN));
            Close();
            return;
        }

        /// 노련한 성장상담소
        // 획원 연출 셋업
        Global.sceneMgr.IsIgnoreExcutor = true;
        // The result scene shows heroId. That is the quest's selected hero when one is set,
        // otherwise the cached random draw.
        LobbyPreviewManager.PreviewHeroId = heroId;
        Global.sceneMgr.SwitchScene(SCENE.HeroResult);

        SceneHeroResultArg arg = new SceneHeroResultArg();
        arg.resultType = SceneHeroResult.RESULT.GotHero;
        arg.curHeroId = heroId;
        if (onCloseDelegate_ != null)
        {
            // The delegate is copied to a local before the field is cleared, so it travels only
            // with the scene argument and runs when the result scene invokes mCloseDelegate.
            PopupBase.OnDelegate tmpOnClose = onCloseDelegate_;
            SetOnCloseDelegate(null);
            arg.mCloseDelegate = () => 
            {
                tmpOnClose();
            };
        }

        Global.sceneMgr.GetCurrentScene((scene) =>
        {
            // The argument is delivered by sending the Show message to whichever scene is current
            // once the switch provides it.
            scene.SendMessage("Show", arg);
        });
        Close();
    }

    void StartGuideQuestFail(string reason)
    {
        Close();
    }

    void UpdateSkillData(HeroData heroData)
    {
        if (heroData == null)
        {
            Debug.LogError("[E] heroData doesn't exist> heroId(" + LobbyPreviewManager.PreviewHeroId + ")", LogFilter.SYSTEM);
            return;
        }

        // The tier NONE entry of the group and costume supplies the full list of skill slots; a
        // skill counts as owned when this hero's own skillIds contain it.
        HeroData baseHero = Global.db.FindHeroDataByEnd(heroData.groupId, heroData.costumeId, TIER.NONE);
        if (baseHero == null)
        {
            Debug.LogError(string.Format("[E] HeroInfoSkill heroData is null, {0}, {1}, {2}", heroData.groupId, Global.db.GetHeroMaxGradeFromGroupId(heroData.groupId), heroData.costumeId), LogFilter.SYSTEM);
            return;
        }

        int[] aSkills = baseHero.skillIds;
        // Every slot is hidden first, so slots left over from a previously shown hero with more
        // skills do not stay visible.
        for (int i = 0; i < passiveSkillItemList.Count; ++i)
        {
            passiveSkillItemList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < activeSkillItemList.Count; ++i)
        {
            activeSkillItemList[i].gameObject.SetActive(false);
        }

        if (leaderSkillItem)
            leaderSkillItem.gameObject.SetActive(false);

        int nSkill = aSkills.Length;
        int passiveIndex = 0;
        int actIndex = 0;

        for (int i = 0; i < nSkill; ++i)
        {
            int skillId = aSkills[i];
            bool own = false;
            for (int j = 0; j < heroData.skillIds.Length; ++j)
            {
                if (skillId == heroData.skillIds[j])
                {
                    own = true;
                    break;
                }
            }

            HeroInfoSkillItem skillItem = null;
            SkillData sData = Global.db.GetSkillData(skillId);
            // Stops at the first skill without data, leaving that slot and every later slot
            // hidden.
            if (sData == null)
                break;

            // Passive and active skills fill their own lists in the order they appear in the base
            // hero's skill ids.
            if (sData.skillType == SKILL_TYPE.Passive)
            {
                skillItem = passiveSkillItemList[passiveIndex];
                skillItem.gameObject.SetActive(true);
                skillItem.SetData(skillId, own);
                ++passiveIndex;
            }
            else
            {
                skillItem = activeSkillItemList[actIndex];
                skillItem.gameObject.SetActive(true);
                skillItem.SetData(skillId, own);
                ++actIndex;
            }

            //--------------------------------------------------
            //--툴팁 정보 전달.
            SkillTooltip tooltip = skillItem.gameObject.GetComponent<SkillTooltip>();
            if (tooltip)
            {
                tooltip.SetData(skillId, SKILL_KIND.Normal);
            }

        }   // end for

        // The leader skill always comes from awaken level 1 data and is shown as not owned.
        HeroAwakeData awakenData = Global.db.GetHeroAwakenData(heroData.groupId, 1);
        if (awakenData != null)
        {
            int skillId = awakenData.GetLeaderSkillId(heroData);
            leaderSkillItem.gameObject.SetActive(true);
            leaderSkillItem.SetData(skillId, false);
            SkillTooltip tooltip = leaderSkillItem.gameObject.GetComponent<SkillTooltip>();
            if (tooltip)
            {
                tooltip.SetData(skillId, SKILL_KIND.LeaderSkill);
            }
        }
    }

    void UpdateStatusData(HeroData heroData, int heroLevel = 0, int awakenLevel = 0)
    {
        if (heroData == null)
        {
            Debug.LogError("heroData is null", LogFilter.SYSTEM);
            return;
        }
        StatusData statusData = null;
        // A level of 0 means a preview at the game's max level; awakenLevel defaults to 0.
        int myHeroLevel = (heroLevel == 0) ? Global.constant.MaxLevel : heroLevel;
        StatusData.GetHeroBaseStatus(myHeroLevel, awakenLevel, heroData, ref statusData, false);

        if (statusData == null)
        {
            Debug.LogError("statusData is null", LogFilter.SYSTEM);
            return;
        }

        if (statusData != null)
        {
            // set label and value
            int cur = 0;
            // The main attack type adds one row, or two for All, before the three defense and HP
            // rows. Physic therefore ends with cur = 4, and All ends with cur = 5.
            switch (heroData.mainAtk)
            {
                case HeroData.MAIN_ATK.Physic:
                    statLabelList[cur].SetText(Localization.Get("STAT_PHYSICAL_POWER"));  // 물리 공격력
                    valueLabelList[cur++].SetText(statusData.FinalAtkPhysic.ToString());
                    break;
                case HeroData.MAIN_ATK.Energy:
                    statLabelList[cur].SetText(Localization.Get("STAT_ENERGY_POWER"));  // 에너지 공격력
                    valueLabelList[cur++].SetText(statusData.FinalAtkEnergy.ToString());
                    break;
                case HeroData.MAIN_ATK.All:
                    statLabelList[cur].SetText(Localization.Get("STAT_PHYSICAL_POWER"));  // 물리 공격력
                    valueLabelList[cur++].SetText(statusData.FinalAtkPhysic.ToString());
                    statLabelList[cur].SetText(Localization.Get("STAT_ENERGY_POWER"));  // 에너지 공격력
                    valueLabelList[cur++].SetText(statusData.FinalAtkEnergy.ToString());
                    break;
            }
            statLabelList[cur].SetText(Localization.Get("STAT_DEFENSE_POWER"));   // 물리 방어력
            valueLabelList[cur++].SetText(statusData.FinalDefPhysic.ToString());
            statLabelList[cur].SetText(Localization.Get("STAT_ENERGY_DEF_POWER"));   // 에너지 방어력
            valueLabelList[cur++].SetText(statusData.FinalDefEnergy.ToString());
            statLabelList[cur].SetText(Localization.Get("STAT_HP"));   // 체력
            valueLabelList[cur++].SetText(statusData.FinalHp.ToString());

            // Every label pair after the last filled row is hidden. With a list of six and Physic,
            // indexes 4 and 5 are hidden.
            for (int i = statLabelList.Count, j = cur; j < i; ++j)
            {
                statLabelList[j].gameObject.SetActive(false);
                valueLabelList[j].gameObject.SetActive(false);
            }
        }
        //--------------------------------------------------
        //--국가 정보
        foreach (var tmp in labelNameList)
        {
            tmp.text = heroData.Name;
        }
        foreach (var tmp in labelClassList)
        {
            tmp.text = heroData.ClassTypeName;
        }
        foreach (var tmp in IconClassList)
        {
            tmp.SetData(heroData);
        }
    }
    #endregion

    public override void Close()
    {
        base.Close();
        // Every close broadcasts the lobby preview refresh event after the base close, including
        // closes from quest start, failure and the not-enabled path.
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.LOBBY_PREVIEW_REFRESH));
    }
}
