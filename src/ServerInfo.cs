using UnityEngine;
using System.Collections.Generic;
using System.IO;
using LitJson;
using System.Text;
using System.Reflection;
using System;
using System.Globalization;

public enum MULTI_SERVER_INFO_TYPE {
	PVE = 0,
	PVP,
	EVENT_ARENA
}

public class ServerInfo
{
	public static bool encode = false;
	
	public static string hash;
	public static string hashTimestamp;
	public static string hashNick;

	public static ContentOnOff _content;

	static Server_Response serverResponse;
	static ServerData data_;
	static float hashRefreshTime;
	static string chatLanguageCode;

	public static ServerData data {
		get {
			return data_;
		}

		set {
			data_ = value;
			if (data_ != null && data_.detail != null) {
				_content = data_.detail.content;
			}
		}
	}

	public static ContentOnOff content
	{
		get
		{
			if(_content == null)
			{
				_content = new ContentOnOff();
			}

			return _content;
		}
	}

	public static bool IsMaintenance
	{
		get { return (data.detail.maintenance != 0); }
	}

	public static string MaintenanceTime
	{
		get { return data != null && data.detail != null ? data.detail.maintenanceTime : string.Empty; }
	}

	public static float MinVersion
	{
		get { return GetVersionFloat(data.detail.min_ver); }
	}

	public static float MaxVersion
	{
		get { return GetVersionFloat(data.detail.max_ver); }
	}

	public static string URL
	{
		get { return data != null ? data.detail.WebServer : string.Empty; }
	}

	public static string SslURL 
	{
		get {
			if (data != null) 
			{
				return data.detail.WebServerSSL;
			} 
			else 
			{
				return string.Empty;
			}
		}
	}

	public static string LogServerURL 
	{
		get {
			if (data != null) 
			{
				return data.detail.LogServer;
			} 
			else 
			{
				return string.Empty;
			}
		}
	}

	public static bool IsRealtimePVPEnable
	{
		get { return content.REALTIME_1VS1_PVP; }
	}

	public static int LogServerPort
	{
		get { return data != null ? data.detail.logsvr_port : 0; }
	}

	public static float AllianceRefreshInterval
	{
		get { return 600.0f; }
	}

	public static string MarketURL
	{
		get {
			if(Global.service.GetType() == Service.TYPE.CN_COSDK && serverResponse.market_url_list != null)
			{
				string channelId = Plugins.FenretoS.GetCOSDKChannelId();
				int marketCount = serverResponse.market_url_list.Length;
				for(int index = 0; index < marketCount; ++index)
				{
					if(serverResponse.market_url_list[index].id.Equals(channelId))
					{
						return serverResponse.market_url_list[index].url;
					}
				}
			}

			return serverResponse.market_url;
		}
	}

	public static string CafeURL
	{
		get {
			string cafeurl = GetFieldValue(data.detail, "cafeurl_" + LocalizationModule.GetLanguageCode()) as string;
			if (string.IsNullOrEmpty(cafeurl))
				return data.detail.cafeurl;
			return cafeurl;
		}
	}

	public static string InviteURL
	{
		get { return data != null && data.detail != null ? data.detail.inviteurl : string.Empty; }
	}

	public static bool ChatServerActive
	{
		get {
			if (Global.ProudNetSupport == false)
				return false;
			
#if !(UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8)
			return false;
#endif
			if (!content.USE_PROUDNET)
				return false;

			return content.CHAT;
		}
	}

	public static bool PveActive
	{
		get {
			if (Global.ProudNetSupport == false)
				return false;
			
#if !(UNITY_ANDROID || UNITY_IPHONE || UNITY_WP8)
			return false;
#endif
			if (!content.USE_PROUDNET)
				return false;

			return content.CHAOTIC_MULTI;
		}
	}
	
	public static bool ActiveGoogleVideoRecording
	{
		get { return content.GOOGLE_VIDEO_RECORDING; }
	}
	
	public static bool ActiveIAPFormattedPrice
	{
		get { return content.SHOW_IAP_CURRENCY; }
	}

	public static bool ActiveRealtimeBattleWorldCheckPing
	{
		get { return content.REALTIME_BATTLE_WORLD_CHECK_PING; }
	}	

	/// <summary>
	/// Content the server switches off while the build is under store review.
	/// </summary>
	public static bool IsReview(REVIEW_FLAG_TYPE type)
	{
		return type == REVIEW_FLAG_TYPE.CHAT && !content.CHAT;
	}

	public static bool AllianceLock
	{
		get { return !content.ALLIANCE; }
	}

	public static bool ShieldLock
	{
		get { return !content.SHIELDLAB; }
	}

	public static string Zone {
		get {
			return data.detail.zone;
		}
	}

	public static bool unUseNmssVar
	{
		get { return content.NMSS_USE; }
		set { content.NMSS_USE= value; }
	}

    static object GetFieldValue(object obj, string fieldName)
    {
        FieldInfo f = obj.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
        if (f == null)
            return null;
        return f.GetValue(obj);
    }

    static void SetFieldValue(object obj, string fieldName, object value)
    {
        FieldInfo f = obj.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
        if (f == null)
            return;
        f.SetValue(obj, value);
    }

	public static string DownloadVersion
	{
		get { return serverResponse == null || string.IsNullOrEmpty(serverResponse.download_version) ? Plugins.common.bundleVersion : serverResponse.download_version; }
	}

	public static bool Kochava
	{
		get { return content.KOCHAVA; }
	}

	public static bool UseModelRecycle
	{
		get { return content.RECYCLE_MODEL_DATA; }
	}

	public static bool UseAnimationClipEvent
	{
		get { return content.LEGACY_ANIMATION_CLIP_EVENT; }
	}

	public static bool useErrorMessage
	{
		get { return content.DETAIL_ERROR_MSG; }
	}

	#region Chat Server

	public static ChatServerInfo[] ChatServerInfos
	{
		get
		{
            ChatServerInfo[] chatServerInfos = null;
			switch(Global.service.GetType())
            {
				case Service.TYPE.CN_MSDK:
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
                    if (Global.service.IsQQConnected())
                    {
                        chatServerInfos = GetFieldValue(data.detail, "chat_server_list_qq") as ChatServerInfo[];
                    }
                    else
                    {
#endif
                        chatServerInfos = GetFieldValue(data.detail, "chat_server_list_wechat") as ChatServerInfo[];
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
					}
#endif
                    break;

				case Service.TYPE.GLOBAL:
					chatServerInfos = GetFieldValue(data.detail, "chat_server_list_" + ChatLanguageCode) as ChatServerInfo[];
                    break;

                default:
                    break;
			}

            if (chatServerInfos == null || chatServerInfos.Length <= 0)
                return data.detail.chat_server_list;
            else
                return chatServerInfos;
		}
	}

	
	public static string ChatLanguageCode
	{
		get
		{
			if(string.IsNullOrEmpty(chatLanguageCode))
			{
				chatLanguageCode = PlayerPrefs.GetString("CHAT_LANGUAGE", LocalizationModule.GetLanguageCode());

				// List에 Languagecode가 없는 경우 List에 있는 다른 Language code로 대체한다
				//PlayerPrefs 에 Languagecode로 들어가 있지만 List에 없는 경우
				List<string> enableLanguagCodeList = GetEnableChatLangageCodeList();
				if(enableLanguagCodeList.Exists(d=>d == chatLanguageCode) == false)
				{
					if(enableLanguagCodeList.Count > 0)
					{
						// 중국어에 zh_cn 을 지원하지 않는 서버가 있어 그에 대비한 코드 => 2016.10.05
						if(chatLanguageCode == "zh_cn" && enableLanguagCodeList.Exists(d=>d == "zh"))
						{
							chatLanguageCode = "zh";
						}
						else
						{
							chatLanguageCode = enableLanguagCodeList[0];
						}
					}
					else
					{
						//Deafult zh_cn 서버가 암것도 없을수도..
						chatLanguageCode = "zh_cn";
					}
				}
			}

			return chatLanguageCode;
		}
		
		set
		{
			PlayerPrefs.SetString("CHAT_LANGUAGE", value);
			chatLanguageCode = value;
		}
	}
	
	public static List<string> GetEnableChatLangageCodeList()
	{
		List<string> languageCodeList = new List<string>(); 
		foreach(string curLanguageCode in LocalizationModule.languageCodes_)
		{
			ChatServerInfo[] chatServerInfos = GetFieldValue(data.detail, "chat_server_list_" + curLanguageCode) as ChatServerInfo[];
			if(chatServerInfos == null || chatServerInfos.Length <= 0)
				continue;

			languageCodeList.Add(curLanguageCode);
		}

		return languageCodeList;
	}

	public static string GetCurrentChatLangauge()
	{
		string currentChatLangauge = string.Empty;
		if( ExistsChatLangaugeCode(ChatLanguageCode) )
		{
			currentChatLangauge = Localization.Get("BTN_OPTION_LANG_" + ChatLanguageCode.ToUpper());
		}

		return currentChatLangauge;
	}

	public static int GetEnableChatLangaugeCodeCount()
	{
		return GetEnableChatLangageCodeList().Count;
	}

	public static bool ExistsChatLangaugeCode(string langauge)
	{
		List<string> enableLangaugeList = GetEnableChatLangageCodeList();
		return enableLangaugeList.Exists(d => d == langauge);
	}
	#endregion

	#region ALLIANCE CHAT
	public static ChatServerInfo[] AllianceChatServerInfos 
	{
		get {
            ChatServerInfo[] allianceChatServerInfos = null;
            switch (Global.service.GetType())
            {
                case Service.TYPE.CN_MSDK:
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
                    if (Global.service.IsQQConnected())
                    {
                        allianceChatServerInfos = GetFieldValue(data.detail, "alliance_server_list_qq") as ChatServerInfo[];
                    }
                    else
                    {
#endif
                        allianceChatServerInfos = GetFieldValue(data.detail, "alliance_server_list_wechat") as ChatServerInfo[];
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS
					}
#endif
                    break;

                case Service.TYPE.GLOBAL:
                    allianceChatServerInfos = GetFieldValue(data.detail, "alliance_server_list_" + LocalizationModule.GetLanguageCode()) as ChatServerInfo[];
                    break;

                default:
                    break;
            }

            if (allianceChatServerInfos == null || allianceChatServerInfos.Length <= 0)
                return data.detail.alliance_server_list;
            else
                return allianceChatServerInfos;
		}
	}
	#endregion
	
	public static string GetMultiServerInfoVersion(MULTI_SERVER_INFO_TYPE type)
	{
		string version = string.Empty;
		switch (type) {
		case MULTI_SERVER_INFO_TYPE.PVE:
			version = data.detail.pve_server_info_ver;
			break;
		case MULTI_SERVER_INFO_TYPE.PVP:
			version = data.detail.pvp_server_info_ver;
			break;
		case MULTI_SERVER_INFO_TYPE.EVENT_ARENA:
			version = data.detail.event_arena_server_info_ver;
			break;
		default:
			break;
		}
		return version;
	}

	static void LoadMultiServerInfoJson(MULTI_SERVER_INFO_TYPE type, string text)
	{
		JsonReader reader = new JsonReader(text);
		int update = 0;
		string version = "0";
		List<MultiServerInfo> list = new List<MultiServerInfo>();

		while(reader.Read() == true)
		{
			if( reader.Token != JsonToken.PropertyName )
			{
				continue;	
			}
			
			string propertyName = JsonUtil.GetPropertyName( reader );

			if (propertyName.Equals ("update"))
			{
				update = JsonUtil.GetValueInt( reader );
			}
			else if (propertyName.Equals ("version"))
			{
				version = JsonUtil.GetValue (reader, false);
			}
			else if (propertyName.Equals ("serverList"))
			{
				MultiServerInfo info = null;
				while (reader.Read () == true) 
				{
					if(JsonUtil.IsArrayEndToken(reader) == true)
					{
						break;
					}
					else if(JsonUtil.IsArrayStartToken(reader) == true)
					{
						continue;
					}

					if( JsonUtil.IsValueNull( reader ) == true )
					{
						break;
					}

					info = new MultiServerInfo ();
					
					info.LoadJson (reader);
					if(string.IsNullOrEmpty(info.server_ip) == false &&
					   info.server_port > 0)
					{
						list.Add (info);
					}
					info = null;
				}
			}
			else if (propertyName.Equals ("mulvil_dailyplaycount")) 
			{
				//MultiVillain DailyPlayCount 정보를 PVE 서버의 Json으로부터 얻어오도록 이곳에 만들어 놨음.
				Global.me.multiVillain.DailyPlayCount = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals ("mulvil_limitcount")) 
			{
				//MultiVillain DailyPlayCount Limit 정보를 PVE 서버의 Json으로부터 얻어오도록 이곳에 만들어 놨음.
				Global.me.multiVillain.DailyPlayCountLimit = JsonUtil.GetValueInt(reader);
			}
			else if(propertyName.Equals ("topPoint"))
			{
				if (MULTI_SERVER_INFO_TYPE.PVP == type)
				{
					Global.me.myPVP.topPoint = JsonUtil.GetValueInt(reader);
				}
				else if (MULTI_SERVER_INFO_TYPE.EVENT_ARENA == type)
				{
					Global.me.eventArena.topPoint = JsonUtil.GetValueInt(reader);
				}
			}
		}

		if (update > 0) 
		{
			switch(type)
			{
			case MULTI_SERVER_INFO_TYPE.PVE:
				data.detail.pve_server_info_ver = version;
				data.detail.pve_server_list = list.ToArray ();
				break;
			case MULTI_SERVER_INFO_TYPE.PVP:
				data.detail.pvp_server_info_ver = version;
				data.detail.pvp_server_list = list.ToArray ();
				break;
			case MULTI_SERVER_INFO_TYPE.EVENT_ARENA:
				data.detail.event_arena_server_info_ver = version;
				data.detail.event_arena_server_list = list.ToArray ();
				break;
			default:
				break;
			}
		}
	}
	
	public static void LoadMultiServerInfo (MULTI_SERVER_INFO_TYPE type, string text)
	{
		if (string.IsNullOrEmpty(text)) 
		{
			return;		
		}

		LoadMultiServerInfoJson (type, text);
	}
	
	public static MultiServerInfo FindClosestMultiServerInfo(MULTI_SERVER_INFO_TYPE type, Vector2 clientGps)
	{
		MultiServerInfo[] list = null;
		switch (type) {
		case MULTI_SERVER_INFO_TYPE.PVE:
			list = data.detail.pve_server_list;
			break;
		case MULTI_SERVER_INFO_TYPE.PVP:
			list = data.detail.pvp_server_list;
			break;
		case MULTI_SERVER_INFO_TYPE.EVENT_ARENA:
			list = data.detail.event_arena_server_list;
			break;
		default:
			break;
		}

		if (list == null)
		{
			return null;
		}

		MultiServerInfo info = null;

		int size = list.Length;
		for(int index = 0; index < size; index++)
		{
			MultiServerInfo targetInfo = list[index];

			if(targetInfo == null) continue;

			if(info == null)
			{
				info = targetInfo;
			}
			else
			{
				if(targetInfo.GetDistance(clientGps) < info.GetDistance(clientGps))
				{
					info = targetInfo;
				}
			}
		}

		return info;
	}

	public static string pveInviteUrl
	{
		get { return data.detail.pveInviteUrl; }
	}

	public static string pushAllowUrl
	{
		get { return data.detail.pushAllowUrl; }
	}

	public static string privacy_policy
	{
		get { return Global.service.IsTermsOfKRServiceApplied() ? data.detail.privacy_policy_ko : data.detail.privacy_policy; }
	}
	
	public static string terms_of_service
	{
		get { return Global.service.IsTermsOfKRServiceApplied() ? data.detail.terms_of_service_ko : data.detail.terms_of_service; }
	}

	public static string ReadLocalServerFile()
	{		
		ReadLocalCDNPathFile ();

		string externalPath = Plugins.common.GetExternalFilesDir ();
		if (string.IsNullOrEmpty (externalPath)) 
		{
			return string.Empty;	
		}

		externalPath += "/server_info.txt";
		if (File.Exists (externalPath) == false) 
		{
			return string.Empty;	
		} 
		else 
		{
			string fileText = string.Empty;
			using (StreamReader sr = File.OpenText(externalPath))
			{
				fileText = sr.ReadToEnd();
				sr.Close();
			}

			return fileText;
		}
	}

	public static string GetServerFilePath()
	{
		return "v"+Plugins.common.bundleVersion+GetServerFileName() + "?p=" + CommonUtil.GetRandomInt ();
	}

	public static string GetServerFileName()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append("/server_info");
		if(Global.service.GetType() == Service.TYPE.CN_COSDK)
		{
			sb.Append ("_etc");
		}
		sb.Append(".txt");
		
		return sb.ToString ();
	}

	public static void ReadLocalCDNPathFile()
	{
		// The build's own setting (Resources/cdn.txt) names the patch server unless one is set; a
		// device file below still overrides it.
		TextAsset shipped = string.IsNullOrEmpty(PatchSystem.custom_base_url) ? Resources.Load<TextAsset>("cdn") : null;
		if (shipped != null && shipped.text.Trim().Length > 0)
			PatchSystem.custom_base_url = shipped.text.Trim().TrimEnd('/') + "/";

		string externalPath = Plugins.common.GetExternalFilesDir ();
		if (string.IsNullOrEmpty (externalPath)) 
			return;
		
		externalPath += "/cdn.txt";
		if (File.Exists (externalPath) == false) {			
			return;
		} else {
			string fileText = string.Empty;
			using (StreamReader sr = File.OpenText(externalPath))
			{
				fileText = sr.ReadToEnd();
				sr.Close();
			}

			fileText = fileText.Trim ();

			if(string.IsNullOrEmpty(fileText)) return;

			if (fileText [fileText.Length - 1] != '/')
				fileText += "/";

			PatchSystem.custom_base_url = fileText;
		}
	}
	
	
	public static bool ParseVersionFileCDN(string text)
	{
		try {
			serverResponse = JsonParser.Parse<Server_Response>( text );
			data = null;
			for( int i = 0, size = serverResponse.server_list.Length ; i < size ; ++i )
			{
				if( serverResponse.server_list[i].type == serverResponse.select_server.type )
				{
					data = serverResponse.server_list[i];
					break;
				}	
			}

			if( data == null )
				data = serverResponse.server_list[0];

			Plugins.FenretoS.SetZone(data.detail.zone);

			if (Localization.IsArabic ()) {
				Plugins.FenretoS.SetLanguage (LocalizationModule.GetLanguageCode ());
			}
			
			return true;
		}
		catch(Exception e) {
			Debug.LogError( LogFilter.PATCH, "ServerInfo Fail>> {0}", e.ToString() );	
			return false;
		}
	}

	public static bool ParseVersionFile(string text)
	{
		return ParseVersionFileCDN(text);
	}

	public static ChatServerInfo GetChatServer(int index)
	{
		if (data == null)
			return null;
		
		ChatServerInfo[] ar = ChatServerInfos;
		
		if (ar != null && ar.Length > 0) {
			index %= ar.Length;
			return ar[index];
		}
		return null;

	}
	
	public static ChatServerInfo GetChatServerByChannel(int channel)
	{
		ChatServerInfo[] ar = ChatServerInfos;
		if (ar == null) return null;
		
		for (int i=0; i<ar.Length; i++) {
			ChatServerInfo info = ar[i];
			if (info != null && info.min_channel <= channel && info.max_channel >= channel ) {
				return info;
			}
		}
		return null;
	}

	public static ChatServerInfo GetAllianceChatServer(long allianceId)
	{
		ChatServerInfo[] ar = AllianceChatServerInfos;
		if (ar == null) return null;
		int index = ( int ) (allianceId % ar.Length);
		return ar[index];
	}

	public static void InvalidateLoginHash()
	{
		hash = null;
		hashTimestamp = null;
		hashNick = null;
	}
	
	public static bool IsLoginHashValid()
	{
		return (!string.IsNullOrEmpty(hash) || !string.IsNullOrEmpty(hashTimestamp) || !string.IsNullOrEmpty(hashNick));
	}
	
	public static void OnLoginHash(string text)
	{
		hashRefreshTime = Time.realtimeSinceStartup;

		JsonReader reader = new JsonReader( text );
		while( reader.Read() )
		{
			if( JsonUtil.IsPropertyToken( reader ) )
			{
				if( JsonUtil.IsPropertyName( reader, "chatLoginKey" ) )
				{
					hash = JsonUtil.GetValue( reader, false );
				}
				else if( JsonUtil.IsPropertyName( reader, "chatLoginTimestamp" ) )
				{
					hashTimestamp = JsonUtil.GetValue( reader, false );
				}
				else if( JsonUtil.IsPropertyName( reader, "nick" ) )
				{
					hashNick = JsonUtil.GetValue( reader, false );
				}
			}
		}
	}
	
	public static bool IsLoginHashRenewable()
	{
		return (Time.realtimeSinceStartup - hashRefreshTime >= 60);
	}

	public static float GetVersionFloat(string version)
	{
		if (string.IsNullOrEmpty (version)) {
			return 1.0f;
		}
		
		float result;
		int count = 0;
		int find = -1;
		while (( find = version.IndexOf('.', find+1)) != -1){
			count++;
		}
		
		while (count-- > 1) {
			version = version.Remove (version.LastIndexOf('.'), 1);
		}
		if (float.TryParse (version, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result)) {
			return result;
		} 
		
		return 1.0f;
	}
}
