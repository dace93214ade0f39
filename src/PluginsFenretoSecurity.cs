/*
 * Wraps a second Android Java class for the security module. The constructor loads it, Init passes
 * the player id and two file locations built from PatchSystem.url, and the other methods request
 * detection and a certificate value for a server token. Each call logs and swallows Java
 * exceptions.
 */
using System;
using UnityEngine;

public class PluginsFenretoSecurity
{
	private AndroidJavaClass android_jo;

	public PluginsFenretoSecurity()
	{
		android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginFenretoSecurity");
	}

	public void Init(String playerId)
	{
		try
		{
			android_jo.CallStatic("initSecurity", playerId, PatchSystem.url + "nmss/nmssgt.ssv", PatchSystem.url + "nmss/nmssgt.ssd");
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}

	public void DetectAppFalsification()
	{
		try
		{
			android_jo.CallStatic("detectAppFalsification", true, true);
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}

	public string GetCertValue(string svrToken)
	{
		try
		{
			// An empty string is returned only when this call throws.
			return android_jo.CallStatic<string>("getCertValue", svrToken);
		} catch (Exception ex)
        {
            Debug.LogException(ex);
        }

		return String.Empty ;
	}
}
