/*
 * Game info panel of the settings screen. In Start it lets the service configure it; when the gl
 * group is active, it then hides the notice button, shows the player id and lays the active
 * buttons out in a grid. Other handlers open plugin views, web pages and the community page, and
 * copy the player id. The version label gains the build time after more than three clicks, and the
 * count resets when the panel is disabled.
 */
using UnityEngine;
using System;
using System.Text;

public class ConfigUIGameInfoPanel : MonoBehaviour
{
	public GameObject	gl;
	public GameObject	tencent;
	public GameObject	etc;

	public GameObject 	noticeBtn;
	public GameObject 	couponBtn;
	public GameObject 	guideBtn;
	public GameObject 	communityBtn;

	public UILabel		versionLabel;
	public UILabel		pidLabel;
	public UILabel		xiaomiUidLabel;
	
	public GameObject[] buttonList;
	
	int versionClickNum;
	
	bool viewBuildTime
	{
		get
		{
			// True from the fourth click on.
			return versionClickNum > 3;
		}
	}
	
	void Start()
	{
		Global.service.ConfigUIGameInfoPanel(this);
		
		if(communityBtn)
		{
			communityBtn.SetActive(ServerInfo.content.COMMUNITY_BTN);
		}
		
		if (gl.activeSelf) {
			noticeBtn.SetActive(false);
			
			pidLabel.text = Localization.Get("LB_OPTION_PID") + " " + Plugins.FenretoS.GetPlayerId();
			
			int cnt = 0;
			// Inactive buttons take no grid slot, so the active ones pack together.
			for(int i = 0; i < buttonList.Length; i++) {
				if(buttonList[i].activeSelf == false) continue;
				
				// Three buttons per row, 420 apart starting at x = -420, with each row 110 lower
				// starting at y = 40. For example, the fifth active button (cnt 4) goes to (0,
				// -70).
				buttonList[i].transform.SetLocalPosition(cnt % 3 * 420 - 420, -(int)(cnt / 3) * 110 + 40);
				cnt++;
			}
		}
	}

	void OnDisable()
	{
		// Because the count resets here, the build time needs four more clicks each time the panel
		// is shown again.
		versionClickNum = 0;
	}

	public void OnClickNotice()
	{
		Plugins.FenretoS.ShowNoticeView(2);
	}
	
	public void OnClickCS()
	{
		Plugins.FenretoS.ShowCSView();
	}
	//유저 쿠폰받기 화면
	public void OnClickCoupon()
	{
		Plugins.FenretoS.ShowCouponView();
	}
	public void OnClickGuide()
	{
		Plugins.FenretoS.ShowGuideView();
	}

	public void OnClickTerms()
	{
		Plugins.common.OpenWebWithTitle(ServerInfo.terms_of_service, string.Empty, Localization.Get("LB_OPTION_TERMS"));
	}

	public void OnClickPrivacy()
	{
		Plugins.common.OpenWebWithTitle(ServerInfo.privacy_policy, string.Empty, Localization.Get("LB_OPTION_PRIVACY"));
	}

	public void OnClickCafe()
	{
		StringBuilder url = new StringBuilder();
		url.Append(ServerInfo.CafeURL);
		
		// Query parameters are appended only when the URL already contains a query string; a URL
		// without a question mark opens unchanged.
		if (url.ToString().Contains("?"))
		{
			url.Append("&gameToken=").Append(Plugins.FenretoS.gameToken);
			url.Append("&gameCode=").Append(Global.service.GetGameCode());
			url.Append("&playerId=").Append(Plugins.FenretoS.PlayerId);
		}
		
		Application.OpenURL(url.ToString());

		Global.nmlog.CommunityOpen();
	}

	public void OnClickCopyPid()
	{
		// 플랫폼 API로 처리
		Plugins.common.CopyToClipboard(Plugins.FenretoS.GetPlayerId());
		Global.popup.ShowOk(Localization.Get("LB_OPTION_COPY_OK"));
	}

	public void OnClickCopyXiaomiUid()
	{
		// 플랫폼 API로 처리
		Plugins.common.CopyToClipboard(Plugins.FenretoS.PlayerId);
		Global.popup.ShowOk(Localization.Get("LB_OPTION_COPY_OK"));
	}
	
	public void OnClickTencent1()
	{
		Application.OpenURL("http://game.qq.com/contract.shtml");
	}

	public void OnClickTencent2()
	{
		Application.OpenURL("http://mff.qq.com");
	}

	public void OnClickTencent3()
	{
		Application.OpenURL("http://game.qq.com/contract.shtml");
	}

	public void OnClickTencent4()
	{
		Application.OpenURL("http://www.tencent.com/en-us/zc/privacypolicy.shtml");
	}

	public void OnClickTencent5()
	{
		Application.OpenURL("http://www.tencent.com/en-us/zc/termsofservice.shtml");
	}

	public void OnClickTencent6()
	{
		Application.OpenURL(ServerInfo.CafeURL);

		Global.nmlog.CommunityOpen();
	}

	public void UpdateVersion()
	{
		versionLabel.text = Localization.Get("LB_OPTION_VERSION") + " " + Plugins.common.bundleVersion;
		
		if (viewBuildTime)
		{
			// The build time comes from a buildtime text resource and is added only when that
			// resource exists and is not empty.
			TextAsset buildTime = Resources.Load<TextAsset>("buildtime");
			if (buildTime != null && !string.IsNullOrEmpty(buildTime.text))
			{
				versionLabel.text += string.Format("({0})", buildTime.text);
			}
		}
	}

	public void OnClickVersion()
	{
		versionClickNum++;
		UpdateVersion();
	}
}
