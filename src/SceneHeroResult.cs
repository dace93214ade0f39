/*
 * Shows the outcome screen after a hero is evolved, awakened, obtained, drawn from a gacha or
 * tier-evolved, and decides where closing it leads. Every Show overload funnels into
 * ShowWithResultAndPopupType. That method loads the preview hero, hides all five result panels and
 * shows the one for the chosen RESULT. Show(SceneHeroResultArg) then adds mail, shop item and
 * close-callback state on top. Closing goes through OnClickClose, which either claims a notice
 * mail reward first or picks the scene to return to. Claim and buy replies come back as text to
 * the OnClaimNoticeReward* and BuyGoods* handlers, which parse it and either leave or re-show this
 * screen for a newly drawn hero.
 */
using LitJson;
using System;
using UnityEngine;

public class SceneHeroResult : SceneBase<SceneHeroResult>
{
    public int testHeroId = 1000101;

    // 진화결과
    public LobbyCharacterView preview;
    public HeroResultEvolution evolutionPanel;

    // 획득
    public HeroResultGotHero gotHeroPanel;

    // 각성
    public HeroResultAwaken awakenPanel;

    // 가챠
    public HeroResultGacha gachaPanel;
    
    public HeroResultTierEvolution tierEvolutionPanel;

    public HeroResultDefaultPanel defaultPanel;

    public HeroResultEvolutionEffect effect;
    public GameObject closeBtn;
    public RESULT resultType;

    public MailData mMailData;
    public bool autoClaim;
    public bool failCare;
    public UICamera frontUICamera;

    public GameObject showOffBtn;
    public Transform heroBoxColTransform;

    /// <summary>
    /// Shop item passed on to the SNS share popup; set by Show(SceneHeroResultArg) and cleared in
    /// Hide.
    /// </summary>
    private ShopItemData shopItemData;

    public enum RESULT
    {
        Evolution,
        GotHero,
        Beyond,
        Awaken,
        Gacha,
        TierEvolution,
        MAX,
    }

    /// <summary>
    /// Called only from the last, plain return branch of OnClickClose. ShowWithResultAndPopupType
    /// resets it to null on every show.
    /// </summary>
    [HideInInspector]
    public OnDelegate mOnCloseDelegate;

    public delegate void OnDelegate();

    /// <summary>
    /// Resets the shared UsedItemId and the stored shop item, so a later share from another result
    /// does not carry this one's item.
    /// </summary>
    public override void Hide(bool isBack)
    {
        base.Hide(isBack); 
        ShareSNSPopup.UsedItemId = 0;
        shopItemData = null;
    }

    public void UsedItemId(int itemCode)
    {
        ShareSNSPopup.UsedItemId = itemCode;
    }

    /// <summary>
    /// The close button and the back key both land here. A pending autoClaim takes priority and
    /// only sends the claim. Otherwise nothing happens unless closeBtn is active. The branches are
    /// checked in order: failCare goes to hero management; no previous scene just deactivates this
    /// object; a tier evolution opened from the tier evolution scene returns with a count of 2;
    /// anything else returns normally and then runs mOnCloseDelegate.
    /// </summary>
    public void OnClickClose()
    {
        if (autoClaim)
        {
            AutoClaim();
        }
        else if (closeBtn.activeSelf)
        {
            Global.lobbyPreviewMgr.needReload = true;
            Global.executor.Exec(EXECUTOR_TIME.NOTICE_EVENT_DRAW_HERO);

            if (failCare)
            {
                Global.sceneMgr.SwitchScene(SCENE.HeroManage, true);
            }
            else if (!Global.sceneMgr.IsPrevScene())
            {
                Global.executor.Exec(EXECUTOR_TIME.DIRECT_HEROUPGRADE);
                // note: EXECUTOR_TIME.NOTICE_EVENT_DRAW_HERO 처리하면 그 자리에서 팝업 띄워지는 문제 수정.
                this.gameObject.SetActive(false);
            }
            else if (resultType == RESULT.TierEvolution && Global.sceneMgr.prevScene == SCENE.HeroTierEvolution)
            {
                Global.sceneMgr.SwitchToPrevScene(2, true);
            }
            else
            {
                Global.sceneMgr.SwitchToPrevScene(true);
                if (mOnCloseDelegate != null)
                {
                    mOnCloseDelegate();
                }
            }
        }
    }

    /// <summary>
    /// Asks for confirmation first; OnRejectOk runs only when the player presses OK.
    /// </summary>
    public void OnClickReject()
    {
        Global.popup.ShowOk(Localization.Get("EVENT_DRAW_HERO_5"), this.gameObject, "OnRejectOk");
    }

    public void OnRejectOk()
    {
        Global.lobbyPreviewMgr.needReload = true;
        Global.sceneMgr.SwitchToPrevScene(true);
        Global.executor.Exec(EXECUTOR_TIME.NOTICE_EVENT_DRAW_HERO);
    }

    /// <summary>
    /// Does nothing when no mail is attached. Otherwise it sends the claim for that mail number and
    /// shows the progress indicator, which the OnClaimNoticeReward handlers hide again.
    /// </summary>
    public void OnClickClaim()
    {
        if (mMailData != null)
        {
            Global.packetTransfer.ClaimNoticeReward(this.gameObject, mMailData.mailNo);
            Global.progress.Show();
        }
    }

    /// <summary>
    /// Turns off input on the front UI camera while the share popup is open and turns it back on
    /// from the popup's close callback.
    /// </summary>
    public void OnClickShowOff()
    {
        if (frontUICamera != null)
        {
            frontUICamera.EnableCollision(false);
        }

        ShareSNSPopup.Show(resultType, Global.lobbyPreviewMgr.GetPreviewHeroInfo(), shopItemData);

        ShareSNSPopup.instance.SetOnCloseDelegate(() =>
        {
            if (frontUICamera != null) { frontUICamera.EnableCollision(true); }
        });
    }

    /// <summary>
    /// Clears the flag even when mMailData is null and nothing was sent, so the next close uses the
    /// normal return path.
    /// </summary>
    private void AutoClaim()
    {
        OnClickClaim();

        autoClaim = false;
    }

    /// <summary>
    /// The progress indicator is hidden first, so it goes away even if parsing later throws. Any
    /// exception is only logged, and the screen then stays where it is.
    /// </summary>
    public void OnClaimNoticeRewardOk(string text)
    {
        try
        {
            Global.progress.Hide();

            // Records the mail as claimed at most once.
            if (!Global.me.claimedNoticeList.Contains(mMailData.mailNo))
            {
                Global.me.claimedNoticeList.Add(mMailData.mailNo);
            }

            var rewardList = NoticeMailPopup.ParseRewardList(text);

            var heroId = 0;
            var isDuplicate = false;
            var dupCount = 0;
            // Any reward with option > 0 marks the result as a duplicate and supplies dupCount; if
            // several do, the last one wins. heroId likewise comes from the last HERO reward.
            // Example: [{HERO, value 1000101}, {option 1, qty 30}] gives heroId 1000101,
            // isDuplicate true and dupCount 30.
            if (rewardList != null)
            {
                foreach (var rewardData in rewardList)
                {
                    if (rewardData.option > 0)
                    {
                        isDuplicate = (rewardData.option > 0);
                        dupCount = rewardData.qty;
                    }

                    if (rewardData.type == REWARD_TYPE.HERO)
                    {
                        heroId = rewardData.value;
                    }
                }
            }

            // A duplicate stays on this screen and shows the got-hero panel with the duplicate
            // count. A new hero instead leaves to the previous scene.
            if (isDuplicate)
            {
                HeroResultDefaultPanel.popupType = HeroResultDefaultPanel.POPUP_TYPE.EVENT_DRAW_HERO2;
                gotHeroPanel.Show(Global.lobbyPreviewMgr.GetPreviewHeroInfo(), dupCount);
            }
            else
            {
                // 해금시 채팅보내기
                HeroData heroData = Global.db.GetHeroData(heroId);
                // The chat broadcast only goes out when the hero exists and its grade reaches the
                // gacha broadcast threshold.
                if (heroData != null && heroData.grade >= Global.constant.GetBroadCastHeroGrade(CHAT_TYPE.GACHA))
                {
                    ChatSystem.SendHeroLinkChat(CHAT_TYPE.GACHA, heroId, 0, 0, CHAT_SERVER_TYPE.LOBBY);
                }

                Global.lobbyPreviewMgr.needReload = true;
                Global.sceneMgr.SwitchToPrevScene(true);
                Global.executor.Exec(EXECUTOR_TIME.NOTICE_EVENT_DRAW_HERO);
            }

            Global.nmlog.MailBoxReward(mMailData, rewardList);
        }
        catch (Exception e)
        {
            Debug.LogError("[E] OnClaimNoticeRewardOk exception:" + e.ToString(), LogFilter.SYSTEM);
        }
    }

    /// <summary>
    /// On failure the reward screen is skipped: the lobby preview is marked for reload and the
    /// player returns to the previous scene.
    /// </summary>
    public void OnClaimNoticeRewardFail(string text)
    {
        Global.lobbyPreviewMgr.needReload = true;
        Global.sceneMgr.SwitchToPrevScene(true);
        Global.executor.Exec(EXECUTOR_TIME.NOTICE_EVENT_DRAW_HERO);
    }

    /// <summary>
    /// prevData depends on the result type. Evolution and Awaken unbox it as an int and use -1 when
    /// it is null. TierEvolution reads it as a MyHeroInfo, which is null for any other type. Beyond
    /// and MAX have no case, so all five panels stay hidden.
    /// </summary>
    private void ShowWithResultAndPopupType(RESULT resultType, HeroResultDefaultPanel.POPUP_TYPE popupType, object prevData = null)
    {
        this.resultType = resultType;
        // Cleared here so a callback from an earlier show cannot fire; Show(SceneHeroResultArg)
        // sets it again after this call.
        mOnCloseDelegate = null;

        LobbyPreviewManager.PreviewDesc desc = null;
        // Only tier evolution keeps the descriptor it loads, because its panel needs it. Every
        // other type loads the preview with argument 8.
        if (RESULT.TierEvolution == resultType)
        {
            desc = preview.LoadPreviewHeroWithTierEffectOff();
        }
        else
        {
            desc = preview.LoadPreviewHero(8);
        }

        closeBtn.SetActive(true);
        evolutionPanel.gameObject.SetActive(false);
        gotHeroPanel.gameObject.SetActive(false);
        awakenPanel.gameObject.SetActive(false);
        gachaPanel.gameObject.SetActive(false);
        tierEvolutionPanel.gameObject.SetActive(false);
        // The popup type is static, so it holds for whichever panel shows next until another show
        // replaces it.
        HeroResultDefaultPanel.popupType = popupType;

        switch (resultType)
        {
            case RESULT.Evolution:
                preview.PlayAnimation(0, "idle");
                evolutionPanel.Show(Global.lobbyPreviewMgr.GetPreviewHeroInfo(), effect, prevData != null ? (int)prevData : -1);
                // Evolution and Awaken put the hero collider at x 0; the other three types move it
                // to x -400.
                SetBoxColliderX();
                break;
            case RESULT.Awaken:
                effect.gameObject.SetActive(false);

                preview.PlaySuccAnimation(0);
                awakenPanel.Show(Global.lobbyPreviewMgr.GetPreviewHeroInfo(), prevData != null ? (int)prevData : -1);
                SetBoxColliderX();
                break;
            case RESULT.GotHero:
                effect.gameObject.SetActive(false);

                preview.PlaySuccAnimation(0);
                // Needs failCare to be set before this call, which is why Show(SceneHeroResultArg)
                // assigns it first.
                gotHeroPanel.heroResultDefaultPanel.FailCare = failCare;
                gotHeroPanel.Show(Global.lobbyPreviewMgr.GetPreviewHeroInfo(), 0);
                SetBoxColliderX(-400);
                break;
            case RESULT.Gacha:
                effect.gameObject.SetActive(false);

                preview.PlaySuccAnimation(0);
                gachaPanel.Show(Global.lobbyPreviewMgr.GetPreviewHeroInfo());
                SetBoxColliderX(-400);
                break;
            case RESULT.TierEvolution:
                effect.gameObject.SetActive(false);
                preview.PlayAnimation(0, "idle");
                tierEvolutionPanel.Show(Global.lobbyPreviewMgr.GetPreviewHeroInfo(), (prevData as MyHeroInfo), desc);
                SetBoxColliderX(-400);
                break;
        }
    }

    public void Show(RESULT resultType)
    {
        ShowWithResultAndPopupType(resultType, HeroResultDefaultPanel.POPUP_TYPE.DEFAULT);
    }

    public void ShowEvolution(int prevHeroId)
    {
        ShowWithResultAndPopupType(RESULT.Evolution, HeroResultDefaultPanel.POPUP_TYPE.DEFAULT, prevHeroId);
    }

    public void ShowAwaken(int prevAwakenGrade)
    {
        ShowWithResultAndPopupType(RESULT.Awaken, HeroResultDefaultPanel.POPUP_TYPE.DEFAULT, prevAwakenGrade);
    }

    public void ShowTierEvolution(MyHeroInfo prevHeroInfo)
    {
        ShowWithResultAndPopupType(RESULT.TierEvolution, HeroResultDefaultPanel.POPUP_TYPE.DEFAULT, prevHeroInfo);
    }

    /// <summary>
    /// failCare and autoClaim are only ever switched on here; a false in arg leaves the current
    /// value alone. mOnCloseDelegate is assigned after ShowWithResultAndPopupType because that call
    /// nulls it.
    /// </summary>
    public void Show(SceneHeroResultArg arg)
    {
        if (arg.failCare)
        {
            failCare = arg.failCare;
        }

        ShowWithResultAndPopupType(arg.resultType, arg.popupType);

        if (arg.resultType == RESULT.Gacha)
        {
            gachaPanel.Set(arg);
        }
        else if (arg.resultType == RESULT.GotHero)
        {
            mMailData = arg.mailData;
        }
        if (arg.autoClaim)
        {
            autoClaim = arg.autoClaim;
        }

        shopItemData = arg.shopItemData;
        mOnCloseDelegate = arg.mCloseDelegate;
    }

    /// <summary>
    /// The show-off button's visibility is fixed once, when the scene awakes.
    /// </summary>
    private void Awake()
    {
        AddScene(SCENE.HeroResult);

        showOffBtn.SetActive(Global.service.IsShowOffEnable());
    }

    #region EscBackKeyAction

    // 씬에 팝업창이 따로 있지 않고 다른 컴포넌트를 껐다 켰다로 처리되는 경우, 안되도록 체크
    private GameObject GetActivePanel()
    {
        if (evolutionPanel != null && evolutionPanel.gameObject.activeSelf)
        {
            return evolutionPanel.gameObject;
        }
        if (gotHeroPanel != null && gotHeroPanel.gameObject.activeSelf)
        {
            return gotHeroPanel.gameObject;
        }
        if (awakenPanel != null && awakenPanel.gameObject.activeSelf)
        {
            return awakenPanel.gameObject;
        }
        if (gachaPanel != null && gachaPanel.gameObject.activeSelf)
        {
            return gachaPanel.gameObject;
        }
        if (tierEvolutionPanel != null && tierEvolutionPanel.gameObject.activeSelf)
        {
            return tierEvolutionPanel.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Back key handling runs only while one of the result panels is active, and then follows the
    /// same path as the close button.
    /// </summary>
    public override void Update()
    {
        GameObject activePanel = GetActivePanel();
        if (activePanel != null)
        {
            if (CommonUtil.IsBackKeyPressed(activePanel, false))
            {
                OnClickClose();
            }
        }
    }

    #endregion
    void OnEnable()
    {
    }

    void OnDisable()
    {
        evolutionPanel.Hide();
    }

    /// <summary>
    /// Buys the rebuy item, but only when it exists and reports that it can be bought.
    /// </summary>
    public void OnClickBuy()
    {
        if (gachaPanel.reBuyShopItemData != null && gachaPanel.reBuyShopItemData.IsEnableBuy(null))
        {
            Global.packetTransfer.BuyGoods(this.gameObject, gachaPanel.reBuyShopItemData.id, false, -1);
        }
    }

    /// <summary>
    /// Closes this screen first, so the "Repurchase" message goes to whatever scene is current
    /// after the switch.
    /// </summary>
    public void OnClickRepurchase()
    {
        if (gachaPanel.oriShopItemData != null && gachaPanel.oriShopItemData.IsEnableBuy(null))
        {
            OnClickClose();
            Global.sceneMgr.SendMessageToCurrentScene("Repurchase", gachaPanel.oriShopItemData);
        }
    }

    /// <summary>
    /// Scans the reply JSON for three property names. newHeroInfo registers a newly owned hero and
    /// yields its id. duplicateHeroGroupID maps the group to a hero id. heroMapCount is read as
    /// given. A parse exception is logged, and any values read before it are still used below.
    /// </summary>
    private void BuyGoodsOk(BuyGoodsResult result)
    {
        int heroId = 0;
        int heroMapCount = 0;

        try
        {
            JsonReader reader = new JsonReader(result.json);
            while (reader.Read())
            {
                if (reader.Token != JsonToken.PropertyName)
                    continue;
                if (JsonUtil.IsPropertyToken(reader))
                {
                    string prop = JsonUtil.GetPropertyName(reader);
                    if (prop.Equals("newHeroInfo"))
                    {
                        heroId = Global.me.AddNewHeroJson(reader);
                    }
                    else if (prop.Equals("duplicateHeroGroupID"))
                    {
                        HeroData heroData = Global.db.GetHeroDataByGroupId(JsonUtil.GetValueInt(reader));
                        if (heroData != null)
                        {
                            heroId = heroData.heroId;
                        }
                    }
                    else if (prop.Equals("heroMapCount"))
                    {
                        heroMapCount = JsonUtil.GetValueInt(reader);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[E] BuyGoodsOk exception:" + e.ToString(), LogFilter.SYSTEM);
        }

        // Zero means no hero was found, and the raw reply is logged instead. Otherwise the preview
        // hero is switched and a Gacha arg is sent as "Show" to the current scene, which re-shows
        // this screen with the new hero.
        if (heroId != 0)
        {
            LobbyPreviewManager.PreviewHeroId = heroId;

            SceneHeroResultArg arg = new SceneHeroResultArg();
            arg.resultType = RESULT.Gacha;
            arg.heroMapCount = heroMapCount;
            arg.shopItemData = gachaPanel.oriShopItemData;
            Global.sceneMgr.GetCurrentScene(scene =>
            {
                scene.SendMessage("Show", arg);
            });

            // 해금시 채팅보내기
            HeroData heroData = Global.db.GetHeroData(heroId);
            // Broadcasts to chat only when the hero's grade reaches the shop broadcast threshold.
            if (heroData != null && heroData.grade >= Global.constant.GetBroadCastHeroGrade(CHAT_TYPE.SHOP))
            {
                ChatSystem.SendHeroLinkChatWithShopData(CHAT_TYPE.SHOP, heroId, arg.shopItemData, CHAT_SERVER_TYPE.LOBBY);
            }
        }
        else
        {
            Debug.LogError(result.json, LogFilter.SYSTEM);
        }
    }

    /// <summary>
    /// The lambda runs as a callback of the error handler. It looks up the original shop item again
    /// by id: if the item is gone the player returns to the previous scene, otherwise the gacha
    /// panel is set again with its current values and the fresh item data.
    /// </summary>
    private void BuyGoodsFail(string text)
    {
        PacketErrorcode.BuyGoodsFail(text, () =>
        {
            ShopItemData data = Global.db.GetShopItemData(gachaPanel.oriShopItemData.id);
            // 해당 샵 아이템을 찾지 못했다면 이전 씬으로.
            if (data == null)
            {
                Global.sceneMgr.SwitchToPrevScene(true);
            }
            else
            {
                gachaPanel.Set(gachaPanel.heroMapCount, data, gachaPanel.heroMapName, gachaPanel.curHeroId);
            }
        }, null, string.Empty);
    }

    public void ShowQRCode(bool on)
    {
        defaultPanel.ShowQRCode(on);
    }

    /// <summary>
    /// Only x comes from the argument; y and z are always reset to 0.
    /// </summary>
    private void SetBoxColliderX(float x = 0)
    {
        heroBoxColTransform.localPosition = new Vector3(x, 0, 0);
    }
}
