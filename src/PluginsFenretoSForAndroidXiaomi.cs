using UnityEngine;

public class PluginsFenretoSForAndroidXiaomi : PluginsFenretoSForAndroid
{
    public PluginsFenretoSForAndroidXiaomi()
        : base(false)
    {
        // Every call below is a static method on this Java class, so the base class's other Java
        // calls also go to it.
        android_jo = new AndroidJavaClass("com.fenreto.mff.mi.UnityPluginFenretoSXiaomi");
    }

    public override string GetXiaomiSessionId()
    {
        try
        {
            // A failed Java call is logged, and the method falls through to return an empty
            // string.
            return android_jo.CallStatic<string>("getSessionId");
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

        return string.Empty;
    }

    public override void SetUsePushNotification(bool use, GameObject listener)
    {
        // The choice is saved as 1 or 0 before the Java call, so it persists even when that call
        // fails.
        PlayerPrefs.SetInt("USE_PUSH", use ? 1 : 0);

        // The listener is set before the Java call.
        callback.eventReceiver = listener;

        try
        {
            android_jo.CallStatic("setUsePushNotification", use);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    public override string GetPlayerId()
    {
        try
        {
            // Same pattern as the session id: an empty string on failure.
            return android_jo.CallStatic<string>("getPlayerId");
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

        return string.Empty;
    }
}
