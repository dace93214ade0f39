/*
 * Wraps device and platform services behind overridable classes: device info, sharing to messaging
 * apps, game-service reporting, screen capture and location requests. Each abstract base
 * (PluginsCommon, PluginsGameCenter, PluginsKakao) supplies defaults or no-ops, and its Android
 * subclass forwards most calls to a static method of a bound Java class, logs any exception and
 * returns an empty, zero or false fallback. Location requests put the caller's scene in a shared
 * field, then schedule a delayed callback on PluginsCallback.instance that ends the request when
 * no fix arrives. PluginsCommon.Init must run first, because it installs that callback object
 * before third-party and IAP setup.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;

/// <summary>
/// Base for the platform layer: concrete members give desktop-style defaults through Unity APIs,
/// and abstract members must come from each platform subclass.
/// </summary>
public abstract class PluginsCommon
{
    /// <summary>
    /// Backing store for gpsCoord; stays at zero until something assigns a coordinate.
    /// </summary>
    private Vector2 mGpsCoord = Vector2.zero;
    /// <summary>
    /// Scene that the last location request named; shared by CallbackScene and both Try...Location
    /// methods, so each new request replaces it.
    /// </summary>
    protected GameObject refCallbackScene = null;

    /// <summary>
    /// Clears both GPS flags, then stamps joinedDate only when PlayerPrefs holds none, so the first
    /// construction on a device saves the date and later ones keep it. The format pads month and
    /// day to two digits and the year to four, with no separators, which gives eight characters for
    /// any four-digit year.
    /// </summary>
    public PluginsCommon()
    {
        this.hasGpsCoord = false;
        this.hasVirtualGpsCoord = false;

        if (string.IsNullOrEmpty(joinedDate))
        {
            DateTime utc = DateTime.UtcNow;
            joinedDate = string.Format("{0:00}{1:00}{2:0000}", utc.Month, utc.Day, utc.Year);
        }
    }

    /// <summary>
    /// Order matters: the callback object is installed before the third-party and IAP setup that
    /// follow.
    /// </summary>
    public static void Init()
    {
        PluginsCallback.instance.Install();

        Plugins.thirdparty.Init();
        Plugins.FenretosIAP.InitIAP();
    }

    public virtual string cachePath { get { return Application.persistentDataPath; } }
    public virtual int sdkVersion { get { return 100; } }
    /// <summary>
    /// Stays empty here; the Android subclass overrides it with the same native getter that
    /// processFrequency uses.
    /// </summary>
    public virtual string processPrequency { get { return string.Empty; } }
    public virtual bool hasGpsCoord { get; set; }
    public virtual bool hasVirtualGpsCoord { get; set; }
    /// <summary>
    /// Reading without a fix only logs an error; the stored value, zero unless set, is still
    /// returned.
    /// </summary>
    public virtual Vector2 gpsCoord
    {
        get
        {
            if (hasGpsCoord == false)
                Debug.LogError("GPS coordinates are not available!", LogFilter.SYSTEM);
            return mGpsCoord;
        }
        set { mGpsCoord = value; }
    }
    /// <summary>
    /// Kept in PlayerPrefs under JOINED_DATE rather than in a field, so it outlives the app
    /// process; empty until first set.
    /// </summary>
    public string joinedDate
    {
        get
        {
            return PlayerPrefs.GetString("JOINED_DATE", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("JOINED_DATE", value);
        }
    }
    public GameObject CallbackScene { 
        get { 
            return refCallbackScene; 
        } 
        set { 
            refCallbackScene = value; 
        } 
    }
    public abstract string productName { get; }
    public abstract string bundleVersion { get; }
    public abstract string ipAddress { get; }
    public abstract string telecomOperatorName { get; }
    public abstract string connectionType { get; }
    public abstract string macAddress { get; }
    public abstract string processFrequency { get; }
    public abstract string callbackName { get; }
    public abstract string country { get; }
    public abstract string language { get; }
    public abstract string platform { get; }
    public abstract string aesKey { get; }
    public abstract string packetKey { get; set; }

    public abstract void CopyToClipboard(string str);
    public virtual void OpenWeb(string url) {Application.OpenURL(url); }
    public virtual void OpenMarket() { Application.OpenURL(ServerInfo.MarketURL); }
    /// <summary>
    /// The default uses Unity's sleep timeout: NeverSleep while enabled and the system setting
    /// otherwise.
    /// </summary>
    public virtual void KeepScreenOn(bool enable)
    {
        if (enable)
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        else
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Rolling hash: before each character, the multiplier is rotated left by one bit, and the
    /// running hash becomes multiplier times hash plus the character code, wrapping modulo 2^32 in
    /// the default unchecked context. An empty string returns 0. For "A" the first step multiplies
    /// 0, so the result is 65. For "AB" it is 65 times the seed rotated left twice, plus 66.
    /// </summary>
    public virtual UInt32 GenerateHash(string chars)
    {
        UInt32 hash = 0;
        int len = chars.Length;
        UInt32 rotated = 0xEDB88320;
        
        for (int i = 0; i < len; i++)
        {
            rotated = (rotated << 1) | (rotated >> 31);
            hash = (rotated * hash) + chars[i];
        }
        return hash;
    }
    /// <summary>
    /// The default uses the temporary cache for the external directory and returns an empty path
    /// for the internal one; the Android subclass asks the native side for both.
    /// </summary>
    public virtual string GetExternalFilesDir() { return Application.temporaryCachePath; }
    public virtual string GetInternalFilesDir() { return string.Empty; }
    public virtual bool IsRegisteredForRemoteNotification() { return true; }

    /// <summary>
    /// The URL escaper writes spaces as '+', and this turns them into %20, so "hi there" becomes
    /// "hi%20there" for app URL schemes; a literal plus in the text is already percent-encoded by
    /// the escaper.
    /// </summary>
    public static string GetCustomEscapedText(string src)
    {
        return WWW.EscapeURL(src).Replace("+", "%20");
    }
    public virtual void SendTextToLine(string text)
    {
        var sb = new StringBuilder("line://msg/text/");
        sb.Append(GetCustomEscapedText(text));

        OpenWeb(sb.ToString());
    }
    public abstract string GetDeviceId();
    public abstract string GetDeviceId2();

    /// <summary>
    /// No-op by default; only the Android subclass saves the bytes and shares them.
    /// </summary>
    public virtual void SendImageToLine(byte[] imageData) { }
    public virtual void SendTextToWhatsapp(string text)
    {
        var sb = new StringBuilder("whatsapp://send?text=");
        sb.Append(GetCustomEscapedText(text));

        OpenWeb(sb.ToString());
    }
    public virtual void SendTextToTwitter(string text)
    {
        var sb = new StringBuilder("twitter://post?text=");
        sb.Append(GetCustomEscapedText(text));

        OpenWeb(sb.ToString());
    }
    public virtual bool IsAppInstalled(SNS_APP_TYPE appType) { return false; }
    public virtual void OpenWebWithTitle(string url, string param, string titlename) { Application.OpenURL(url); }
    public virtual void ShowToast(string msg, int duration){}
    public abstract void ShowActivityIndicator(bool bShow);
    public abstract void ShowExit();
    public abstract void Quit();
    public virtual Int64 GetRealtimeSinceStartupTick() { return 0; }
    public virtual bool PlayYoutube(string youtubeId) { return true; }
    public virtual Int64 GetUsedMemory() { return 0; }
    public virtual Int64 GetFreeMemory() { return 0; }
    /// <summary>
    /// Sums the two overridable readings, so it is 0 here, while on Android it adds two separate
    /// native queries taken at slightly different moments.
    /// </summary>
    public virtual Int64 GetTotalMemory() { return GetUsedMemory() + GetFreeMemory(); }
    public virtual Int64 GetAvailableMemory() { return 0; }
    public virtual Int64 GetMemoryThreshold() { return 0; }
    public virtual bool IsLowMemory() { return false; }

    // The service's country code, or the device country when the service gives none.
    string CountryCode()
    {
        // The service value wins; an empty or null one falls back to the device country, which the
        // Android subclass lowercases.
        var countryCode = Plugins.FenretoS.GetCountryCode();
        return string.IsNullOrEmpty(countryCode) ? Plugins.common.country : countryCode;
    }

    /// <summary>
    /// The country's representative coordinates (x latitude, y longitude), for when the GPS gives
    /// none; false for a country the location table lacks.
    /// </summary>
    public bool GetCoordinatesFromCountry(out Vector2 coord)
    {
        var countryCode = CountryCode();
        // An empty code skips the database lookup, so the result is zero coordinates and false.
        LocationData location = string.IsNullOrEmpty(countryCode) ? null : Global.db.GetLocationData(countryCode);
        coord = location != null ? new Vector2(location.latitude, location.longitude) : Vector2.zero;
        return location != null;
    }

    /// <summary>
    /// Compares the code case-insensitively, so "KR" and "kr" both turn real GPS off and send
    /// Android callers to the virtual path; any other code enables it.
    /// </summary>
    public bool IsGpsServiceEnabled()
    {
        var countryCode = CountryCode();

        if (countryCode.ToLower().Equals("kr"))
            return false;

        return true;
    }
    /// <summary>
    /// Stores the scene, then cancels any pending OnGetLocationFailed_Empty before scheduling a new
    /// one in one second, so repeated calls restart the delay and only the last one fires. Always
    /// returns true.
    /// </summary>
    public virtual bool TryGetVirtualGpsLocation(GameObject scene)
    {
        refCallbackScene = scene;
        PluginsCallback.instance.CancelInvoke("OnGetLocationFailed_Empty");
        PluginsCallback.instance.Invoke("OnGetLocationFailed_Empty", 1.0f);
        return true;
    }
    /// <summary>
    /// Stores the scene and schedules OnTryGetGpsLocationTimeOut after ten seconds, without
    /// cancelling an earlier one; subclasses call this before starting the native request, so the
    /// timeout is armed even when that request throws.
    /// </summary>
    public virtual bool TryGetGpsLocation(GameObject scene)
    {    
        refCallbackScene = scene;
        PluginsCallback.instance.Invoke("OnTryGetGpsLocationTimeOut", 10.0f);
        return true;
    }
}

/// <summary>
/// Android implementation: almost every member calls the same-named static method on the Java class
/// bound in the constructor and logs failures.
/// </summary>
public class PluginsCommonForAndroid : PluginsCommon
{
    /// <summary>
    /// Handle to the Java plugin class; the constructor binds it once, and every native call in
    /// this class goes through it.
    /// </summary>
    private AndroidJavaClass android_jo;

    public PluginsCommonForAndroid()
    {
        android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginCommon");
    }

    /// <summary>
    /// Like most getters here, a failed native call is logged and gives an empty string instead of
    /// throwing.
    /// </summary>
    public override string productName { get { try { return android_jo.CallStatic<string>("getProductName"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string bundleVersion { get { return android_jo.CallStatic<string>("getBundleVersion"); } }
    public override string ipAddress { get { try { IPHostEntry host; host = Dns.GetHostEntry(Dns.GetHostName()); string localIP = "0.0.0.0"; for (int i = 0; i < host.AddressList.Length; i++) { if (host.AddressList[i].AddressFamily == AddressFamily.InterNetwork) { localIP = host.AddressList[i].ToString();  break;  } } return localIP; } catch (Exception) { return "0"; } } }
    public override string cachePath { get { return Application.persistentDataPath; } }
    public override string telecomOperatorName { get { try { return android_jo.CallStatic<string>("getTelecomOperatorName"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string connectionType { get { try { return android_jo.CallStatic<string>("getNetworkType"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string macAddress { get { try { return android_jo.CallStatic<string>("getMacAddress"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string processFrequency { get { try { return android_jo.CallStatic<string>("getProcessPrequency"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    /// <summary>
    /// Lowercased here, so CountryCode's fallback always gives a lowercase code.
    /// </summary>
    public override string country { get { try { return android_jo.CallStatic<string>("getCountry").ToLower(); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string language { get { try { return android_jo.CallStatic<string>("getLanguage"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string platform { get { return "android"; } }
    /// <summary>
    /// Falls back to 0 on failure, unlike the base value of 100.
    /// </summary>
    public override int sdkVersion { get { try { return android_jo.CallStatic<int>("getSDKVersion"); } catch (Exception e) { Debug.LogException(e); } return 0; } }
    public override string aesKey { get { try { return android_jo.CallStatic<string>("getAesKey"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string packetKey { get { try { return android_jo.CallStatic<string>("getPacketKey"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } set { try { android_jo.CallStatic("setPacketKey", value); } catch (Exception e) { Debug.LogException(e); } } }
    public override string processPrequency { get { try { return android_jo.CallStatic<string>("getProcessPrequency"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }
    public override string callbackName { get { try { return android_jo.CallStatic<string>("getCallbackName"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; } }

    public override void CopyToClipboard(string str) { try { android_jo.CallStatic("copyToClipboard", str); } catch (Exception e) { Debug.LogException(e); } }
    public override void KeepScreenOn(bool enable) { try { android_jo.CallStatic("keepScreenOn", enable); } catch (Exception e) { Debug.LogException(e); } }

    public override string GetExternalFilesDir() { try { return android_jo.CallStatic<string>("getExternalFilesDir"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; }
    public override string GetInternalFilesDir() { try { return android_jo.CallStatic<string>("getInternalFilesDir"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; }
    public override void ShowActivityIndicator(bool bShow) { try { android_jo.CallStatic("showActivityIndicator", bShow); } catch (Exception e) { Debug.LogException(e); } }
    /// <summary>
    /// Passes the localized EXIT text for the native dialog to show.
    /// </summary>
    public override void ShowExit() { try { android_jo.CallStatic("showExit", Localization.Get("EXIT")); } catch (Exception e) { Debug.LogException(e); } }
    public override void Quit() { Application.Quit(); }
    public override string GetDeviceId() { try { return android_jo.CallStatic<string>("getUUID"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; }
    public override string GetDeviceId2() { try { return android_jo.CallStatic<string>("getUUID2"); } catch (Exception e) { Debug.LogException(e); } return string.Empty; }
    public override bool IsAppInstalled(SNS_APP_TYPE appType) { return android_jo.CallStatic<bool>("isAppInstalled", (int)appType); }
    public override void OpenWebWithTitle(string url, string param, string titlename) { try { Application.OpenURL(url); } catch (Exception e) { Debug.LogException(e); } }
    public override void ShowToast(string msg, int duration) { try { android_jo.CallStatic("showToast", msg, duration); } catch (Exception e) { Debug.LogException(e); } }
    public override Int64 GetRealtimeSinceStartupTick() { try { return android_jo.CallStatic<Int64>("GetRealtimeSinceStartupTick"); } catch (Exception e) { Debug.LogException(e); } return 0; }
    public override Int64 GetUsedMemory() { try { return android_jo.CallStatic<Int64>("GetUsedMemory"); } catch (Exception e) { Debug.LogException(e); } return 0; }
    public override Int64 GetFreeMemory() { try { return android_jo.CallStatic<Int64>("GetFreeMemory"); } catch (Exception e) { Debug.LogException(e); } return 0; }
    public override Int64 GetAvailableMemory() { try { return android_jo.CallStatic<Int64>("getAvailableMemory"); } catch (Exception e) { Debug.LogException(e); } return 0; }
    public override Int64 GetMemoryThreshold() { try { return android_jo.CallStatic<Int64>("getMemoryThreshold"); } catch (Exception e) { Debug.LogException(e); } return 0; }
    public override bool IsLowMemory() { try { return android_jo.CallStatic<bool>("isLowMemory"); } catch (Exception e) { Debug.LogException(e); } return false; }
    /// <summary>
    /// Failure returns true, the same as the base default.
    /// </summary>
    public override bool PlayYoutube(string youtubeId) { try { return android_jo.CallStatic<bool>("PlayYoutube", youtubeId); } catch (Exception e) { Debug.LogException(e); } return true; }
    
    /// <summary>
    /// Three outcomes: GPS disabled for the country goes to the one-second virtual path and returns
    /// true. On the CN build the timeout is armed, then the native request starts. Elsewhere a true
    /// answer from requestPermissionUndefined shows an explanation popup, defers the request to its
    /// OK button and returns false at once. Otherwise the request starts directly. Any exception is
    /// logged and gives false.
    /// </summary>
    public override bool TryGetGpsLocation(GameObject scene)
    {
        try
        {
            if (IsGpsServiceEnabled() == false)
            {
                TryGetVirtualGpsLocation(scene);
            }
            else
            {
                if (Global.service.IsAndroidCN())
                {
                    base.TryGetGpsLocation(scene);
                    android_jo.CallStatic("TryGetLocation");
                }
                else
                {
                    if (android_jo.CallStatic<bool>("requestPermissionUndefined", "android.permission.ACCESS_COARSE_LOCATION"))
                    {
                        Global.popup.ShowOk(Localization.Get("PERMISSION_ACCESS_COARSE_LOCATION"),
                        delegate()
                        {
                            base.TryGetGpsLocation(scene);
                            android_jo.CallStatic("TryGetLocation");
                        }
                            );
                        // False here means only that the request waits for the popup; pressing OK
                        // later arms the timeout and starts the native request.
                        return false;
                    }

                    base.TryGetGpsLocation(scene);
                    android_jo.CallStatic("TryGetLocation");
                }
            }

            return true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        return false;
    }

    /// <summary>
    /// Writes the bytes to one fixed name in the temporary cache, overwriting the previous image.
    /// On null input or a write error, filePath stays empty and the method returns false.
    /// </summary>
    bool SaveTemporaryImage(byte[] imageData, out string filePath)
    {
        filePath = string.Empty;

        try
        {
            if (imageData == null)
                return false;

            filePath = Application.temporaryCachePath + "/line_image.tmp";
            File.WriteAllBytes(filePath, imageData);

            return true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        return false;
    }

    public override void SendImageToLine(byte[] imageData)
    {
        try
        {
            string filePath;
            if (SaveTemporaryImage(imageData, out filePath) == false)
                return;

            var sb = new StringBuilder("line://msg/image/");
            sb.Append(filePath);

            OpenWeb(sb.ToString());
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}

/// <summary>
/// Game-service front end: every base operation is a no-op or reports false or null, and callers
/// reach scores and events through numeric ids.
/// </summary>
public class PluginsGameCenter
{
    public virtual void ShowAchievements() { }
    public virtual void ShowLeaderboards() { }
    public virtual void ShowQuests() { }
    public virtual bool IsRecordEnable() { return false; }
    public virtual bool ShowCaptureOverlay() { return false; }
    public virtual string GetCaptureState() { return null; }
    public virtual bool IsCaptureOverlayVisible() { return false; }
    public virtual bool IsCapturing() { return false; }
    public virtual bool IsCaptureSupported() { return false; }
    public virtual bool IsCaptureAvailableFileMode() { return false; }
    public virtual bool IsCaptureAvailableStreamMode() { return false; }
    public virtual string GetCaptureCapabilities() { return null; }
    public virtual bool RegisterCaptureOverlayStateChangedListener() { return false; }
    public virtual bool UnregisterCaptureStateChangedListener() { return false; }

    /// <summary>
    /// Maps a numeric id to a leaderboard id through the database table; an id missing from the
    /// table is dropped without notice. The protected string overload does the reporting.
    /// </summary>
    public void ReportScore(int id, Int64 score)
    {
        if (Global.db.leaderBoardTable.ContainsKey(id))
        {
            string leaderBoardID = Global.db.leaderBoardTable[id];
            ReportScore(leaderBoardID, score);
        }       
    }

    /// <summary>
    /// Same mapping for events through questTable; unknown ids are ignored.
    /// </summary>
    public void ReportEvent(int id, int count)
    {
        if (Global.db.questTable.ContainsKey(id))
        {
            string eventID = Global.db.questTable[id];
            ReportEvent(eventID, count);
        }
    }

    public virtual void ReportAchievement(string achievementID, int percent) { }
    public virtual void ReportAchievements(string[] achievementIDs, int[] percents) { }
    protected virtual void ReportScore(string leaderBoardID, Int64 score) { }
    protected virtual void ReportEvent(string eventID, int count) { }
}

/// <summary>
/// Android game-service implementation: every call first requires IsGooglePlusConnected, and the
/// capture calls also bail out on the CN build.
/// </summary>
public class PluginsGameCenterForAndroid : PluginsGameCenter
{
    private AndroidJavaClass android_jo;

    public PluginsGameCenterForAndroid()
    {
        android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginGooglePlus");
    }

    public override void ShowAchievements() { try { if (Global.service.IsGooglePlusConnected()) { android_jo.CallStatic("showAchievements"); } } catch (Exception e) { Debug.LogException(e); } }
    public override void ShowLeaderboards() { try { if (Global.service.IsGooglePlusConnected()) { android_jo.CallStatic("showLeaderboards"); } } catch (Exception e) { Debug.LogException(e); } }
    public override void ShowQuests() { try { if (Global.service.IsGooglePlusConnected()) { android_jo.CallStatic("showQuests"); } } catch (Exception e) { Debug.LogException(e); } }
    /// <summary>
    /// Only positive scores are sent, so a score of 0 or below never reaches the leaderboard.
    /// </summary>
    protected override void ReportScore(string leaderBoardID, Int64 score) { try { if (score > 0 && Global.service.IsGooglePlusConnected()) { android_jo.CallStatic("reportScore", leaderBoardID, score); } } catch (Exception e) { Debug.LogException(e); } }
    /// <summary>
    /// Only completion is reported: a percent below 100 is ignored, because the native call takes
    /// no progress value.
    /// </summary>
    public override void ReportAchievement(string achievementID, int percent) { try { if (percent >= 100 && Global.service.IsGooglePlusConnected()) { android_jo.CallStatic("reportAchivement", achievementID); } } catch (Exception e) { Debug.LogException(e); } }

    /// <summary>
    /// Pairs ids and percents by index, walking the ids; percents needs at least as many entries,
    /// or the out-of-range exception is caught and logged after the earlier pairs went out.
    /// </summary>
    public override void ReportAchievements(string[] achievementIDs, int[] percents)
    {
        try
        {
            if (Global.service.IsGooglePlusConnected())
            {
                for (int i = 0; i < achievementIDs.Length; i++)
                    ReportAchievement(achievementIDs[i], percents[i]);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    protected override void ReportEvent(string eventID, int count) { try { if (Global.service.IsGooglePlusConnected()) { android_jo.CallStatic("reportEvent", eventID, count); } } catch (Exception e) { Debug.LogException(e); } }
    /// <summary>
    /// Asks the global Plugins.GameCenter instance rather than this object whether capture is
    /// supported, so on the CN build, or while disconnected, it is false.
    /// </summary>
    public override bool IsRecordEnable() { if (Global.service.IsAndroidCN()) return false; if (Plugins.GameCenter.IsCaptureSupported() == false) return false; return true; }
    /// <summary>
    /// Each capture query below follows this pattern: the CN build gets false or null first, then
    /// the native call runs only while connected, otherwise the same fallback.
    /// </summary>
    public override bool ShowCaptureOverlay() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("showCaptureOverlay"); } } catch (Exception e) { Debug.LogException(e); } return false; }
    public override string GetCaptureState() { try { if (Global.service.IsAndroidCN()) return null; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<string>("getCaptureState"); } } catch (Exception e) { Debug.LogException(e); } return null; }
    public override bool IsCaptureOverlayVisible() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("isCaptureOverlayVisible"); } } catch (Exception e) { Debug.LogException(e); } return false; }
    public override bool IsCapturing() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("isCapturing"); } } catch (Exception e) { Debug.LogException(e); } return false; }
    public override bool IsCaptureSupported() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("isCaptureSupported"); } } catch (Exception e) { Debug.LogException(e); } return false; }
    public override bool IsCaptureAvailableFileMode() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("isCaptureAvailableFileMode"); } } catch (Exception e) { Debug.LogException(e); } return false; }
    public override bool IsCaptureAvailableStreamMode() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("isCaptureAvailableStreamMode"); } } catch (Exception e) { Debug.LogException(e); } return false; }
    public override string GetCaptureCapabilities() { try { if (Global.service.IsAndroidCN()) return null; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<string>("getCaptureCapabilities"); } } catch (Exception e) { Debug.LogException(e); } return null; }
    public override bool RegisterCaptureOverlayStateChangedListener() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("registerCaptureOverlayStateChangedListener"); } } catch (Exception e) { Debug.LogException(e); } return false; }
    public override bool UnregisterCaptureStateChangedListener() { try { if (Global.service.IsAndroidCN()) return false; if (Global.service.IsGooglePlusConnected()) { return android_jo.CallStatic<bool>("unregisterCaptureStateChangedListener"); } } catch (Exception e) { Debug.LogException(e); } return false; }
}

/// <summary>
/// Kakao sharing front end; the base methods do nothing, and SendLinkMessage reports false.
/// </summary>
public class PluginsKakao
{
    public PluginsKakao() { }

    public PluginsCallback callback { get { return PluginsCallback.instance; } }
    /// <summary>
    /// The defaults apply only when a call is made through a PluginsKakao-typed reference; the
    /// Android override declares none, so calls typed as the subclass must pass all eleven
    /// arguments.
    /// </summary>
    public virtual bool SendLinkMessage(string text, string imgUrl = "", float imgWidth = 0, float imgHeight = 0, string appLinkText = "", string appBtnText = "", string appLinkExeParam = "", string appLinkMarketParam = "", string webLinkText = "", string webBtnText = "", string webLink = "") { return false; }
    public virtual void PostPhoto(GameObject listener, string message, byte[] imageData) { }
    public virtual void PostNote(GameObject listener, string storyContent) { }
}

public class PluginsKakaoForAndroid : PluginsKakao
{
    private AndroidJavaClass android_jo;

    public PluginsKakaoForAndroid()
    {
        android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginKakao");
    }

    /// <summary>
    /// Forwards all eleven values in declaration order to the native sendLinkMessage; a thrown call
    /// is logged and returns false.
    /// </summary>
    public override bool SendLinkMessage(string text, string imgUrl, float imgWidth, float imgHeight, string appLinkText, string appBtnText, string appLinkExeParam, string appLinkMarketParam, string webLinkText, string webBtnText, string webLink)
    {
        try
        {
            return android_jo.CallStatic<bool>("sendLinkMessage", text, imgUrl, imgWidth, imgHeight, appLinkText, appBtnText, appLinkExeParam, appLinkMarketParam, webLinkText, webBtnText, webLink);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return false;
    }

    /// <summary>
    /// The image travels as a Base64 string, empty when imageData is null. The listener goes into
    /// the shared callback's eventReceiver before the native call, so a later post replaces it.
    /// </summary>
    public override void PostPhoto(GameObject listener, string message, byte[] imageData)
    {
        try
        {
            string imageDataStr = string.Empty;
            if (imageData != null)
                imageDataStr = System.Convert.ToBase64String(imageData);

            callback.eventReceiver = listener;
            android_jo.CallStatic("postPhoto", message, imageDataStr);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Sets the shared event receiver the same way as PostPhoto, then sends the story text.
    /// </summary>
    public override void PostNote(GameObject listener, string storyContent)
    {
        try
        {
            callback.eventReceiver = listener;
            android_jo.CallStatic("postNote", storyContent);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}

/// <summary>
/// Plain data holder for one store item's price details, filled field by field by its users.
/// </summary>
public class IAPSkuDetails
{
    public string itemCode;
    public string localcurrency;    // 해당 국가에서 사용하는 통화기호 format
    public string price;            // 해당 국가에서 사용하는 통화 기준 가격
    public string formattedPrice;
}
