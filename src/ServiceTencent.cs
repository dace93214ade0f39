using UnityEngine;
using System.Text;
using System;
using System.Net.Sockets;
using static Plugins;

/// <summary>
/// Tencent msdk(sns service) 전용 서비스
/// </summary>
public class ServiceTencent : Service
{
	public readonly string AppId = "YOUR_QQ_APP_ID";
	
	/// <summary>
	/// 서비스 타입을 반환한다.
	/// </summary>
	/// <returns>
	/// 서비스 타입
	/// </returns>
	public override TYPE GetType ()
	{
		return TYPE.CN_MSDK;
	}
	
	/// <summary>
	/// user Key를 반환한다.
	/// 로그인서버에서 넘겨준 userPid
	/// 즉, openId는 서버에서 만들어 준다.
	/// </summary>
	public string OpenId {
		get {
			// WeChat wins when both ids exist; QQ is used only when the WeChat id is null or
			// empty, and may itself be empty.
			return (IsWechatConnected () == true) ? Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.WeChat) : Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.QQ);
		}
	}
	
	/// <summary>
	/// 1차 로그인 폼을 생성한다.
	/// </summary>
	/// <param name='form'>
	/// WWW에 사용할 폼 인스턴스
	/// </param>
	public override void PreLogin (ref WWWForm form)
	{
		//openId
		if (Global.service.IsWechatConnected () == true) {
			form.AddField ("openId", Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.WeChat));
		} else {
			form.AddField ("openId", Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.QQ));
		}
	}
	
	/// <summary>
	/// 2차 로그인 전송 문자열을 전달한다.
	/// </summary>
	/// <param name='sb'>
	/// WWW에 사용할 StringBuilder 인스턴스
	/// </param>
	public override void Login (ref StringBuilder sb)
	{
		//openId
		if (IsWechatConnected () == true) {
			// Both branches send identical fields, and openKey and payToken carry the same token
			// value.
			sb.Append ("&openId=").Append (OpenId);
			sb.Append ("&openKey=").Append (FenretoS.GetPayToken());
			sb.Append ("&payToken=").Append (FenretoS.GetPayToken());
		} else {
			sb.Append ("&openId=").Append (OpenId);
			sb.Append ("&openKey=").Append (FenretoS.GetPayToken());
			sb.Append ("&payToken=").Append (FenretoS.GetPayToken());
		}
		
		//pfKey
		sb.Append ("&pfKey=").Append (FenretoS.GetPfKey());
		
		// pf
		sb.Append ("&pf=").Append (FenretoS.GetPf());
		
		//ip
		sb.Append ("&ip=").Append (Plugins.common.ipAddress);
		
		//ClientVersion
		sb.Append ("&ClientVersion=").Append (common.bundleVersion);
		
		//SystemSoftware
		sb.Append ("&SystemSoftware=").Append (SystemInfo.operatingSystem);
		
		//SystemHardware
		sb.Append ("&SystemHardware=").Append (SystemInfo.deviceModel);
		
		//TelecomOper
		if (string.IsNullOrEmpty (common.telecomOperatorName) == true) {
			sb.Append ("&TelecomOper=");
		} else {
			// The name is Base64 encoded because it can hold characters that would break the query
			// string.
			sb.Append ("&TelecomOper=").Append (CryptUtil.Base64Encode (common.telecomOperatorName));
		}
		
		//Network
		sb.Append ("&Network=").Append (common.connectionType);
		
		//ScreenWidth
		sb.Append ("&ScreenWidth=").Append (Screen.currentResolution.width);
		
		//ScreenHight
		sb.Append ("&ScreenHight=").Append (Screen.currentResolution.height);
		
		//Density
		sb.Append ("&Density=").Append (Screen.dpi / 160.0f);
		
		//CpuHardware
		sb.Append ("&CpuHardware=").Append (GetCpuHardware ());

		//Memory
		sb.Append ("&Memory=").Append (SystemInfo.systemMemorySize);
		
		//GLRender
		sb.Append ("&GLRender=").Append (SystemInfo.graphicsDeviceName);
		
		//GLVersion
		sb.Append ("&GLVersion=").Append (SystemInfo.graphicsDeviceVersion);
		
		//DeviceId
		sb.Append ("&DeviceId=").Append (common.GetDeviceId2());
		
		//QZone App ID (응용 프로그램 등록 SNS 퀵 소셜 네트워킹 플랫폼, 제공 된 초기 응용 프로그램 대응 bundle ID의 앱 ID)
		sb.Append ("&vGameAppid=").Append (AppId);
		
		//RegChannel
		sb.Append ("&RegChannel=").Append (FenretoS.GetRegisterChannelId());
	}
	
	/// <summary>
	/// Cpu 하드웨어 정보를 반환한다.
	/// </summary>
	/// <returns>
	/// 하드웨어 정보를 반환한다
	/// </returns>
	public string GetCpuHardware ()
	{
		StringBuilder sb = new StringBuilder ();
		sb.Append (SystemInfo.processorType);
		// Example: a type "ARMv7" with 4 cores gives "ARMv7|4core".
		sb.AppendFormat ("|{0}core", SystemInfo.processorCount);
		return sb.ToString ();
	}
	
	/// <summary>
	/// SNS 플로우.
	/// </summary>
	/// <param name='flow'>
	/// 플로우 타입
	/// </param>
	public override void SNSFlow (SNS_FLOW flow)
	{
		// With no log server configured the flow step is silently dropped and nothing is sent.
		if (string.IsNullOrEmpty (ServerInfo.LogServerURL) == true) {
			return;
		}
		
		StringBuilder sb = new StringBuilder ();
		// Fields are joined by "|" in a fixed order, so their order must not change; values
		// holding "|" would shift the fields after them.
		sb.Append ("SnsFlow|"); //log command keyword, ""대문자,소문자 구별""
		sb.Append (1).Append ("|"); //바인드섹션오픈 id(appid)
		sb.Append (TimeUtil.CurrentTime).Append ("|"); //Base Time in Second, 요청 당시 시간(UTC)
		sb.Append (AppId).Append ("|"); //QZone App ID, 응용 프로그램 등록 SNS 퀵 소셜 네트워킹 플랫폼, 제공 된 초기 응용 프로그램 대응 bundle ID의 앱 ID
		sb.Append ((Application.platform == RuntimePlatform.IPhonePlayer) ? 0 : 1).Append ("|"); //PlatID (iOS = 0, Android = 1)
		sb.Append (0).Append ("|"); //SNSId (SNS 타입)
		sb.Append (OpenId).Append ("|"); //openId
		sb.Append (1).Append ("|"); //OpenPlatform (TGW = 0, OpenAPI = 1, WX = 2)
		sb.Append (1).Append ("|"); //PayType (0=USD;1=SpendMoney;2=SpendProduct)
		sb.Append ((int)flow).Append ("|"); //FlowStep (00 (starting point)  값은 sns_flow.h 참조
		// The last field has no trailing separator, unlike all the others.
		sb.Append ("0"); //FlowRes (0 successful return FlowErrCode (conversion request is not successful code)
		
		SendLog (sb.ToString ());
	}
	
	/// <summary>
	/// 패킷을 만들때 기본 정보를 추가한다.
	/// </summary>
	/// <param name='packeInfo'>
	/// 기본 정보
	/// </param>
	public override void AddDefaultPacketParameter (ref string param)
	{
		// Each parameter checks for "?" afresh, so the first one added to a bare path starts the
		// query and later ones use "&". Example: "a" becomes "a?PlatID=1&vopenid=…".
		param += string.Format ("{0}PlatID={1}", (param.LastIndexOf ("?") < 0)?"?":"&", (Application.platform == RuntimePlatform.IPhonePlayer) ? 0 : 1);
		param += string.Format ("{0}vopenid={1}", (param.LastIndexOf ("?") < 0)?"?":"&", OpenId);
	}
	
	/// <summary>
	/// UDP로 로그를 전송한다.
	/// </summary>
	/// <param name='log'>
	/// 전송할 로그 문자
	/// </param>
	void SendLog (string log)
	{
		try {
			byte[] bufferToSend = new byte[1024];
			
			//www 동사용 금지
			UdpClient client = new UdpClient (ServerInfo.LogServerURL, ServerInfo.LogServerPort);
			
			// The log is sent as UTF-16 little-endian, so each character costs two bytes; the
			// earlier 1024 byte buffer is replaced, not filled.
			bufferToSend = System.Text.Encoding.Unicode.GetBytes (log);
			// A single datagram carries the whole log; UDP gives no delivery or order guarantee.
			client.Send (bufferToSend, bufferToSend.Length);
			// Close is skipped if Send throws, leaving the client open.
			client.Close ();
		} catch (Exception ex) {
			// Any send failure is only logged, so logging never interrupts the game flow.
			Debug.LogError (ex, LogFilter.SYSTEM);
		}
	}
	
#region UI Control

	/// <summary>
	/// 상점 보너스 문자열 노출? 여부를 반환한다.
	/// </summary>
	/// <returns>
	/// true: 상점 보너스 노출,
	/// false: 상점 보너스를 화면에서 사용하지 않을때
	/// </returns>
	public override bool IsShowVipGradeGoods ()
	{
		return true;
	}
  
	/// <summary>
	/// 상점 보너스 문자열을 사용할 지 여부를 반환한다.
	/// </summary>
	/// <returns>
	/// ture:사용, false:사용안함
	/// </returns>
	public override bool IsShopBonusString ()
	{
		return true;
	}
	
	/// <summary>
	/// 다국어 지원이 가능한 플러그인을 사용? 여부를 반환한다.
	/// </summary>
	/// <returns>
	/// true: 다국어 지원이 가능한 플러그인을 사용할때,
	/// false: 다국어 지원이 가능한 플러그인을 지원하지 않을때
	/// </returns>
	public override bool IsMultiLanguageEnable ()
	{
		return false;
	}
	
	/// <summary>
	/// GrowReport 라이브러리 사용 여부를 반환 한다.
	/// </summary>
	/// <returns>
	/// true: GrowReport 라이브러리 사용,
	/// false: GrowReport 라이브러리 미사용
	/// </returns>
	public override bool IsGrowReportEnable ()
	{
		return false;
	}
	
#region OTP Login related functions

	/// <summary>
	/// QQ 로그인 여부를 반환한다.(기기 연동 정보)
	/// </summary>
	/// <returns>
	/// true:로그인 했음,
	/// false: 안했음
	/// </returns>
	public override bool IsQQConnected ()
	{
		// Only a non-empty QQ channel id counts as logged in.
		return !string.IsNullOrEmpty(FenretoS.GetChannelId(PluginsFenretoS.Channel.QQ));
	}

	/// <summary>
	/// 위쳇 로그인 여부를 반환한다.(기기 연동 정보)
	/// </summary>
	/// <returns>
	/// true:로그인 했음,
	/// false: 안했음
	/// </returns>
	public override bool IsWechatConnected ()
	{
		return !string.IsNullOrEmpty(FenretoS.GetChannelId(PluginsFenretoS.Channel.WeChat));
	}
	
#endregion
	
	/// <summary>
	/// 페이스북 선택 사용을 지원할 지 여부를 반환한다.
	/// </summary>
	/// <returns>
	/// true: 선택 사용 지원,
	/// false: 선택 사용 BM 미지원
	/// </returns>
	public override bool IsFacebookUsable ()
	{
		return false;
	}

	/// <summary>
	/// Push 알림이 설정되어 있는 지 여부을 반환한다.
	/// </summary>
	/// <returns>
	/// true: 설정되어 있음,
	/// false: 사용자가 Push 알림을 수신하지 않도록 가능
	/// </returns>
	public override bool IsPushAllowed ()
	{
		// Absent the stored value, the default of 1 makes push allowed; only 0 turns it off.
		return (PlayerPrefs.GetInt ("USE_PUSH", 1) == 0) ? false : true;
	}
	
	/// <summary>
	/// 서버 선택 기능 제공 여부에 따른 결과 값을 반환한다.
	/// </summary>
	/// <returns>응답 결과 값 (true : 서버 선택 기능 제공,  false : 서버 선택 기능 제외)</returns>
	public override bool IsChannelChangeEnable ()
	{
		return false;
	}

	/// <summary>
	/// GameCenter 로그인 여부를 반환한다.(기기 연동 정보)
	/// </summary>
	/// <returns>
	/// true:로그인 했음,
	/// false: 안했음
	/// </returns>
	public override bool IsGameCenterConnected ()
	{
		return false;
	}
	
	/// <summary>
	/// 구글플러스 로그인 여부를 반환한다.(기기 연동 정보)
	/// </summary>
	/// <returns>
	/// true:로그인 했음,
	/// false: 안했음
	/// </returns>
	public override bool IsGooglePlusConnected ()
	{
		return false;
	}
	
	/// <summary>
	/// Push 기능에 Fenreto(C2DM)을 사용할 지 여부를 반환한다.
	/// </summary>
	/// <returns>
	/// true: Fenreto(C2DM) push를 사용할 때
	/// false: 기기에 내장된 푸시 기능을 사용할 때
	/// </returns>
	public override bool IsFenretoPushUsed ()
	{
		return false;
	}
	
	/// <summary>
	/// 게임 코드를 반환한다.
	/// </summary>
	/// <returns>
	/// 게임 코드 문자열
	/// </returns>
	public override string GetGameCode ()
	{
		return "ffighttc";
	}
	
	/// <summary>
	/// 게임 정보 패널을 구성한다.
	/// </summary>
	/// <param name='panel'>
	/// UIGameInfoPanel 구성 설정을 위한 매개변수
	/// <see cref="ConfigUIGameInfoPanel"/>
	/// </param>
	public override void ConfigUIGameInfoPanel (ConfigUIGameInfoPanel panel)
	{
		base.ConfigUIGameInfoPanel (panel);
		
		// The base panel setup must run first; this then shows the channel section.
		panel.tencent.SetActive (true);
		// The suffix is appended to the text the base call set, so the order of these two steps
		// matters.
		panel.versionLabel.text += "c";
		panel.pidLabel.cachedGameObject.SetActive (false);
	}
#endregion
}
