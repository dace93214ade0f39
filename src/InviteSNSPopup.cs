/*
 * Offers ways to invite others to a villain siege multiplayer match: messaging apps grouped by
 * service region, and an alliance chat invite. Show_ creates the invite URL request, sets each SNS
 * group from its service check, opens the popup and sets the alliance button. Each app button
 * checks that its app is installed, sends a message built from the player's nickname and the
 * request URL, and logs the invite; otherwise it shows a notice. The alliance invite has a
 * cooldown read from the alliance chat client.
 */
using UnityEngine;
using System;

public class InviteSNSPopup : AbstractPopupUI<InviteSNSPopup>
{
    public GameObject sns_gl;
    public UIButton btnAlliance_gl;

    public GameObject sns_cn_ios;
    public UIButton btnAlliance_cn_ios;

    public GameObject sns_cn_aos;
    public UIButton btnAlliance_cn_aos;

    /// <summary>
    /// Created in Show_, and GetInviteMessage reads its URL, so messages can only be built after
    /// Show_.
    /// </summary>
    private VillainSiegeInviteUrlRequest request;

    public static void Show()
    {
        instance.Show_();
    }

    public void Show_()
    {
        request = VillainSiegeInviteUrlRequest.Create();

        // Each group follows its own service check; the three are set independently.
        sns_gl.SetActive(Global.service.IsGlobal());
        sns_cn_ios.SetActive(Global.service.IsIOSCN());
        sns_cn_aos.SetActive(Global.service.IsAndroidCN());

        this.OnShow();

        UpdateBtnAlliance();
    }

    public void UpdateBtnAlliance()
    { 
        // Without an alliance the button stays disabled. With one, a remaining cooldown of, say,
        // 30 seconds disables it and schedules EnableBtnAliiance by name after 30 seconds.
        if (Global.me.myAlliance.Has)
        {
            var remainTime = Global.chatClientAlliance.GetRemainingTimeToSendInviteVillainMulti();
            if (remainTime > 0)
            {
                DisableBtnAlliance();
                Invoke("EnableBtnAliiance", (float)remainTime);
            }
            else
            {
                EnableBtnAliiance();
            }
        }
        else
        {
            DisableBtnAlliance(); 
        }
    }

    /// <summary>
    /// All three region buttons switch together, whichever group is visible.
    /// </summary>
    private void EnableBtnAliiance()
    {
        btnAlliance_gl.isEnabled = true;
        btnAlliance_cn_ios.isEnabled = true;
        btnAlliance_cn_aos.isEnabled = true;
    }

    private void DisableBtnAlliance()
    {
        btnAlliance_gl.isEnabled = false; 
        btnAlliance_cn_ios.isEnabled = false; 
        btnAlliance_cn_aos.isEnabled = false; 
    }

    public void OnClickInviteWhatsApp()
    {
        if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.WhatsApp))
        {
            Plugins.common.SendTextToWhatsapp(GetInviteMessage(SNS_APP_TYPE.WhatsApp));
            Global.nmlog.GameInvite(SNS_APP_TYPE.WhatsApp, URL_REQUEST_TYPE.VILLAIN_SIEGE_MULTI_INVITE);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
        }
    }

    public void OnClickInviteTwitter()
    {
        if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Twitter))
        {
            Plugins.common.SendTextToTwitter(GetInviteMessage(SNS_APP_TYPE.Twitter));
            Global.nmlog.GameInvite(SNS_APP_TYPE.Twitter, URL_REQUEST_TYPE.VILLAIN_SIEGE_MULTI_INVITE);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
        }
    }

    public void OnClickInviteWechat()
    {
        if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Wechat))
        {
            Plugins.wechat.SendMessage(GetInviteMessage(SNS_APP_TYPE.Wechat));
            Global.nmlog.GameInvite(SNS_APP_TYPE.Wechat, URL_REQUEST_TYPE.VILLAIN_SIEGE_MULTI_INVITE);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
        }
    }

    public void OnClickInviteLine()
    {
        if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Line))
        {
            Plugins.common.SendTextToLine(GetInviteMessage(SNS_APP_TYPE.Line));
            Global.nmlog.GameInvite(SNS_APP_TYPE.Line, URL_REQUEST_TYPE.VILLAIN_SIEGE_MULTI_INVITE);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
        }
    }

    public void OnClickInviteKakao()
    {
        if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.KakaoTalk))
        {
            Plugins.kakao.SendLinkMessage(GetInviteMessage(SNS_APP_TYPE.KakaoTalk));
            Global.nmlog.GameInvite(SNS_APP_TYPE.KakaoTalk, URL_REQUEST_TYPE.VILLAIN_SIEGE_MULTI_INVITE);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
        }
    }

    public void OnClickInviteAlly()
    {
        Global.chatClientAlliance.SendInviteVillainMulti();
        Global.popup.ShowOk(Localization.Get("MULTI_27"));
        // Re-reads the remaining time after sending and sets the button from it.
        UpdateBtnAlliance();
        Global.nmlog.GameInvite(SNS_APP_TYPE.InGameAlly, URL_REQUEST_TYPE.VILLAIN_SIEGE_MULTI_INVITE);
    }

    private string GetInviteMessage(SNS_APP_TYPE appType)
    {
        string inviteMessage = null;

        // WeChat uses its own text key and every other app uses MULTI_18; both take the nickname
        // as the format argument.
        if (appType == SNS_APP_TYPE.Wechat)
            inviteMessage = string.Format(Localization.Get("MULTI_30"), Global.me.nick);
        else
            inviteMessage = string.Format(Localization.Get("MULTI_18"), Global.me.nick);

        // Turns literal backslash-n sequences in the localized text into real line breaks.
        inviteMessage = inviteMessage.Replace("\\n", "\n");

        // A blank line separates the text from the invite URL.
        inviteMessage += "\n\n";
        inviteMessage += request.GetRequestUrl();

        return inviteMessage;
    }
}
