using UnityEngine;
using System;
using static Plugins;

/// <summary>
/// Global 빌드는 PlatformType으로 처리하고, CN쪽은 ServiceType으로 처리해준다.
/// </summary>

/// <summary>
/// Global 전용 서비스
/// </summary>
public class ServiceGlobal : Service
{
	/// <summary>
	/// FenretoPluginUnity에 체크 하는데 KR 한정임.
	/// (KR은 약관을 서버에서 받아오도록 하고, KR 약관에 동의하는 것으로 처리함)
	/// </summary>
	public override bool IsTermsOfKRServiceApplied ()
	{
		// The result depends wholly on the plugin's Korean terms check; nothing else is consulted
		// here.
		return FenretoS.IsUsableTermsOfUse_Kr();
	}
	
	/// <summary>
	/// 구독 해지 처리여부
	/// 결제 API 쪽에서 1.8.9 부터 처리됨.
	/// (안드로이드에는 Buy 함수에서 해당 기능이 1.8.9 부터 포함된 버전으로 테스트 함)
	/// </summary>
	public override bool IsSubscriptionWithdrawalEnable ()
	{
		// True only when both the device country is KR and the UI language code is exactly "ko"; a
		// Korean device in another language gets false.
		return (FenretoS.IsCountryKR() && LocalizationModule.GetLanguageCode().Equals("ko")) ? true : false;
	}
	
	/// <summary>
	/// 상품 리스트 다운로드 처리여부
	/// </summary>
	public override bool IsSkuListEnable ()
	{
		return true;
	}
	
	/// <summary>
	/// 리소스 요청 연결 주소 우선순위 처리 여부
	/// </summary>
	public override bool IsGameResourceBundleUsed ()
	{
		return true;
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
		
		// Runs after the base setup so the global panel stays visible whatever the base did.
		panel.gl.SetActive (true);
	}
}
