/*
 * Runs the friend scene, switching among four tab panels: social friends, game friends,
 * recommended friends and SNS invites. Start adapts the tab set to the service type, selects the
 * game friends tab, and then applies any tab that Show requested before Start had finished. The
 * invite handlers check that the target app is installed and send a localized invite message, with
 * the invite URL added for every app except KakaoTalk.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneFriendList : SceneBase<SceneFriendList> 
{
	/// <summary>
	/// The values index the tabs array, so their order must match it; Max stands for no pending
	/// tab.
	/// </summary>
	public enum Tabs : int
	{ 
		FaceBookFriends = 0,
		GameFriends ,
		InviteSns,
		Recommand ,
		Max
	}
	
	public GameObject fbFriends;
	public GameObject gameFriends;
	public GameObject makeFriends;
	public GameObject inviteSnsFriends;
	public GameObject inviteSnsFriends_cn;
	public UIToggle tabQQ;
	public UIToggle tabWeChat;
	public UIToggle[] tabs;

	MakeFriendPanel makeFriendsPanel;

	private bool isStart = false;
	/// <summary>
	/// Tab requested by Show before Start finished; Max means none is pending.
	/// </summary>
	private Tabs reserveStartTab = Tabs.Max;

	void Awake()
	{
		AddScene (SCENE.FriendList);

		if( !makeFriendsPanel )
		{
			makeFriendsPanel = makeFriends.GetComponent<MakeFriendPanel>();
		}
	}
	
	IEnumerator Start()
	{
		switch(Global.service.GetType())
		{
		case Service.TYPE.CN_COSDK:
		case Service.TYPE.CN_XIAOMI:
			tabs[(int)Tabs.FaceBookFriends].gameObject.SetActive(false);
			tabs[(int)Tabs.InviteSns].gameObject.SetActive(false);
			break;
		case Service.TYPE.CN_MSDK:
			{
				tabs[(int)Tabs.FaceBookFriends].gameObject.SetActive(false);
				if( Global.service.IsQQConnected() )
				{
					// For this service, the first tab's slot in the array is replaced by the QQ or
					// WeChat toggle, depending on whether QQ is connected.
					tabs[(int)Tabs.FaceBookFriends] = tabQQ;
					tabQQ.gameObject.SetActive(true);
				}
				else
				{
					tabs[(int)Tabs.FaceBookFriends] = tabWeChat;
					tabWeChat.gameObject.SetActive(true);
				}
				tabs[(int)Tabs.InviteSns].gameObject.SetActive(false);
			}
			break;
		case Service.TYPE.CN_IOS:
			tabs[(int)Tabs.FaceBookFriends].gameObject.SetActive(false);

			// The invite tab is moved to the position of the first tab, which was hidden above.
			CommonUtil.ChangeLocalPosition(tabs[(int)Tabs.InviteSns].gameObject, tabs[(int)Tabs.FaceBookFriends].transform.localPosition);
			break;
		case Service.TYPE.GLOBAL:
			break;
		}
		
		SetDefaultTab();
        	
		if (reserveStartTab != Tabs.Max)
        {
            // Waits for the end of the frame, then selects the reserved tab over the default one
            // and clears the reservation.
            yield return new WaitForEndOfFrame();
            tabs[(int)reserveStartTab].value = true;
            SetActiveTab(reserveStartTab);
            reserveStartTab = Tabs.Max;
        }

		isStart = true;
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		if (isBack == false && opt != null)
		{
            // The option is read as an int tab index; an index outside the array or a hidden tab
            // cancels any reservation.
            var tab = (Tabs)(int)opt;

            if (tabs.Valid((int)tab) && tabs[(int)tab].gameObject.activeSelf)
            {
                // Before Start has finished, the tab is only stored, and Start applies it.
                if (isStart)
                {
                    tabs[(int)tab].value = true;
                    SetActiveTab(tab);
                }
                else
                {
                    reserveStartTab = tab;
                }
            }
            else
            {
                reserveStartTab = Tabs.Max;
            }
        }
	}

	private void SetDefaultTab()
	{
		SetActiveTab(Tabs.GameFriends);
		tabs[(int)Tabs.GameFriends].value = true;
	}

    private void OnEnable()
    {
        if (makeFriendsPanel)
        {
            makeFriendsPanel.UpdateAlram();
        }
    }

    /// <summary>
    /// Resets the toggles and returns to the game friends tab.
    /// </summary>
    private void OnBack()
	{
		CommonUtil.ResetToggles(gameObject);
		SetDefaultTab();
	}

	private void SetActiveTab(Tabs activeTab)
	{
		fbFriends.SetActive(Tabs.FaceBookFriends == activeTab);
		gameFriends.SetActive(Tabs.GameFriends == activeTab);
		makeFriends.SetActive(Tabs.Recommand == activeTab);
		// The global service uses one invite panel and the other services use the _cn panel.
		if(Global.service.IsGlobal())
		{
		inviteSnsFriends.SetActive(Tabs.InviteSns == activeTab);
		}
		else
		{
			inviteSnsFriends_cn.SetActive(Tabs.InviteSns == activeTab);
		}
	}

	public void OnClickTab1()
	{
		SetActiveTab(Tabs.FaceBookFriends);
	}	
	
	public void OnClickTab2()
	{
		SetActiveTab(Tabs.GameFriends);
	}
	
	public void OnClickTab3()
	{
		SetActiveTab(Tabs.Recommand);
	}

	public void OnClickTab4()
	{
		SetActiveTab(Tabs.InviteSns);
	}
	
	public void OnClickInviteWhatsApp()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.WhatsApp))
		{
			Plugins.common.SendTextToWhatsapp(GetInviteMessage(SNS_APP_TYPE.WhatsApp));
		}
		else 
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
		}
	}
	
	public void OnClickInviteTwitter()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Twitter))
		{
			Plugins.common.SendTextToTwitter(GetInviteMessage(SNS_APP_TYPE.Twitter));
		}
		else 
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
		}
	}
	
	public void OnClickInviteWechat()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Wechat))
		{
            Plugins.wechat.SendMessage(GetInviteMessage(SNS_APP_TYPE.Wechat));
        }
		else 
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
		}
	}
	
	public void OnClickInviteLine()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Line))
		{
			Plugins.common.SendTextToLine(GetInviteMessage(SNS_APP_TYPE.Line));
		}
		else 
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
		}
	}
	
	public void OnClickInviteKakao()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.KakaoTalk))
		{
			Plugins.kakao.SendLinkMessage(GetInviteMessage(SNS_APP_TYPE.KakaoTalk), "", 0, 0, "", Localization.Get("SNS_INVITE_GAME_START"), "", "", "");
		}
		else 
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"));
		}
	}

    /// <summary>
    /// Twitter gets its own message text and every other app the shared one; where the URL is
    /// added, it follows two line breaks.
    /// </summary>
    private string GetInviteMessage(SNS_APP_TYPE appType)
    {
        string message;
        switch (appType)
        {
            case SNS_APP_TYPE.Twitter:
                message = Localization.Get("SNS_INVITE_MESSAGE_TWITTER");
            break;
            default:
                message = Localization.Get("SNS_INVITE_MESSAGE");
            break;
        }

        // 카카오톡의 경우에는 txt에 url을 미리 설정했기 때문에 추가하지 않음
        if (appType != SNS_APP_TYPE.KakaoTalk)
        {
            message += "\n\n";
            message += ServerInfo.InviteURL;            
        }

        return message;

    }
}
