/*
 * Drives the account section of a settings screen: it shows which sign-in channels are linked,
 * starts link and unlink requests through Plugins.FenretoS, and guides the player when a channel
 * is already tied to another player or to none. A link attempt goes from an OnClick handler
 * through ShowProgress to the plugin, then to OnConnectToChannel or OnConnectToChannelFailed. The
 * failure path can open ConfigUIAccountPopup, whose buttons call back by method name into the
 * SelectChannelConnectOption_ handlers, which end in OnSelectChannelConnectOption. oldPid, oldLv
 * and oldNick carry the other player's data between these steps, and currentOption keeps the last
 * chosen option for ChangeAccountOk. Each time the panel is enabled it also fills in the nickname,
 * shield level and experience, main hero and VIP display.
 */
using UnityEngine;

public class ConfigUIAccountPanel : MonoBehaviour
{
	public GameObject	googlePlusBase;
	public GameObject	googlePlusDetail;
	public GameObject	gameCenterBase;
	public GameObject	gameCenterDetail;

	public UIButton		btnFacebook;
	public UIButton		btnGameCenter;
	public UIButton		btnGooglePlus;
	public UIButton		btnLogout;

	public UILabel		fbLabel;
	public UILabel		googlePlusLabel;
	public UILabel		noticeLabel;
	public UILabel		nickLabel;
	public UILabel		shieldLvLabel;
	public UILabel		shieldExpLabel;
	public UIProgressBar shieldExpGauge;
	public UILabel		shieldExpRatioLabel;
	public UIButton		vipButton;
	public UILabel		vipLabel;
	public UILabel		vipGaugeLabel;
	public UIProgressBar vipGauge;
	public GameObject googleVideoButton;
	public UISprite googlePanelSprite;
	public UIButton mainHeroChangeBtn;
	public UITexture mainHero;
	public GameObject mainHeroTier2;
	
	/// <summary>
	/// Level and nickname of the player already tied to the channel; GetAccountInfoOk resets them
	/// to 1 and empty before each read, and the load and update prompts show them.
	/// </summary>
	private int oldLv = 1;
	private string oldNick = string.Empty;
	/// <summary>
	/// Player id taken from playerId in the failure text; ChangeAccount gets it as the second id on
	/// load and as the first id on cancel.
	/// </summary>
	private string oldPid = string.Empty;
	/// <summary>
	/// Set when OpenGameCenter opens the game center app and cleared on resume in
	/// OnApplicationPause; it is protected so subclasses can read it.
	/// </summary>
	protected bool isGameCenterOpened_;

	protected bool showConnectFailPopup_ = true;	// 기본은 커넥트 실패시 팝업을 띄우지만 팝업을 안띄우고 싶을 경우를 대비해서 추가
	/// <summary>
	/// Last option reported to OnSelectChannelConnectOption; ChangeAccountOk branches on it, so it
	/// must be set before ChangeAccountOk runs.
	/// </summary>
	PluginsFenretoS.ChannelConnectOption currentOption; 
	/// <summary>
	/// Sets the default layout, then adjusts it per service type. CN_XIAOMI, CN_MSDK and CN_COSDK
	/// hide the Google Plus block and the Facebook row, and CN_IOS hides only the Facebook row. The
	/// logout button is shown only for CN_MSDK and CN_COSDK.
	/// </summary>
	protected virtual void Awake()
	{
		googlePlusBase.SetActive(true);
		googlePlusDetail.SetActive(false);
		gameCenterBase.SetActive(false);
		
		this.UpdateGoogleVideoButton();

		switch (Global.service.GetType())
		{
		case Service.TYPE.CN_XIAOMI:
			if (btnLogout != null)
				btnLogout.gameObject.SetActive(false);
			googlePlusBase.SetActive(false);
			if (null != fbLabel)
				fbLabel.cachedTransform.parent.gameObject.SetActive(false);
			break;

		case Service.TYPE.CN_MSDK:
		case Service.TYPE.CN_COSDK:
			if (btnLogout != null)
				btnLogout.gameObject.SetActive(true);
			googlePlusBase.SetActive(false);
			if (null != fbLabel)
				fbLabel.cachedTransform.parent.gameObject.SetActive(false);
			break;

		case Service.TYPE.CN_IOS:
			if (btnLogout != null)
				btnLogout.gameObject.SetActive(false);
			if (null != fbLabel)
				fbLabel.cachedTransform.parent.gameObject.SetActive(false);
			break;

		default:
			if (btnLogout != null)
				btnLogout.gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Runs every time the panel is shown, so link state and account info are refreshed each time
	/// rather than kept from Awake.
	/// </summary>
	protected virtual void OnEnable()
	{
		UpdateConnectState();

		SetAccountInfo();
	}

	protected virtual void OnApplicationPause(bool pause)
	{
		// Only a resume (pause false) is handled. For global builds the Google Plus channel data
		// is dropped when that channel is no longer connected, and then link state is redrawn.
		if (pause == false)
		{
			if (Global.service.IsGlobal() == true && Global.service.IsGooglePlusConnected() == false)
				Global.me.ClearChannelData(PluginsFenretoS.Channel.GooglePlus);

			isGameCenterOpened_ = false;

			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.SHIELDLEVEL_CHANGED));

			UpdateConnectState();

			// Delayed with Invoke so that ShowProgress, through CancelInvoke, can drop this hide
			// if a new request starts within the 3 seconds.
			Invoke("HideProgress", 3f);
		}
	}
	
	/// <summary>
	/// CancelInvoke removes every pending Invoke on this behaviour, including a delayed
	/// HideProgress, so an old timer cannot close the progress indicator of a new request.
	/// </summary>
	protected void ShowProgress(bool bShow)
	{
		CancelInvoke();
		if (bShow)
			Global.progress.Show();
		else
			Global.progress.Hide();
	}
	
	void HideProgress()
	{
		Global.progress.Hide();
	}
		
	/// <summary>
	/// Toggles the link: connects when Facebook is not linked and disconnects when it is. Progress
	/// stays up until a result handler calls ShowProgress(false).
	/// </summary>
	public virtual void OnClickFacebook()
	{
		ShowProgress(true);
		if (Plugins.FenretoS.isFacebookConnected == false)
			Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.Facebook, gameObject);
		else
			Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.Facebook, gameObject);
	}

	// 구글플러스 또는 QQ 연동버튼 핸들러
	public virtual void OnClickGooglePlus()
	{
		// 구글플러스인 경우 
		ShowProgress(true);
		if (Global.service.IsGooglePlusConnected() == false)
		{
			Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
		}
		else
		{
			Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
		}
	}
	
	/// <summary>
	/// Acts only when not yet linked. With a game center id present it links through the plugin and
	/// shows progress; without one it opens the game center app and shows no progress.
	/// </summary>
	public virtual void OnClickGameCenter()
	{
		if (Global.service.IsGameCenterConnected() == false)
		{
			if(string.IsNullOrEmpty(Plugins.FenretoS.GetGameCenterId()) == false)
			{
				ShowProgress(true);
				Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GameCenter, gameObject);
			}
			else
			{
				OpenGameCenter();
			}
		}
	}
	
	protected void OpenGameCenter()
	{
		isGameCenterOpened_ = true;
		Application.OpenURL("gamecenter:");
	}
	
	public void OnClickLeaderboard()
	{
		Plugins.GameCenter.ShowLeaderboards();
	}
	
	public void OnClickAchievement()
	{
		Plugins.GameCenter.ShowAchievements();
	}

	public void OnClickQuest()
	{
		Plugins.GameCenter.ShowQuests();
	}
	
	/// <summary>
	/// The overlay opens only when recording is enabled and both file and stream capture modes are
	/// available. Capabilities are queried and the state listener is registered before the overlay
	/// is shown.
	/// </summary>
	public void OnClickRecord()
	{
		if ( Plugins.GameCenter.IsRecordEnable() == false )
			return;
		
		if ( Plugins.GameCenter.IsCaptureAvailableFileMode() == true ) {
			if ( Plugins.GameCenter.IsCaptureAvailableStreamMode() == true ) {
				Plugins.GameCenter.GetCaptureCapabilities();
				
				Plugins.GameCenter.RegisterCaptureOverlayStateChangedListener();
				
				Plugins.GameCenter.ShowCaptureOverlay();
			} 
		}
		else {
			Plugins.GameCenter.IsCaptureAvailableStreamMode();
		}
	} 
	
	
	protected virtual void OnConnectToChannel()
	{
		ShowProgress(false);
		UpdateConnectState();
		
		Global.popup.ShowOk(Localization.Get("LB_ACCOUNT_CONNECTED"));
	}
	
	/// <summary>
	/// Reads result from the JSON failure text. NEW_CHANNELID offers to create a link, or calls
	/// OnNetworkFailed on Android CN. USED_CHANNELID stores the other player's id and either loads
	/// at once (Android CN) or first fetches that account's level and nickname. Any other result
	/// shows a failure popup or calls OnNetworkFailed.
	/// </summary>
	protected void OnConnectToChannelFailed(string text)
	{
		ShowProgress(false);
		UpdateConnectState();
		
		Debug.LogError("[OnConnectToChannelFailed] " + text, LogFilter.SYSTEM);	
		// Empty text stops here, after the state refresh, and no popup is shown.
		if (string.IsNullOrEmpty(text)) return;

		int result = 0;
		// TryParse leaves result at 0 when the field is missing or not numeric.
		int.TryParse(JsonUtil.GetValue(text, "result"), out result);
	
		if (result == PluginsFenretoS.CONNECT_CHANNEL_OPTION_NEW_CHANNELID)
		{
			// 신규생성
			if (Global.service.IsAndroidCN() == true)
			{
				OnNetworkFailed();
			}
			else
			{
				// Yes leads to the create confirmation and cancel to
				// SelectChannelConnectOption_Cancel; both are called by name on this gameObject.
				Global.GetPrefab<ConfigUIAccountPopup>().Show(Localization.Get("LB_ACCOUNT_NEW"), Localization.Get("BTN_ACCOUNT_CREATE"), gameObject, "SelectChannelConnectOption_Create_Confirm", "SelectChannelConnectOption_Cancel");
			}
		}
		else if (result == PluginsFenretoS.CONNECT_CHANNEL_OPTION_USED_CHANNELID)
		{
			// Load
			if (Global.service.IsAndroidCN() == true)
			{
				oldPid = JsonUtil.GetValue(text, "playerId");
				SelectChannelConnectOption_Load();
			}
			else
			{
				oldPid = JsonUtil.GetValue(text, "playerId");
				// The account lookup for oldPid comes before the load prompt, so GetAccountInfoOk
				// can show the other player's level and nickname.
				Global.packetTransfer.GetAccountInfo(gameObject, oldPid);
			}
		}
		else
		{
			if(showConnectFailPopup_)
			{
				string message = Localization.Get("LB_ACCOUNT_CONNECT_FAILED");

				try
				{
					// The extra text key is built from the tried channel code and the result, so
					// result 5 gives a key ending in _5. The text is appended only when that key
					// exists, and any exception keeps the generic message.
					string messageKey = string.Format("LB_ACCOUNT_CONNECT_{0}_{1}", Plugins.FenretoS.tryConnectChannelCode, result);
					if(Localization.Exists(messageKey) == true)
					{
						message += Localization.Get(messageKey);
					}
				}
				catch(System.Exception)
				{
				}

				// OnNetworkFailed runs once the player closes this popup. When
				// showConnectFailPopup_ is false it runs at once instead.
				Global.popup.ShowOk(message, gameObject, "OnNetworkFailed");
			}
			else
			{
				OnNetworkFailed();
			}
		}
	}

	/// <summary>
	/// Scans every property token: sLv sets the level, and nick is Base64-decoded into the
	/// nickname. Missing fields keep 1 and empty, and the load prompt is shown even for empty text.
	/// </summary>
	private void GetAccountInfoOk(string text)
	{
		oldLv = 1;
		oldNick = string.Empty;

		if ( !string.IsNullOrEmpty(text) )
		{
			LitJson.JsonReader reader = new LitJson.JsonReader(text);
			while ( reader.Read() )
			{
				if ( JsonUtil.IsPropertyToken(reader) == false )
					continue;
				
				string tocken = JsonUtil.GetPropertyName(reader);
				if ( tocken.Equals("sLv") )
					oldLv = JsonUtil.GetValueInt(reader);
				else if ( tocken.Equals("nick") )
					oldNick = CryptUtil.Base64Decode(JsonUtil.GetValue(reader, false));
			}
		}

		// 기존에 연결된 ID로 다시 로그인 해야하는지 선택 
		Global.GetPrefab<ConfigUIAccountPopup>().Show(
			string.Format(Localization.Get("LB_ACCOUNT_USED"), string.Format(Localization.Get("COMMON_LV"), oldLv), oldNick),
			Localization.Get("BTN_ACCOUNT_LOAD"),
			this.gameObject,
			"SelectChannelConnectOption_Load_Confirm",
			"SelectChannelConnectOption_Cancel"
			);
	}

	/// <summary>
	/// After a load it clears local data and returns to the title once the popup closes. After a
	/// cancel it refreshes link state and calls the subclass hook. Any other option does nothing
	/// here.
	/// </summary>
	private void ChangeAccountOk()
	{
		switch (currentOption)
		{
            //예전에 등록된 ID 수준의 데이터를 불러온다
            case PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION:  
                ResetLocalData();
                Global.popup.ShowOk(Localization.Get("LB_ACCOUNT_LOADED"),gameObject, "LoadTitle"); 
				break;
            case PluginsFenretoS.ChannelConnectOption.CANCEL: 
                UpdateConnectState(); 
                OnSelectChannelOk();
				break;
        }
    }

	/// <summary>
	/// CN_MSDK and CN_XIAOMI expire the session with LoadTitle, and CN_COSDK expires it with Quit.
	/// Every other service only refreshes link state.
	/// </summary>
	void OnDisconnectFromChannel()
	{
		ShowProgress(false);

		switch (Global.service.GetType())
		{
		case Service.TYPE.CN_MSDK:
			{
				// 3. ExpireSession을 통해 계정을 로그아웃 합니다.
				Plugins.FenretoS.ExpireSession(false, "LoadTitle");
			}
			break;

		case Service.TYPE.CN_XIAOMI:
			{
				// 2) ExpireSession을 통해 계정을 로그아웃 합니다.
				Plugins.FenretoS.ExpireSession(false, "LoadTitle");
			}
			break;

		case Service.TYPE.CN_COSDK:
			{
				Plugins.FenretoS.ExpireSession(false, "Quit");
			}
			break;

		default:
			{
				UpdateConnectState();
			}
			break;
		}
	}

	/// <summary>
	/// On Android CN a failed unlink leaves the labels as they are; other services refresh them.
	/// </summary>
	void OnDisconnectFromChannelFailed(string error)
	{
		ShowProgress(false);

		if (Global.service.IsAndroidCN() == false)
		{
			UpdateConnectState();
		}
	}

	/// <summary>
	/// Sets the link labels and enables or disables every account button together, all off while
	/// isChaoticMulti is true. The notice shows only when ConfigUI reports no linked channel.
	/// </summary>
	protected virtual void UpdateConnectState()
	{
		// global 버전은 FB 연동에 대한것이 다르다 하므로 분기한다.
		if (Plugins.FenretoS.isFacebookConnected)
			fbLabel.text = Localization.Get("BTN_OPTION_CONNECTED");         
		else
			fbLabel.text = Localization.Get("BTN_OPTION_NOTCONNECTED");
		
		if (Global.service.IsGooglePlusConnected())
		{
			googlePlusLabel.text = Localization.Get("BTN_OPTION_CONNECTED");
			googlePlusDetail.SetActive(true);
		}
		else
		{
			googlePlusLabel.text = Localization.Get("BTN_OPTION_NOTCONNECTED");
			googlePlusDetail.SetActive(false);
		}


		if (LevelPlayData.isChaoticMulti() == true)
		{
			if (btnFacebook != null)
				btnFacebook.isEnabled = false;
			if (btnGooglePlus != null)
				btnGooglePlus.isEnabled = false;
			if (btnGameCenter != null)
				btnGameCenter.isEnabled = false;
			if (btnLogout != null)
				btnLogout.isEnabled = false;
		}
		else
		{
			if (btnFacebook != null)
				btnFacebook.isEnabled = true;
			if (btnGooglePlus != null)
				btnGooglePlus.isEnabled = true;
			if (btnGameCenter != null)
				btnGameCenter.isEnabled = true;
			if (btnLogout != null)
				btnLogout.isEnabled = true;
		}

		noticeLabel.gameObject.SetActive(!Global.GetPrefab<ConfigUI>().IsChannelConnected());
	}
	
	void UpdateGoogleVideoButton()
	{
		if ( null != googleVideoButton ) {
			// The video button shows only when recording is enabled and the server turns Google
			// video recording on.
			googleVideoButton.SetActive(Plugins.GameCenter.IsRecordEnable() == true && ServerInfo.ActiveGoogleVideoRecording);
		}
		if ( null != googlePanelSprite ) {
			if ( null != googleVideoButton ) {
				// The panel width follows the video button: 483 when the button is shown, 366 when
				// hidden. If there is no button, the width is left unchanged.
				googlePanelSprite.width = googleVideoButton.activeSelf ? 483 : 366;
			}
		}
	}
#region 계정 선택 팝업 activity 들
	/// <summary>
	/// Sends CANCEL to the plugin. Progress stays up until OnSelectChannelConnectOption or its
	/// failure handler hides it.
	/// </summary>
	protected virtual void SelectChannelConnectOption_Cancel()
	{
		Global.progress.Show();
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CANCEL, gameObject);
	}

	/// <summary>
	/// Each _Confirm step asks again in an OK/cancel popup whose OK calls the matching step by
	/// name; no method name is given for cancel.
	/// </summary>
	void SelectChannelConnectOption_Update_Confirm()
	{
		string messageKey = "LB_ACCOUNT_CONNECT_CAUTION1";
		string msg = string.Format(Localization.Get(messageKey), string.Format(Localization.Get("COMMON_LV"), oldLv), oldNick);
		Global.popup.ShowOkCancel(msg, gameObject, "SelectChannelConnectOption_Update", string.Empty);
	}

	/// <summary>
	/// Each final step hides the account popup, shows progress and sends its option to the plugin.
	/// </summary>
	void SelectChannelConnectOption_Update()
	{
		Global.GetPrefab<ConfigUIAccountPopup>().Hide();
		Global.progress.Show();
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION, gameObject);
	}

	void SelectChannelConnectOption_Create_Confirm()
	{
		string messageKey = "LB_ACCOUNT_CONNECT_CAUTION3";
		string msg = string.Format(Localization.Get(messageKey), string.Format(Localization.Get("COMMON_LV"), Global.me.ShieldLevel), Global.me.nick);
		Global.popup.ShowOkCancel(msg, gameObject, "SelectChannelConnectOption_Create", string.Empty);
	}

	void SelectChannelConnectOption_Create()
	{
		Global.GetPrefab<ConfigUIAccountPopup>().Hide();
		Global.progress.Show();
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION, gameObject);
	}

	void SelectChannelConnectOption_Load_Confirm()
	{
		// The caution naming the current player's level and nickname appears only when that player
		// is already linked; otherwise loading starts at once.
		if (Global.me.isConnected)
		{
			string messageKey = "LB_ACCOUNT_CONNECT_CAUTION2";
			string msg = string.Format(Localization.Get(messageKey), string.Format(Localization.Get("COMMON_LV"), Global.me.ShieldLevel), Global.me.nick);
			Global.popup.ShowOkCancel(msg, gameObject, "SelectChannelConnectOption_Load", string.Empty);
		}
		else
		{
			SelectChannelConnectOption_Load();
		}
	}

	void SelectChannelConnectOption_Load()
	{
		Global.GetPrefab<ConfigUIAccountPopup>().Hide();
		Global.progress.Show();
		Plugins.FenretoS.SelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION, gameObject);
	}
#endregion
	
	/// <summary>
	/// CREATE clears local data and returns to the title. LOAD calls ChangeAccount with the
	/// plugin's PlayerId, then oldPid, and CANCEL passes the same two ids in reverse order. UPDATE
	/// keeps the current data, requests the channel profile, refreshes state, reports to game
	/// services and calls the subclass hook.
	/// </summary>
	protected virtual void OnSelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption option)
	{
		Global.progress.Hide();
		currentOption = option;
		switch (currentOption)
		{
			case PluginsFenretoS.ChannelConnectOption.CREATE_CHANNEL_CONNECTION: // 연동 데이터 새로 생성
				ResetLocalData();
				Global.popup.ShowOk(Localization.Get("LB_ACCOUNT_CREATED"), gameObject, "LoadTitle");
                break;
			case PluginsFenretoS.ChannelConnectOption.LOAD_CHANNEL_CONNECTION: // 기존 연동된 데이터를 보여줌
				Global.packetTransfer.ChangeAccount(gameObject, Plugins.FenretoS.PlayerId, oldPid);
                break;
			case PluginsFenretoS.ChannelConnectOption.UPDATE_CHANNEL_CONNECTION: // 기존 데이터에 연동데이터를 겹쳐 씀
				Plugins.FenretoS.RequestChannelProfile(Plugins.FenretoS.channelCode);
				UpdateConnectState();
				UpdateChannelConnection();
				OnSelectChannelOk();
                break;
			case PluginsFenretoS.ChannelConnectOption.CANCEL: // 취소
				Global.packetTransfer.ChangeAccount(gameObject,  oldPid, Plugins.FenretoS.PlayerId);
                break;
		}
	}
	protected virtual void OnSelectChannelConnectOptionFailed(string error)
	{
		Debug.LogError("OnSelectChannelConnectOptionFailed : " + error, LogFilter.SYSTEM);	
		Global.progress.Hide();
		// Every failure here returns to the title once the popup is closed.
		Global.popup.ShowOk(Localization.Get("LB_ACCOUNT_CONNECT_FAILED"), gameObject, "LoadTitle");
		UpdateConnectState();
	}
	
	/// <summary>
	/// Empty hook for subclasses, called after an UPDATE choice and in ChangeAccountOk after a
	/// CANCEL.
	/// </summary>
	protected virtual void OnSelectChannelOk()
	{

	}


	void UpdateChannelConnection()
	{
		// Achievements and leaderboards are reported only for Google Plus or Game Center, but the
		// registration event is logged for every channel.
		if ( Plugins.FenretoS.channelCode == PluginsFenretoS.Channel.GooglePlus ||
			 Plugins.FenretoS.channelCode == PluginsFenretoS.Channel.GameCenter ) {
			Global.me.ReportAchievements();
			Global.me.ReportLeaderboards();
		}

		//페북 Event 추가
		Plugins.thirdparty.FBLogEvent(PluginsThirdParty.FB_EVENT_COMPLETE_REGISTRATION);
	}


	protected void ResetLocalData()
	{
		// Removes only the SEEN_DIALOG preference; it runs before the title reload after a create
		// or a load.
		PlayerPrefs.DeleteKey("SEEN_DIALOG");
	}

	protected virtual void OnNetworkFailed()
	{
	}

	/// <summary>
	/// Null checks let a layout leave out any label. When mainHero is set, mainHeroTier2 and
	/// mainHeroChangeBtn must be set too.
	/// </summary>
	void SetAccountInfo()
	{
		if (null != nickLabel)
		{
			nickLabel.text = Global.me.nick;
		}

		if (null != shieldLvLabel)
		{
			shieldLvLabel.text = string.Format(Localization.Get("COMMON_LV"), Global.me.ShieldLevel);
		}

		if (mainHero != null)
		{
			HeroData mainHeroData = Global.db.GetHeroData(Global.me.mainHeroId);
			if (mainHeroData != null)
			{
				CommonUtil.SetCharacterTexture(mainHero, mainHeroData, false);
				
				mainHeroTier2.SetActive(mainHeroData.IsNewTier);
			}
			else
			{
				mainHero.mainTexture = null;
				
				mainHeroTier2.SetActive(false);
			}
			
			// Changing the main hero is allowed only in the lobby.
			if (CommonUtil.IsInLobby() == true)
			{
				mainHeroChangeBtn.Enable();
			}
			else
			{
				mainHeroChangeBtn.Disable();
			}
		}

		int shieldExp = Global.me.ShieldExp;
		int shieldMaxExp = Global.me.ShieldMaxExp;
		// Max level counts as reached at or above ShieldLevelMax. At max level the gauge reads 0
		// and the ratio label shows the max text instead of numbers.
		bool isMaxLv = Global.me.ShieldLevel >= Global.constant.ShieldLevelMax;

		// 최대레벨이면 exp를 표시하지 않음
		if(isMaxLv == true)
		{
			if (null != shieldExpLabel)
			{
				shieldExpLabel.text = string.Empty;
			}
			if(null != shieldExpRatioLabel)
			{
				shieldExpRatioLabel.text = Localization.Get("LB_MAX_LV");
			}
			if (null != shieldExpGauge)
			{
				shieldExpGauge.value = 0;
			}
		}
		else
		{
			if (null != shieldExpLabel)
			{
				shieldExpLabel.text = string.Format("{0} / {1}", shieldExp, shieldMaxExp);
			}
			if (null != shieldExpGauge)
			{
				shieldExpGauge.value = (float)shieldExp / (float)shieldMaxExp;
			}
			if(null != shieldExpRatioLabel)
			{
				// The percent is floored from the gauge value, so 250 of 1000 exp gives 0.25 and
				// reads 25%, and 0.999 reads 99%.
				shieldExpRatioLabel.text = string.Format("{0}%", Mathf.FloorToInt(shieldExpGauge.value * 100f));
			}	
		}

		SetVipInfo();
	}

	/// <summary>
	/// After the player confirms, CN_XIAOMI and CN_COSDK unlink their own channel. Other services
	/// unlink Channel.WeChat if it is linked, else Channel.QQ, and do nothing when neither is
	/// linked.
	/// </summary>
	public void OnClickLogout() // China
	{
		Global.popup.ShowOkCancel(Localization.Get("LOGOUT_CONFIRM"), delegate ()
		{
			switch (Global.service.GetType())
			{
			case Service.TYPE.CN_XIAOMI:
				{
					Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.XIAOMI, gameObject);
				}
				break;

			case Service.TYPE.CN_COSDK:
				{
					Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.CO, gameObject);
				}
				break;

			default:
				{
					if (Global.service.IsWechatConnected())
					{
						Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.WeChat, gameObject);
					}
					else if (Global.service.IsQQConnected())
					{
						Plugins.FenretoS.DisconnectFromChannel(PluginsFenretoS.Channel.QQ, gameObject);
					}
				}
				break;
			}

		}, null, null);
	}

	void SetVipInfo()
	{
		if (vipButton != null)
		{
			// The VIP button is disabled during play.
			vipButton.isEnabled = !CommonUtil.IsInGame();
		}

		VIPSystem data = Global.me.vipSystem;
		
		if (null != vipLabel)
		{
			vipLabel.text = string.Format(Localization.Get("VIP_SETTING_RANK"), data.Level);
		}
		
		if (null != vipGauge)
		{
			vipGauge.value = (float)data.currentConsumption / (float)data.nextComsumption;
		}
		
		if (null != vipGaugeLabel)
		{
			// At max level the right-hand number is that level's required consumption from the
			// database, not nextComsumption. For example, 300 spent with 500 next shows 300/500
			// and a 0.6 gauge.
			vipGaugeLabel.text = string.Format("{0}/{1}", data.currentConsumption, data.Level == data.LevelMax ? Global.db.GetVipRequiredConsumptionByLevel(data.LevelMax) : data.nextComsumption);
		}
	}

	public void OnClickVIP()
	{
		Global.GetPrefab<VIPBenefitPopup>().Show(true);
		Global.GetPrefab<ConfigUI>().OnClickHide();
	}
	public void OnClickRepresentativeHero()
	{
		Global.GetPrefab<SelectMainCharPopup>().Show();
		Global.GetPrefab<ConfigUI>().OnClickHide();
	}
}
