using System;
using System.Text;

using UnityEngine;
using LitJson;

public abstract class PluginsFenretoS
{
    public enum Channel
    {
        None,
        Facebook,
        GooglePlus,
        GameCenter,
        QQ,
        WeChat,
        CO,
        XIAOMI
    }

    public static readonly int CONNECT_CHANNEL_OPTION_CHANNEL_CONNECTION_MODIFIED = 327681;
    public static readonly int CONNECT_CHANNEL_OPTION_USED_CHANNELID = 327682;
    public static readonly int CONNECT_CHANNEL_OPTION_NEW_CHANNELID = 327683;

    public Channel channelCode;

    public enum ChannelConnectOption
    {
        CANCEL, UPDATE_CHANNEL_CONNECTION, LOAD_CHANNEL_CONNECTION, CREATE_CHANNEL_CONNECTION
    }
    public ChannelConnectOption channelConnectOption;

    /// <summary>
    /// 채널 로그인 시도 중 결과가 여기에 저장된다.
    /// </summary>
    public enum ChannelSignInResult
    {
        OK, FAIL, WAIT
    }
    /// <summary>
    /// This stays WAIT until a sign-in attempt stores OK or FAIL.
    /// </summary>
    public ChannelSignInResult channelSignedInResult = ChannelSignInResult.WAIT;

    protected string playerId = string.Empty;

    public bool allowNoticePush;
    public bool allowGamePush;
    public bool allowNightNoticePush;
    
    public PluginsCallback callback { get { return PluginsCallback.instance; } }

    public virtual string gameToken { get { return "1";  } }

    /// <summary>
    /// A channel counts as connected when its channel ID is non-empty.
    /// </summary>
    public bool isFacebookConnected { get { return (!string.IsNullOrEmpty(GetChannelId(PluginsFenretoS.Channel.Facebook))); } }
    public bool isGooglePlusConnected { get { return (!string.IsNullOrEmpty(GetChannelId(PluginsFenretoS.Channel.GooglePlus))); } }
    public bool isGameCenterConnected { get { return (!string.IsNullOrEmpty(GetChannelId(PluginsFenretoS.Channel.GameCenter))); } }

    public bool isChannelConnected
    {
        get
        {
            // Only these three channels are considered. QQ, WeChat and the others never make this
            // true.
            return (isFacebookConnected || isGooglePlusConnected || isGameCenterConnected);
        }
    }

    public Channel tryConnectChannelCode;
    bool isSessionExpired_;

    public bool hasPlayerId { get { return (!string.IsNullOrEmpty(playerId)); } }
    /// <summary>
    /// The getter never returns null, but the setter stores whatever it is given, null included.
    /// </summary>
    public string PlayerId 
    { 
        get 
        {
            if (hasPlayerId) return playerId;
            return string.Empty;
        }
        set { playerId = value; }
    }

    /// <summary>
    /// 넷마블 SDK 언어 변경.
    /// </summary>
    public abstract void SetLanguage(string language);

    /// <summary>
    /// 넷마블 SDK 타블로이드 서비스의 서버 정보 변경.
    /// </summary>
    public abstract void SetZone(string zone);

    /// <summary>
    /// 넷마블 SDK 로그인 수행.<p/>
    /// 실패 시 callback으로 예외 통지.
    /// </summary>
    public abstract void SignIn(GameObject listener);

    /// <summary>
    /// 채널 ID매핑 시작.
    /// </summary>
    public void ConnectToChannel(Channel channelCode, GameObject listener)
    {
        // The channel is recorded before dispatch, so code that reads tryConnectChannelCode while
        // the request runs sees the requested channel.
        tryConnectChannelCode = channelCode;
        ConnectToChannel_Internal(channelCode, listener);
    }

    protected abstract void ConnectToChannel_Internal(Channel channelCode, GameObject listener);

    /// <summary>
    /// 채널 ID언매핑 시작.
    /// </summary>
    public abstract void DisconnectFromChannel(Channel channelCode, GameObject listener);

    /// <summary>
    /// 플레이어 ID에 매핑된 채널 정보를 ID로 반환.
    /// </summary>
    public abstract string GetChannelId(Channel channelCode);

    /// <summary>
    /// 페이스북 친구 초대.
    /// </summary>
    public abstract void InviteFacebookFriends(string title, string message, GameObject listener);

    /// <summary>
    /// 푸시 알림 사용 여부 조회.
    /// </summary>
    public abstract void GetUsePushNotification(GameObject listener);

    /// <summary>
    /// 푸시 알림 사용 여부 설정.
    /// </summary>
    public abstract void SetUsePushNotification(bool use, GameObject listener);

    public virtual string GetGameCenterId()
    {
        return string.Empty;
    }

    public virtual void ResetSession()
    {

    }

    /// <summary>
    /// 채널 ID 매핑 수행.
    /// </summary>
    public void SelectChannelConnectOption(ChannelConnectOption option, GameObject listener)
    {
        this.channelConnectOption = option;
        this.callback.eventReceiver = listener;
        // The internal step takes no arguments, so the option and listener must be stored in the
        // fields above before it runs.
        selectChannelConnectOption_Internal();
    }

    /// <summary>
    /// 채널 프로필 정보를 요청.
    /// </summary>
    public virtual void RequestChannelProfile(Channel channelCode)
    { }

    /// <summary>
    /// 페이스북에 이미지 포스팅 요청.
    /// </summary>
    public virtual void PostFacebookPhoto(GameObject listener, string message, byte[] imageData)
    { }

    /// <summary>
    /// 페이스북에 이미지 포스팅 테스트.
    /// </summary>
    public virtual void PostFacebookPhotoTest(GameObject listener)
    { }

    /// <summary>
    /// 페이스북에 링크 포스팅 요청.
    /// </summary>
    public virtual void PostFacebookFeed(GameObject listener, string message, string name, string picture, string link, string caption, string description)
    { }

    /// <summary>
    /// player id 검색.
    /// </summary>
    public virtual string CheckPlayerId(string playerId)
    {
        // By default the ID is returned unchanged.
        return playerId;
    }

    /// <summary>
    /// 쿠폰 입력 화면 표시.
    /// </summary>
    public virtual void ShowCouponView()
    {
    }

    // 배너 화면 표시.
    public virtual void ShowPromotionView(GameObject listener, int location)
    {
    }

    // 공지 화면 표시.
    public virtual void ShowNoticeView(int location)
    {
    }

    // 리뷰 화면 표시.
    public virtual void ShowReviewView()
    {
    }

    // CS 화면 표시.
    public virtual void ShowCSView()
    {
    }

    // 가이드 화면 표시.
    public virtual void ShowGuideView()
    {
    }

    // NG 플랫폼을 통한 NG SSO 화면 표시.
    public virtual void ShowCafe(string url, string param, string titlename)
    {
    }

    // 로컬 푸시 이벤트를 등록. 등록 성공시 이벤트 고유의 아이디를 반환한다.
    public virtual int SetLocalNotification(int sec, string message, int notificationID)
    {
        // -1 means nothing was registered.
        return -1;
    }

    // 고유 아이디를 통해 해당 로컬 푸시 이벤트를 제거한다.
    public virtual void CancelLocalNotification(int pushID)
    {
    }

    // 등록된 모든 로컬 푸시 이벤트를 제거한다.
    public virtual void CancelAllLocalNotifications()
    {
    }

    // 게임루프 국가코드
    public virtual string GetCountryCode()
    {
        // With this default, IsCountryKR is always true, and IsUsableTermsOfUse_Kr is true on the
        // global service.
        return "kr";
    }

    // 게임루프 플레이어 ID
    public virtual string GetPlayerId()
    {
        return Plugins.FenretoS.PlayerId;
    }

    // 게임루프 이전 로그인 정보가 있는지 확인
    public virtual void LoginWithLocalInfo()
    {
    }

    // 게임루프 결제에 필요한 payToken
    public virtual string GetPayToken()
    {
        return string.Empty;
    }

    // 게임루프 결제에 필요한 pf
    public virtual string GetPf()
    {
        return string.Empty;
    }

    public virtual string GetPfKey()
    {
        return string.Empty;
    }

    public virtual string GetRegisterChannelId()
    {
        return string.Empty;
    }

    public virtual string GetAppId()
    {
        return string.Empty;
    }

    public virtual string GetCOSDKChannelId()
    {
        return string.Empty;
    }

    // QQ 전체 일반 친구 초대
    public virtual void InviteQQFriends(string title, string message, string url, string imgUrl, GameObject listener)
    {
    }

    // WeChat 전체 일반 친구 초대
    public virtual void InviteWeChatFriends(string title, string message, byte[] imgData, int dataLen, GameObject listener)
    {
    }

    // 선택적 QQ 메세지 보내기
    public virtual void SendMessageToQQ(string fopenid, string title, string summary, string targetUrl, string imageUrl)
    {
    }

    // 선택적 WeChat 메세지 보내기
    public virtual void SendMessageToWeChat(string fopenid, string title, string summary)
    {
    }

    // QQ에 단순 이미지 메세지 전송
    public virtual void SendToQQWithPhoto(MSDK_SHARE_TYPE zone, string path, GameObject listener)
    {
        // By default the listener is notified at once, so callers waiting for OnShareNotify are
        // not left waiting. A missing handler is not an error, but a null listener throws.
        listener.SendMessage("OnShareNotify", SendMessageOptions.DontRequireReceiver);
    }

    // WeChat에 단순 이미지 메세지 전송
    public virtual void SendToWeChatWithPhoto(MSDK_SHARE_TYPE zone, byte[] imgData, int imgDataLen, GameObject listener)
    {
        listener.SendMessage("OnShareNotify", SendMessageOptions.DontRequireReceiver);
    }

    // WeChat에 단순 텍스트 메세지 전송
    public virtual void SendToWeChatWithUrl(MSDK_SHARE_TYPE zone, string title, string msg, string url, byte[] imgData, int dataLen, GameObject listener)
    {
    }

    // 게임루프 게임 데이터
    public virtual void SetRoleInfo(string roleid, string rolename, string lv, string vip, string balance)
    {
    }

    /// <summary>
    /// 비인증으로 전달되는 세션ID.
    /// </summary>
    public virtual string GetXiaomiSessionId() { return string.Empty; }

    protected abstract void selectChannelConnectOption_Internal();

    /// <summary>
    /// 세션 만료 처리.
    /// </summary>
    public void ExpireSession(bool resetSession, string methodName)
    {
        // One-shot guard. This flag is only ever set to true in this class, so after the first
        // call every later ExpireSession returns here without resetting or showing the popup
        // again.
        if (isSessionExpired_) return;
        isSessionExpired_ = true;

        // The session is reset before the popup is shown, so it is already cleared when the popup
        // appears.
        if (resetSession) Plugins.FenretoS.ResetSession();

        Global.popup.ShowOk(Localization.Get("ERROR2"), null, methodName, NGUIText.Alignment.Automatic);
    }

    /// <summary>
    /// 푸시 앱 등록 ID 획득.
    /// </summary>
    public virtual string GetPushRegistrationId()
    {
        // Xiaomi service gets an empty ID, so both push-setting builders below return false and
        // build no request.
        if (Service.TYPE.CN_XIAOMI == Global.service.GetType()) return string.Empty;
        return "PUSH_REGISTRATION_ID_PLACEHOLDER";
    }

    /// <summary>
    /// 게임에서 푸시 허용 상태를 조회하는 URL 획득.
    /// </summary>
    public virtual bool GetUrlForGetPushAllow(ref string url)
    {
        // Both checks must pass. On false, the ref argument is left as the caller passed it.
        if (string.IsNullOrEmpty(ServerInfo.pushAllowUrl)) return false;
        string registrationId = Plugins.FenretoS.GetPushRegistrationId();
        if (string.IsNullOrEmpty(registrationId)) return false;

        string uri = ServerInfo.pushAllowUrl;
        // Example: base U, game code G, registration R, player P gives
        // "U?serviceCode=G&registrationId=R&userKey=P". The values are appended exactly as they
        // are.
        StringBuilder buf = new StringBuilder();
        buf.Append(uri);
        buf.Append("?serviceCode=").Append(Global.service.GetGameCode());
        buf.Append("&registrationId=").Append(registrationId);
        buf.Append("&userKey=").Append(Plugins.FenretoS.PlayerId);
        url = buf.ToString();
        return true;
    }

    /// <summary>
    /// post로 푸시 허용 설정을 전달하는 서버의 URL과 전송할 데이터 획득.
    /// </summary>
    public bool GetPushSettingUrlForSet( ref string url, ref string postData
        , bool allowNotice, bool allowGame, bool allowNightNotice )
    {
        if (string.IsNullOrEmpty(ServerInfo.pushAllowUrl)) return false;
        string registrationId = Plugins.FenretoS.GetPushRegistrationId();
        if (string.IsNullOrEmpty(registrationId)) return false;
        
        // Example body:
        // {"serviceCode":"G","registrationId":"R","userKey":"P","allowNoticePush":true,"allowGamePush":true,"allowNightNoticePush":false}.
        // The strings are quoted and the booleans are bare lowercase.
        StringBuilder buf = new StringBuilder();
        buf.Append("{");

        buf.Append("\"serviceCode\":").Append("\"").Append(Global.service.GetGameCode()).Append("\"");
        buf.Append(",\"registrationId\":").Append("\"").Append(registrationId).Append("\"");
        buf.Append(",\"userKey\":").Append("\"").Append(Plugins.FenretoS.PlayerId).Append("\"");
        buf.Append(",\"allowNoticePush\":").Append(allowNotice == true ? "true" : "false");
        buf.Append(",\"allowGamePush\":").Append(allowGame == true ? "true" : "false");
        buf.Append(",\"allowNightNoticePush\":").Append(allowNightNotice == true ? "true" : "false");

        buf.Append("}");
        postData = buf.ToString();
        // The post uses the same base URL as the query, with no parameters.
        url = ServerInfo.pushAllowUrl;
        return true;
    }

    /// <summary>
    /// 푸시 허용 여부에 대한 default 설정 처리.
    /// </summary>
    public void SetDefaultPushAllowState()
    {
        // Under the KR terms, night notices start off. Everywhere else, all three start on.
        if ( Global.service.IsTermsOfKRServiceApplied() )
        {
            allowGamePush = true;
            allowNoticePush = true;
            allowNightNoticePush = false;
        }
        else
        {
            allowGamePush = true;
            allowNoticePush = true;
            allowNightNoticePush = true;
        }
    }

    public void SetAllPushState(bool on)
    {
        allowGamePush = on;
        allowNoticePush = on;
        allowNightNoticePush = on;
    }

    public bool ParseResultPushAllowState(string json)
    {
        try
        {
            if (string.IsNullOrEmpty(json)) return false;

            int errorCode = 0;
            string errorMessage = string.Empty;
            string errorCause = string.Empty;
            bool success = false;
            JsonReader reader = new JsonReader(json);
            // Top-level scan. Only property tokens are handled; the extra Read moves onto the
            // value, and properties whose value is null are skipped.
            while (reader.Read())
            {
                if (JsonUtil.IsPropertyToken(reader) == false) continue;

                // property name
                string property = JsonUtil.GetPropertyName(reader);

                // property value
                reader.Read();
                if (JsonUtil.IsValueNull(reader) == true) continue;

                if (property.Equals("success"))
                {
                    success = JsonUtil.GetValueBoolean(reader);
                }
                else if (property.Equals("resultData"))
                {
                    // Reads resultData's fields until its closing brace. A null resultData ends
                    // this at once, and any allow field that is absent keeps its previous value.
                    while (reader.Read())
                    {
                        if (JsonUtil.IsValueNull(reader) == true) break;
                        if (reader.Token == JsonToken.ObjectEnd) break;
                        if (reader.Token != JsonToken.PropertyName) continue;

                        string subProperty = JsonUtil.GetPropertyName(reader);
                        if (subProperty.Equals("allowNoticePush"))
                        {
                            allowNoticePush = JsonUtil.GetValueBoolean(reader);
                        }
                        else if (subProperty.Equals("allowGamePush"))
                        {
                            allowGamePush = JsonUtil.GetValueBoolean(reader);
                        }
                        else if (subProperty.Equals("allowNightNoticePush"))
                        {
                            allowNightNoticePush = JsonUtil.GetValueBoolean(reader);
                        }
                    }
                }
                else if (property.Equals("errorCode"))
                {
                    errorCode = JsonUtil.GetValueInt(reader);
                }
                else if (property.Equals("errorMessage"))
                {
                    errorMessage = JsonUtil.GetValue(reader, false);
                }
                else if (property.Equals("errorCause"))
                {
                    errorCause = JsonUtil.GetValue(reader, false);
                }
            }

            if (success == false)
            {
                Debug.LogError("errorCode=" + errorCode + "(" + errorMessage + "), cause=" + errorCause, LogFilter.SYSTEM);
            }
            // Only "success" decides the result. The allow fields may already have been updated
            // from resultData even when this returns false, and a missing "success" counts as
            // false.
            return success;
        }
        catch (System.Exception e)
        {
            // Any parser exception is logged and reported as false rather than rethrown.
            Debug.LogException(e);
        }
        return false;
    }

    /// <summary>
    /// 서비스 국가 약관 사용 가능 여부.
    /// </summary>
    public bool IsUsableTermsOfUse_Kr()
    {
        // Only the global service can use the KR terms; any other service always gets false. A
        // non-empty country code decides, compared case-insensitively. The "ko" language check is
        // used only when the country code is empty.
        if (Global.service.IsGlobal() == true)
        {
            string countryCode = Plugins.FenretoS.GetCountryCode();
            if(string.IsNullOrEmpty(countryCode) == false) return countryCode.ToLower().Equals("kr");
            return LocalizationModule.GetLanguageCode().Equals("ko");    
        }
        return false;
    }

    /// <summary>
    /// 단말 기반 넷마블SDK 국가 KR로 설정되있나?
    /// </summary>
    public bool IsCountryKR()
    {
        // Unlike the terms check, there is no language fallback here, so an empty country code
        // gives false.
        string countryCode = Plugins.FenretoS.GetCountryCode();
        if (string.IsNullOrEmpty(countryCode) == false) return countryCode.ToLower().Equals("kr");
        return false; 
    }

    public void RefreshPlayerId()
    {
        // With the base GetPlayerId, this copies Plugins.FenretoS.PlayerId into this instance.
        this.PlayerId = GetPlayerId();
    }

    /// <summary>
    /// 로그 전송
    /// </summary>
    public abstract void SendLog(int logId, int detailId, string pcSeq, string logJson);

    public int pushStateGetMaxPCount = 3;
}
