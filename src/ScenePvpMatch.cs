/*
 * Runs the arena matchmaking screen. A forward Show hides the start panel and requests a match,
 * and RenewalMatchingArenaOk stores the returned info and shows it. Rematch requires the next
 * rematch cost. The first rematch click after that cost turns to cash only shows a warning. A
 * start failure caused by an expired opponent shows a popup whose OK requests a new match. The
 * background fades in on Show and out on Hide.
 */
using UnityEngine;

public class ScenePvpMatch : SceneBase<ScenePvpMatch>
 {
    public PanelPVPStart panelStart;
    public UIButton startButton;
    public UILabel startButtonLabel;
    public UIButton rematchButton;

    PVPUserInfo info;
    bool showCashWarningPopup;

    void Awake()
    {
        AddScene(SCENE.PvpMatch);
    }

    /// <summary>
    /// Builds local sample heroes and PvP info and feeds them straight into RenewalMatchingArenaOk,
    /// without a server reply.
    /// </summary>
    void Test()
    {
        Show(false, null);
        Global.db.LoadDB();
        PVPUserInfo info = new PVPUserInfo();
        info.allianceName = "ALLIANCE";
        info.win = 3;
        info.winPoint = 1000;
        info.totalWin = 20;
        info.totalLose = 2;
        info.rank1Count = 1;

        Global.me.AddTestHero(0, 1, 6, 60, 0, TIER.ONE, 0, false);
        Global.me.AddTestHero(0, 8, 6, 60, 0, TIER.ONE, 0, false);
        Global.me.AddTestHero(0, 7, 6, 60, 0, TIER.ONE, 0, false);

        Global.userMgr.AddHeroAt(true, 29, 6, 60, TIER.ONE);
        Global.userMgr.AddHeroAt(true, 19, 6, 60, TIER.ONE);
        Global.userMgr.AddHeroAt(true, 34, 6, 60, TIER.ONE);

        RenewalMatchingArenaOk(info);
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);
        if (!isBack)
        {
            panelStart.Hide();
        
            rematchButton.gameObject.SetActive(true);

            startButtonLabel.text = Localization.Get("LB_PVP_REMATCH_BUTT_2");

            Global.packetTransfer.RenewalMatchingArena(gameObject);
        }
        Global.sceneMgr.PlayBackground_BlackFadeIn();
    }
    public override void Hide(bool isBack)
    {
        base.Hide(isBack);
        // The start panel is hidden on Hide only when leaving backward. A forward Show hides it
        // anyway.
        if (isBack) panelStart.Hide();
        Global.sceneMgr.PlayBackground_BlackFadeOut();
    }

    public void OnClickStart()
    {
        LevelPlayData.SetPVPStageIndex();
        Global.packetTransfer.RenewalStartArena(gameObject);
    }

    public void OnClickRematch()
    {
        // Rematch does nothing until match info with a rematch cost has arrived, or when the
        // player cannot pay that cost.
        if (null == info || null == info.nextRematchCost) return;
        if (!Global.me.Has(info.nextRematchCost, true, "POPUP_PVP")) return;
        // The first click after the cost turns to cash only shows the warning; its OK clears the
        // flag, so the next click sends the rematch request.
        if (showCashWarningPopup)
        {
            Global.popup.ShowOk(Localization.Get("PVP_POPUP_REMATCH_TEXT_5"), () => { showCashWarningPopup = false; });
        }
        else
        {
            Global.packetTransfer.RenewalMatchingArena(gameObject, info.nextRematchCost);
        }      
    }

    void RenewalMatchingArenaOk(PVPUserInfo info)
    {
        // The previous info is kept so the cost type can be compared. The warning is armed only
        // when the old cost was not cash and the new cost is cash.
        PVPUserInfo prevInfo = this.info;
        this.info = info;
        showCashWarningPopup = false;

        if (null != prevInfo && null != prevInfo.nextRematchCost && null != info && null != info.nextRematchCost)
        {
            if (prevInfo.nextRematchCost.type != REWARD_TYPE.CASH && info.nextRematchCost.type == REWARD_TYPE.CASH)
            {
                showCashWarningPopup = true;
            }
        }

        panelStart.Show(info);
    }

    void RenewalStartArenaOk(PVPUserInfo info)
    {
    }

    void RenewalStartArenaFail(string text)
    {
        PErrorCode errorcode = PacketErrorcode.Parse(text);

        switch (errorcode)
        {
            case PErrorCode.PVP_OPPONENT_EXPIRED:
                // The popup's OK calls OnClickExpiredOk by name, which requests a fresh match.
                // Other errors show the generic error popup.
                Global.popup.ShowOk(Localization.Get("LB_PVP_PAST_BATTLE"), gameObject, "OnClickExpiredOk");
                break;
            default:
                Global.popup.ShowError4(text);
                break;
        }
    }

    public void OnClickExpiredOk()
    {
        Global.packetTransfer.RenewalMatchingArena(gameObject);
    }
}
