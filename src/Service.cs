/*
 * Base for a per-platform service object. GetType reports the platform, and IsAndroidCN, IsGlobal,
 * IsIOSCN and IsMSDK all go through it, so a subclass that overrides GetType changes every one of
 * these checks. The other virtual members supply the default switches, login hooks and UI tweaks,
 * and subclasses override those where their platform differs.
 */
using UnityEngine;

public class Service
{
    public enum TYPE
    {
        GLOBAL,     //구글플레이
        CN_IOS,     //차이나 애플
        CN_MSDK,    //중국 안드로이드
        CN_COSDK,   //360
        CN_XIAOMI,  //샤오미
        /// <summary>
        /// Has the same value as GLOBAL, so no switch or comparison can tell the two apart.
        /// </summary>
        KR_GLOBAL = GLOBAL,
    }

    /// <summary>
    /// The production build's service: the global store release uses the crash reporter's
    /// production key.
    /// </summary>
    public static class Type
    {
        public const TYPE PROD = TYPE.GLOBAL;
    }

    /// <summary>
    /// For callers holding a Service, this hides object.GetType and returns the platform enum
    /// instead of a System.Type.
    /// </summary>
    public virtual TYPE GetType()
    {
        return TYPE.GLOBAL;
    }

    /// <summary>
    /// 중국 안드로이드인지
    /// </summary>
    public bool IsAndroidCN()
    {
        // Only the three Android types return true; GLOBAL and CN_IOS take the default branch.
        switch (GetType())
        {
            case TYPE.CN_MSDK:
            case TYPE.CN_COSDK:
            case TYPE.CN_XIAOMI:
                return true;
            default:
                return false;
        }
    }

    #region TYPE

    /// <summary>
    /// 글로벌서비스인지
    /// </summary>
    public bool IsGlobal()
    {
        return GetType() == TYPE.GLOBAL;
    }

    /// <summary>
    /// 차이나 애플 서비스인지
    /// </summary>
    //	IOS=차이나 애플
    public  bool IsIOSCN()
    {
        return GetType() == TYPE.CN_IOS;
    }


    /// <summary>
    /// 텐센트 Msdk인지
    /// </summary>
    public bool IsMSDK()
    {
        return GetType() == TYPE.CN_MSDK;
    }

    #endregion
    #region DELEGATE
    /// <summary>
    /// These hooks do nothing here; subclasses can change the login form or text through the ref
    /// parameters.
    /// </summary>
    public virtual void PreLogin(ref WWWForm form) { }
    public virtual void Login(ref System.Text.StringBuilder sb) { }

    #endregion
    #region SNS

    // SNS 연동
    public virtual void SNSFlow(SNS_FLOW flow) { }

    #endregion

    public virtual void AddDefaultPacketParameter(ref string param)
    {

    }

    public virtual void ShowLobbyButton(SceneLobby lobby)
    {
        // Unity's null check skips a lobby that lacks either button.
        if (lobby.btnGachaShop) lobby.btnGachaShop.SetActive(false);
        if (lobby.btnUniform) lobby.btnUniform.SetActive(true);
    }

    public virtual void ShowLobbyBaseMenu(LobbyBaseMenu menu, bool bShow)
    {
        if (menu.btnRefreshPackage) menu.btnRefreshPackage.SetActive(false);
        if (menu.btnVIP) menu.btnVIP.SetActive(false);
    }

    public virtual bool IsShowVipGradeGoods()
    {
        return false;
    }

    public virtual bool IsShopBonusString()
    {
        return false;
    }
    #region Define
    public virtual bool IsMultiLanguageEnable()
    {
        return true;
    }
    public virtual bool IsTermsOfKRServiceApplied()
    {
        return false;
    }
    public virtual bool IsSubscriptionWithdrawalEnable()
    {
        return false;
    }
    public virtual bool IsSkuListEnable()
    {
        return false;
    }
    public virtual bool IsShowOffEnable()
    {
        return true;
    }
    public virtual bool IsCrittercismEnable()
    {
        return true;
    }
    public virtual bool IsGrowReportEnable()
    {
        return true;
    }

    public virtual bool IsChannelChangeEnable()
    {
        return true;
    }

    #endregion


    public virtual bool IsQQConnected()
    {
        return false;
    }

    public virtual bool IsWechatConnected()
    {
        return false;
    }

    public virtual bool IsCosdkConnected()
    {
        return false;
    }

    public virtual bool IsXiaomiConnected()
    {
        return false;
    }


    public virtual bool IsFacebookUsable()
    {
        return true;
    }

    public virtual bool IsGameCenterConnected()
    {
        return false;
    }

    public virtual bool IsGooglePlusConnected()
    {
        // True only when the plugin returns a non-empty GooglePlus channel id; null and empty both
        // count as not connected.
        return !string.IsNullOrEmpty(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.GooglePlus));
    }

    public virtual bool IsPushAllowed()
    {
        return Plugins.FenretoS.allowGamePush;
    }

    public virtual bool IsFenretoPushUsed()
    {
        return true;
    }

    public virtual string GetGameCode()
    {
        return "mherosgb";
    }

    public virtual bool IsGameResourceBundleUsed()
    {
        return false;
    }

    public virtual void ConfigUIGameInfoPanel(ConfigUIGameInfoPanel panel)
    { 
        // Hides every platform section and refreshes the version. Subclasses call this first and
        // then turn on their own parts.
        panel.gl.SetActive(false);
        panel.tencent.SetActive(false);
        panel.etc.SetActive(false);
        panel.UpdateVersion();
        panel.xiaomiUidLabel.gameObject.SetActive(false);
    }
}
