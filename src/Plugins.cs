/*
 * Lazily creates and caches one plugin object per feature: each property builds its instance on
 * first access and returns the same one afterwards. Several properties build an Android-specific
 * subclass behind the base type. Destroy drops most cached instances so later access builds fresh
 * ones; security, pveClient and wechat stay cached.
 */
using UnityEngine;

public static class Plugins
{
	private static PluginsNetwork chat_ = null;
	
	public static PluginsNetwork chat
	{
		// The chat and alliance chat properties each hold their own PluginsNetwork, so
		// disconnecting one leaves the other alone.
		get{ return chat_ = chat_ ?? new PluginsNetwork();}
	}

	private static PluginsNetwork allianceChat_ = null;

	public static PluginsNetwork allianceChat
	{
		get{ return allianceChat_ = allianceChat_ ?? new PluginsNetwork();}
	}

	private static PluginsCommon common_ = null;

	public static PluginsCommon common
	{
		get{ return common_ = common_ ?? new PluginsCommonForAndroid();}
	}

    public static void Destroy()
    {
		common_  = null;
		gamecenter_ = null;
        kakao_ = null;
		mFenretoS = null;
		mFenretosIAP = null;
		thirdparty_ = null;

        // The chat objects are disconnected before their references are cleared. A later chat
        // access then gets a new, unconnected PluginsNetwork.
        if (chat_ != null)
        {
            chat_.Disconnect();
        }
		chat_ = null;
        if (allianceChat_ != null)
        {
            allianceChat_.Disconnect();
        }
        allianceChat_ = null;
    }
	
	private static PluginsGameCenter gamecenter_ = null;
	public static PluginsGameCenter GameCenter
	{
		get{return gamecenter_ = gamecenter_ ?? new PluginsGameCenterForAndroid();}
			
	}

	private static PluginsKakao kakao_ = null;
	public static PluginsKakao kakao
	{
		get{return kakao_ = kakao_ ?? new PluginsKakaoForAndroid();}
	}
	
	private static PluginFenretoIAP mFenretosIAP = null;
	public static PluginFenretoIAP FenretosIAP
	{
		get{ return mFenretosIAP = mFenretosIAP ?? new PluginsFenretoIAPforAndroid(true);}
	}

	private static PluginsFenretoS mFenretoS = null;
	public static PluginsFenretoS FenretoS
	{
		get{ return mFenretoS = mFenretoS ?? new PluginsFenretoSForAndroid(true);}
	}

    static PluginsFenretoSecurity mFenretoSecurity = null;
    public static PluginsFenretoSecurity security
    {
	    // This uses a different form from the other getters, but it has the same effect: the first
	    // call creates the instance and later calls return it.
	    get{ return mFenretoSecurity ?? (mFenretoSecurity = new PluginsFenretoSecurity());}
    }

	static PluginsPveClient pveClient_ = null;
	public static PluginsPveClient pveClient
	{
		get{ return pveClient_ ?? (pveClient_ = new PluginsPveClient());}
	}

	private static PluginsThirdParty thirdparty_ = null;

	public static PluginsThirdParty thirdparty
	{
		get{ return thirdparty_ = thirdparty_ ?? new PluginsThirdPartyForAndroid();}
	}


	private static PluginsWechatOpenApi wechat_ = null;
	public static PluginsWechatOpenApi wechat
	{
		get{return wechat_ = wechat_ ?? new PluginsWechatOpenApiForAndroid();}
	}
}
