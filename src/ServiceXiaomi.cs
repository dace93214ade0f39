using static Plugins;
using UnityEngine;

/// <summary>
/// Xiaomi 전용 서비스
/// </summary>
public class ServiceXiaomi : Service
{
	/// <summary>
	/// 서비스 타입을 반환한다.
	/// </summary>
	/// <returns>
	/// 서비스 타입
	/// </returns>
	public override TYPE GetType ()
	{
		return TYPE.CN_XIAOMI;
	}

	/// <summary>
	/// 1차 로그인 폼을 생성한다.
	/// </summary>
	/// <param name='form'>
	/// WWW에 사용할 폼 인스턴스
	/// </param>
	public override void PreLogin (ref WWWForm form)
	{
		//xiaomiSessionID
		form.AddField ("xiaomiSessionID", FenretoS.GetXiaomiSessionId());

		//xiaomiRID
		form.AddField ("xiaomiRID", FenretoS.GetPushRegistrationId());
		
		//nmPID
		form.AddField ("nmPID", FenretoS.GetPlayerId());
	}
	
	/// <summary>
	/// 2차 로그인 전송 문자열을 전달한다.
	/// </summary>
	/// <param name='sb'>
	/// WWW에 사용할 StringBuilder 인스턴스
	/// </param>
	public override void Login (ref System.Text.StringBuilder sb)
	{
		//xiaomiSessionID
		sb.Append ("&xiaomiSessionID=").Append (FenretoS.GetXiaomiSessionId());
		
		//xiaomiRID
		sb.Append ("&xiaomiRID=").Append (FenretoS.GetPushRegistrationId());
	}

	/// <summary>
	/// 로비 기본 메뉴판을 보일지 여부를 결정한다.
	/// </summary>
	/// <param name='menu'>
	/// Menu.
	/// </param>
	/// <param name='bShow'>
	/// If set to <c>true</c> b show.
	/// </param>
	public override void ShowLobbyBaseMenu (LobbyBaseMenu menu, bool bShow)
	{
		// Each button is checked first because a menu may not have it, so a missing button is
		// skipped rather than throwing.
		if (menu.btnRefreshPackage)
		{
			menu.btnRefreshPackage.SetActive (bShow);
		}
		
		if (menu.btnVIP)
		{
			menu.btnVIP.SetActive (bShow);
		}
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
	/// Grow & itasoft advertising event를 표시하기 위한 버튼 활성화 여부를 반환한다.
	/// </summary>
	/// <returns>
	/// true: 활성화,
	/// false: 비활성화
	/// </returns>
	public override bool IsShowOffEnable ()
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
	/// Crittercism 라이브러리 사용 여부를 반환 한다.
	/// </summary>
	/// <returns>
	/// true: Crittercism 라이브러리 사용,
	/// false: Crittercism 라이브러리 미사용
	/// </returns>
	public override bool IsCrittercismEnable ()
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
	
	/// <summary>
	/// CoSDK 로그인 여부를 반환한다.(기기 연동 정보)
	/// </summary>
	/// <returns>
	/// true:로그인 했음,
	/// false: 안했음
	/// </returns>
	public override bool IsCosdkConnected ()
	{
		return false;
	}
	
	/// <summary>
	/// 샤오미 로그인 여부를 반환한다.(기기 연동 정보)
	/// </summary>
	/// <returns>
	/// true:로그인 했음,
	/// false: 안했음
	/// </returns>
	public override bool IsXiaomiConnected ()
	{
		// Only a non-empty channel id counts as logged in; a null or empty id means not connected.
		return !string.IsNullOrEmpty(FenretoS.GetChannelId(PluginsFenretoS.Channel.XIAOMI));
	}
	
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
	/// Push 알림이 설정되어 있는 지 여부을 반환한다.
	/// </summary>
	/// <returns>
	/// true: 설정되어 있음,
	/// false: 사용자가 Push 알림을 수신하지 않도록 가능
	/// </returns>
	public override bool IsPushAllowed ()
	{
		// Push stays allowed unless the stored value is 0; with nothing stored the default of 1
		// applies.
		return (PlayerPrefs.GetInt ("USE_PUSH", 1) == 0) ? false : true;
	}	
	
	/// <summary>
	/// 게임 코드를 반환한다.
	/// </summary>
	/// <returns>
	/// 게임 코드 문자열
	/// </returns>
	public override string GetGameCode ()
	{
		// This channel returns an empty game code, unlike the other services.
		return string.Empty;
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
	/// 게임 정보 패널을 구성한다.
	/// </summary>
	/// <param name='panel'>
	/// UIGameInfoPanel 구성 설정을 위한 매개변수
	/// <see cref="ConfigUIGameInfoPanel"/>
	/// </param>
	public override void ConfigUIGameInfoPanel (ConfigUIGameInfoPanel panel)
	{
		// Base setup runs first so the changes below override it.
		base.ConfigUIGameInfoPanel (panel);
		
		panel.gl.SetActive (true);
		// The suffix is appended to the version text the base call set.
		panel.versionLabel.text += "m";
		panel.couponBtn.SetActive (true);
		// The panel is moved down by 45 units, which suits the coupon button and the id label
		// shown with it.
		panel.gl.transform.localPosition = new Vector3 (0, -45f, 0);
		panel.xiaomiUidLabel.gameObject.SetActive (true);
		// The label shows the plugin's player id as is; an empty id leaves only the prefix.
		panel.xiaomiUidLabel.text = "Mi ID : " + FenretoS.PlayerId;
	}
}
