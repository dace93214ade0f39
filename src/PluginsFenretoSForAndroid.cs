/*
 * Forwards the game's platform-service requests to static methods of one Android Java class,
 * through the AndroidJavaClass handle made in the constructor. Many methods first store the
 * listener in the inherited callback.eventReceiver, so that results routed through callback go to
 * that GameObject. Several view-opening calls show the global progress indicator before the Java
 * call and do not hide it here. Most bridge calls catch and log Java exceptions, with getters
 * falling back to an empty string or 0, but several methods in the later regions let exceptions
 * reach the caller.
 */
using System;
using UnityEngine;

public class PluginsFenretoSForAndroid : PluginsFenretoS
{
    /// <summary>
    /// Every method below calls static methods through this handle. It stays null when the
    /// constructor gets false, so calls on such an instance cannot reach Java.
    /// </summary>
    protected AndroidJavaClass android_jo;

    /// <summary>
    /// Passing false skips loading the Java class; by default it is loaded here.
    /// </summary>
    public PluginsFenretoSForAndroid(bool init = true)
    {
        if (init)
            android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginFenretoS");
    }

    public override void SetLanguage(string language)
    {
        try
        {
            // A Java-side exception is logged and swallowed, so the caller gets no sign that the
            // setting failed.
            android_jo.CallStatic("setLanguage", language);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void SetZone(string zone)
    {
        try
        {
            android_jo.CallStatic("setZone", zone);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void SignIn(GameObject listener)
    {
        // Set before the Java call so the sign-in result routed through callback reaches this
        // listener.
        callback.eventReceiver = listener;

        try
        {
            android_jo.CallStatic("signIn");
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    protected override void ConnectToChannel_Internal(Channel channelCode, GameObject listener)
    {
        // Recorded in the inherited channelCode field; DisconnectFromChannel does not update it.
        this.channelCode = channelCode;
        callback.eventReceiver = listener;

        try
        {
            // The Channel enum goes over as its integer value, so the Java side must number
            // channels the same way.
            android_jo.CallStatic("connectToChannel", (int)channelCode);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void DisconnectFromChannel(Channel channelCode, GameObject listener)
    {
        callback.eventReceiver = listener;

        try
        {
            android_jo.CallStatic("disconnectFromChannel", (int)channelCode);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void ResetSession()
    {
		// Does nothing unless IsAndroidCN is true. This call has no try/catch, so a Java exception
		// reaches the caller.
		if(Global.service.IsAndroidCN())
		{
			android_jo.CallStatic("resetSession");
		}
    }

	protected override void selectChannelConnectOption_Internal()
	{
		try
		{
			// Sends the inherited channelConnectOption field as an int, so that field must already
			// hold the wanted option when this hook runs.
			android_jo.CallStatic("selectChannelConnectOption", (int)channelConnectOption);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

    public override string GetChannelId(Channel channelCode)
    {
        try
        {
            // Whatever Java returns is passed back, null included; only an exception leads to the
            // empty string below.
            string channelId = android_jo.CallStatic<string>("getChannelId", (int)channelCode);

            return channelId;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
        return String.Empty;
    }

    public override void RequestChannelProfile(Channel channelCode)
    {
        try
        {
            android_jo.CallStatic("requestChannelProfile", (int)channelCode);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void InviteFacebookFriends(String title, String message, GameObject listener)
    {
        callback.eventReceiver = listener;

        try
        {
            android_jo.CallStatic("inviteFacebookFriends", title, message);
            return;
        }
        catch (Exception ex)
        {
		    Debug.LogException(ex);
		}
    }
    #region Push Notification

    public override void GetUsePushNotification(GameObject listener)
    {
        // With the SDK push service, the answer comes back through callback after the Java call.
        // Otherwise the listener is answered at once from PlayerPrefs.
        if (Global.service.IsFenretoPushUsed())
        {
            // Progress is shown only on the Java path, where a reply through callback is awaited.
            Global.progress.Show();
            callback.eventReceiver = listener;

            try
            {
                android_jo.CallStatic("getUsePushNotification");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }

        }
        else
        {
            // A missing USE_PUSH key defaults to ENABLE, and any stored value other than DISABLE
            // counts as on. For example, no key or ENABLE sends true, and only DISABLE sends
            // false.
            listener.SendMessage("OnGetUsePushNotification", PlayerPrefs.GetInt("USE_PUSH", (int)EnumUsePush.ENABLE) != (int)EnumUsePush.DISABLE ? true : false);
            return;
        }

    }
    public override void SetUsePushNotification(bool use, GameObject listener)
    {
        if (Global.service.IsFenretoPushUsed())
        {
            Global.progress.Show();
            callback.eventReceiver = listener;

            try
            {
                android_jo.CallStatic("setUsePushNotification", use);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        else
        {
            // The local path only stores the choice. Unlike the Java path, it sends no message to
            // listener.
            PlayerPrefs.SetInt("USE_PUSH", use ? (int)EnumUsePush.ENABLE : (int)EnumUsePush.DISABLE);
            return;
        }
    }

    #endregion

    public override string gameToken
    {
        get
        {
            try
            {
                // Fetched from Java on every read; nothing is cached.
                return android_jo.CallStatic<string>("getGameToken");
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            return String.Empty;
        }
    }

    public override void SendLog(int logId, int detailId, string pcSeq, string logJson)
    {
        try
        {
            // All four arguments are forwarded unchanged; logJson is not parsed on this side.
            android_jo.CallStatic("sendLog", logId, detailId, pcSeq, logJson);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void ShowReviewView()
    {
        // Shown before the try, so the indicator stays up even if the Java call throws.
        Global.progress.Show();
		try
		{
			android_jo.CallStatic("showReviewView");
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}
	
	public override void ShowCSView()
	{
		Global.progress.Show();
		try
		{
			android_jo.CallStatic("showCSView");
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	public override void ShowCouponView()
	{
		Global.progress.Show();
		try
		{
			android_jo.CallStatic("showCouponView");
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

    public override void ShowNoticeView(int location)
    {
        Global.progress.Show();
		try
		{
			// Outside the CN region a device cookie is registered first. Both calls share one try,
			// so if registering throws, the notice view is not opened.
			if (!Global.service.IsAndroidCN())
			{
				android_jo.CallStatic("registerDeviceCookie");
			}

			android_jo.CallStatic("showNoticeView", location);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
    }

    public override void ShowPromotionView(GameObject listener, int location)
    {
        // The listener is stored and progress shown before any Java call; the cookie step follows
        // the same CN rule as ShowNoticeView.
        callback.eventReceiver = listener;
        Global.progress.Show();
		try
		{
			if (!Global.service.IsAndroidCN())
			{
				android_jo.CallStatic("registerDeviceCookie");
			}

			android_jo.CallStatic("showPromotionView", location);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
    }

    public override void ShowGuideView()
    {
        Global.progress.Show();
		try
		{
			android_jo.CallStatic("showGuideView");
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
    }

	// CAFE
	public override void ShowCafe(string url, string param, string titlename)
	{
		try
		{
			// All three strings are passed through unchanged, and no progress indicator is shown
			// for this view.
			android_jo.CallStatic("showCafe", url, param, titlename);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

    public override int SetLocalNotification(int sec, string message, int notificationID)
    {
        try
        {
            // Returns Java's int result. The 0 below is returned only when the call throws, so a 0
            // result may also mean failure.
            return android_jo.CallStatic<int>("setLocalNotification", sec, message, notificationID);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        return 0;
    }

    public override void CancelLocalNotification(int pushID)
    {
        try
        {
            android_jo.CallStatic("cancelLocalNotification", pushID);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void CancelAllLocalNotifications()
    {
        try
        {
            android_jo.CallStatic("cancelAllLocalNotifications");
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    #region FacebookSDK
    public override void PostFacebookPhoto(GameObject listener, string message, byte[] imageData)
    {
        callback.eventReceiver = listener;

        try
        {
            // Null imageData is sent as an empty string rather than throwing.
            string base64ImageData = string.Empty;
            if (imageData != null)
            {
                // Bytes travel to Java as Base64 text; for example three bytes become four
                // characters.
                base64ImageData = Convert.ToBase64String(imageData); // Encode
            }

            android_jo.CallStatic("postFacebookPhoto", message, base64ImageData);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    public override void PostFacebookPhotoTest(GameObject listener)
    {
		callback.eventReceiver = listener;

		try
		{
			android_jo.CallStatic("postFacebookPhotoTest");
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}
	
	public override void PostFacebookFeed(GameObject listener, string message, string name, string picture, string link, string caption, string description)
	{
		callback.eventReceiver = listener;
		
		try
		{
			// The six strings go to Java in this exact order, which the Java method's parameters
			// must match.
			android_jo.CallStatic("postFacebookFeed", message, name, picture, link, caption, description);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}
	#endregion

    public override string GetCountryCode()
    {
        try
        {
            string result = android_jo.CallStatic<string>("getCountryCode");
            // A null from Java becomes an empty string here, unlike GetChannelId, which passes
            // null through.
            if (result == null)
                return String.Empty;
            return result;
        }
        catch (Exception ex)
        {
			// Logs the exception text with the SYSTEM filter and then falls through to the
			// empty-string fallback.
			Debug.LogError(ex.ToString(), LogFilter.SYSTEM);
        }
        return String.Empty;
    }

    #region for COKR v2.7
	public override string GetPayToken()
	{
		// Not wrapped in try/catch, so any Java exception reaches the caller.
		return android_jo.CallStatic<string>("getPayToken");
	}
	#endregion
	
	#region for CNMSDK v2.8 - android
	/// <summary>
	/// Like GetPfKey below, this has no try/catch; exceptions and nulls from Java reach the caller.
	/// </summary>
	public override string GetPf()
	{
		return android_jo.CallStatic<string>("getPf");
	}
	
	public override string GetPfKey()
	{
		return android_jo.CallStatic<string>("getPfKey");
	}
	#endregion

	#region for TenvisibleSDK  v3.0 - android
	public override void InviteQQFriends(string title, string message, string url, string imgUrl, GameObject listener)
	{
		callback.eventReceiver = listener;
		
		// No try/catch: if this Java call throws, the SNSFlow report below is skipped.
		android_jo.CallStatic("inviteQQFriends", title, message, url, imgUrl);
		
		// The INVITE flow is reported right after the request is sent, without waiting for its
		// result.
		Global.service.SNSFlow(SNS_FLOW.INVITE);
	}
	
	public override void InviteWeChatFriends(string title, string message, byte[] imgData, int dataLen, GameObject listener)
	{
		callback.eventReceiver = listener;
		
		// The byte array and its length are both handed to Java; AndroidJavaClass converts the
		// array for the call.
		android_jo.CallStatic("inviteWeChatFriends", title, message, imgData, dataLen);
		
		Global.service.SNSFlow(SNS_FLOW.INVITE);
	}
	
	public override void SendMessageToQQ(string fopenid, string title, string summary, string targetUrl, string imageUrl)
	{
		android_jo.CallStatic("sendMessageToQQ", fopenid, title, summary, targetUrl, imageUrl);
	}
	
	public override void SendMessageToWeChat(string fopenid, string title, string summary)
	{
		android_jo.CallStatic("sendMessageToWeChat", fopenid, title, summary);
	}
	
	public override void SendToQQWithPhoto(MSDK_SHARE_TYPE zone, string path, GameObject listener)
	{
		callback.eventReceiver = listener;

		// The share target goes over as its enum number.
		android_jo.CallStatic("sendToQQWithPhoto", (int)zone, path);

		// The SHOWOFF flow is reported right after the request, not on the share's result.
		Global.service.SNSFlow(SNS_FLOW.SHOWOFF);
	}
	
	public override void SendToWeChatWithPhoto(MSDK_SHARE_TYPE zone, byte[] imgData, int imgDataLen, GameObject listener)
	{
		callback.eventReceiver = listener;

		android_jo.CallStatic("sendToWeChatWithPhoto", (int)zone, imgData, imgDataLen);

		Global.service.SNSFlow(SNS_FLOW.SHOWOFF);
	}
	
	public override void SendToWeChatWithUrl(MSDK_SHARE_TYPE zone, string title, string msg, string url, byte[] imgData, int dataLen, GameObject listener)
	{
		callback.eventReceiver = listener;

		android_jo.CallStatic("sendToWeChatWithUrl", (int)zone, imgData, dataLen);

		Global.service.SNSFlow(SNS_FLOW.SHOWOFF);
	}
	
	public override void LoginWithLocalInfo()
	{
		// Neither this nor SetRoleInfo below catches exceptions.
		android_jo.CallStatic("loginWithLocalInfo");
	}
	
	public override void SetRoleInfo(string roleid, string rolename, string lv, string vip, string balance)
	{
		android_jo.CallStatic("setRoleInfo", roleid, rolename, lv, vip, balance);
	}

	public override string GetCOSDKChannelId()
	{
		return android_jo.CallStatic<string>("getCOSDKChannelId");
	}

	/// <summary>
	/// Unlike GetCOSDKChannelId above, this getter catches exceptions and falls back to an empty
	/// string.
	/// </summary>
	public override string GetRegisterChannelId()
	{		
		try
		{
			return android_jo.CallStatic<string>("getRegisterChannelId");
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}

		return String.Empty;
	}

	public override string GetPushRegistrationId()
	{		
		try
		{
			return android_jo.CallStatic<string>("GetPushRegistrationId");
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
		
		return String.Empty;
	}

	/// <summary>
	/// Returns the given id unchanged; no Java call is made on this platform.
	/// </summary>
	public override string CheckPlayerId(String playerId)
	{
		return playerId;
	}
	#endregion

}
