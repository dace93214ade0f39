/*
 * Offers a base bridge for sending a message and posting text or an image to a timeline, whose
 * methods all return false, and an Android subclass that forwards each call to a static method of
 * a Java class through Unity's AndroidJavaClass wrapper. The subclass creates the Java class
 * handle once in its constructor and reuses it for every call. Any exception thrown by a call is
 * logged and reported to the caller as false.
 */
using UnityEngine;
using System;

public class PluginsWechatOpenApi 
{
    virtual public bool SendMessage(string message)
    {
		return false;
	}

	virtual public bool PostImageOnTimeline(string title, string message, byte[] imageData)
	{
		return false;
	}

	virtual public bool PostTextOnTimeline(string title, string message)
	{
		return false;
	}

    /// <summary>
    /// Returns the shared PluginsCallback.instance, so every bridge object hands out the same
    /// callback target.
    /// </summary>
    public PluginsCallback callback
    {
        get { return PluginsCallback.instance; }
    }
}

public class PluginsWechatOpenApiForAndroid : PluginsWechatOpenApi
{
    private AndroidJavaClass android_jo = null;

    public PluginsWechatOpenApiForAndroid() 
    {
        android_jo = new UnityEngine.AndroidJavaClass("com.galnevia.unityplugins.UnityPluginWechatOpenApi");
    }

    override public bool SendMessage(string message)
    {
        try
        {
            return android_jo.CallStatic<bool>("sendMessage", message);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        return false;
    }

    override public bool PostImageOnTimeline(string title, string message, byte[] imageData)
    {
        try
        {
            string base64string = string.Empty;
            // A null image is passed to Java as an empty string rather than null. Otherwise the
            // bytes are sent as Base64; for example, three bytes become four characters.
            if (imageData != null)
            {
                base64string = System.Convert.ToBase64String(imageData);
            }

            return android_jo.CallStatic<bool>("postImageOnTimeline", title, message, base64string);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        return false;
    }

    override public bool PostTextOnTimeline(string title, string message)
    {
        try
        {
            return android_jo.CallStatic<bool>("postTextOnTimeline", title, message);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }

        return false;
    }
       
}
