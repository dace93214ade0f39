/*
 * Drives the title screen from launch to the lobby. It reads server info, checks the app version
 * and signs in through Plugins.FenretoS. It may then connect a login channel or show the terms
 * popup, before running the patch, fetching notices, pre-logging in and logging in. Most steps
 * hand this gameObject to a plugin, popup or network call, and a handler such as OnSignIn,
 * OnPatchEnded or OnLoginOK carries on. So the flow moves through callbacks, not one method. The
 * flags isLoginProcessing, isConnecting and isChannelConnecting_ stop a second sign-in, connect or
 * channel attempt while one is pending.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class SceneTitle : ConfigUIAccountPanel
{
	/// <summary>
	/// Additional Debug log that output unity editor player log. 
	/// unity editor only.
	/// </summary>
	public LogFilter[] logIncludeFilters;
	/// <summary>
	/// Applied by ConfigureDebugLog together with the include list and logLevel.
	/// </summary>
	public LogFilter[] logExcludeFilters;
	public Debug.LogLevel logLevel = Debug.LogLevel.DEBUG;

	public UILabel labelProgress;
	public UILabel labelVersion;
	public GameObject pnlNickname;
	public UISprite downloadSlider;
	public GameObject subTitle;
	public UITexture bg;
    
public bool runInBackgroundFalse = false;
[Tooltip("EDITOR_USE_CDN 디파인후 사용. CDN 완료후에 이동할씬을 지정")]
public string gotoSceneNameWhenPatchEnded;

	/// <summary>
	/// Guards Connect against re-entry; SignIn and the pre-login and login failure handlers clear
	/// it.
	/// </summary>
	private bool isConnecting;
	/// <summary>
	/// Guards SignIn against re-entry until OnSignIn or OnSignInFailed clears it.
	/// </summary>
	private bool isLoginProcessing;
	/// <summary>
	/// Filled by OnPatchStarted and OnPatchDownloadStarted; the percent math in
	/// OnPatchDownloadProgress treats the current count as 1-based.
	/// </summary>
	private int totalPatchCount;
	private int curPatchCount;
	public GameObject tencentPlatform;
	public GameObject tencentPlatformETC;
	/// <summary>
	/// True while a channel connect is pending. It is set through ShowPlatformButtons or directly
	/// in ConnectToChannel, and while it is true the platform button handlers ignore clicks.
	/// </summary>
	bool isChannelConnecting_;

	/// <summary>
	/// Hides the download bar's parent container until OnPatchStarted shows it. The background
	/// texture loads only when bg is assigned, and base.Awake is not called here.
	/// </summary>
	protected override void Awake()
	{
		LevelLoader.Reset(true);
		downloadSlider.cachedTransform.parent.gameObject.SetActive(false);
		Plugins.common.KeepScreenOn(true);

		if(bg != null)
			bg.mainTexture = Resources.Load("title/title", typeof(Texture)) as Texture;
	}

	void Start()
	{
		Resources.UnloadUnusedAssets();
		ManualResolution.Init();
		
		AudioSource audio = GetComponentInChildren<AudioSource>();
		if (audio != null)
		{
			audio.volume = ConfigUI.BGM;
			audio.Play();
		}
		
		string gameTitle = Localization.Get("GAME_TITLE").Trim();
		// The subtitle is hidden when the key is missing or its text is blank after trimming.
		if(!Localization.Exists("GAME_TITLE") || string.IsNullOrEmpty(gameTitle))
			subTitle.SetActive(false);
		else
		{
			UILabel label = subTitle.GetComponentInChildren<UILabel>();	
			label.text = gameTitle;
		}

		// 버전뒤에 플랫폼구분자 붙임
		string strNameByPlatform = string.Empty;
		
		// Example: bundleVersion 1.2.3 on CN_XIAOMI gives "v1.2.3m" plus a newline. CN_IOS and
		// CN_MSDK share the c suffix, and any other type gets no suffix.
		switch (Global.service.GetType())
		{
		case Service.TYPE.CN_XIAOMI:
			strNameByPlatform = "v" + Plugins.common.bundleVersion + "m\n";
			break;
		case Service.TYPE.CN_COSDK:
			strNameByPlatform = "v" + Plugins.common.bundleVersion + "e\n";
			break;
        case Service.TYPE.CN_IOS:
		case Service.TYPE.CN_MSDK:
			strNameByPlatform = "v" + Plugins.common.bundleVersion + "c\n";
			break;
		default:
			strNameByPlatform = "v" + Plugins.common.bundleVersion + "\n";
			break;
		}
		labelVersion.text = strNameByPlatform;

		CheckServer();
	}

	void Update()
	{
		// Escape also reports the Android back key, so either one asks the platform layer for the
		// exit prompt.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Plugins.common.ShowExit();
		}
	}

	/// <summary>
	/// Returns true when the terms popup was opened, telling the caller to stop. The popup's
	/// confirm callback stores SHOW_AGREEMENT=1 and re-enters NextStepByFenretoSignIn, where this
	/// check now returns false so StartPatch runs.
	/// </summary>
	bool CheckAgreement()
	{
		labelProgress.text = string.Empty;
		
		if(PlayerPrefs.GetInt("SHOW_AGREEMENT", 0) == 0 && Global.service.IsTermsOfKRServiceApplied())
		{
			AbstractSigletonUI<TermsOfUsePopup>.instance.Show((()=>
			{
				PlayerPrefs.SetInt("SHOW_AGREEMENT", 1);
				NextStepByFenretoSignIn();
			}));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Continues after sign-in or a channel connect. Trace: with push in use and no stored
	/// agreement, the popup opens and this returns; after confirm, the second pass reaches
	/// StartPatch. Without push use, the agreement step is skipped.
	/// </summary>
	void NextStepByFenretoSignIn()
	{
		if(!Global.service.IsFenretoPushUsed())
		{
			StartPatch();
		}
		else
		{
			if (CheckAgreement())
			{
				return;
			}

			StartPatch();
		}
	}

	/// <summary>
	/// Uses the locally stored server file when present; otherwise it requests the data through
	/// packetTransfer with this gameObject as receiver.
	/// </summary>
	void CheckServer()
	{
		labelProgress.text = Localization.Get("TITLE2");
		
		string netData = ServerInfo.ReadLocalServerFile();
		
		if(string.IsNullOrEmpty(netData))
		{
			Global.packetTransfer.SetServerData(gameObject);
		}
		else
		{
			SetServerDataOK(netData);
		}
	}

	/// <summary>
	/// A parse failure shows a popup whose buttons name CheckServer for a retry, or Quit. On
	/// success, maintenance stops the flow with its popup, and sign-in starts only when
	/// CheckVersion allows it.
	/// </summary>
	public void SetServerDataOK(string text)
	{
		if (ServerInfo.ParseVersionFile(text))
		{
			if(ServerInfo.Kochava)
				Plugins.thirdparty.InitKochava();
			
			if (!ServerInfo.IsMaintenance)
			{
				if(CheckVersion())
					SignIn();
			}
			else
			{
				Global.popup.ShowUnderMaintenance();
			}
		}
		else
		{
			string message = Localization.Get("ERROR1") + ErrorUtil.ParsingErrorMessage(ExceptionErrorCode.SERVERINFO_PARSING);
			Global.popup.ShowOkCancel(message, gameObject, "CheckServer", "Quit");
		}
	}

	/// <summary>
	/// Returns false when a popup takes over. Example with Min 1.0 and Max 1.2: current 0.9 gets
	/// the forced PATCH11 market popup. Current 1.1 gets the optional PATCH12 popup, whose cancel
	/// continues to SignIn, unless 1.1 is already stored as warned. Current 1.2 passes.
	/// Mathf.Approximately keeps a nearly equal value from counting as lower.
	/// </summary>
	bool CheckVersion()
	{
		float curVersion = ServerInfo.GetVersionFloat(Plugins.common.bundleVersion);
		
		bool minErr = false;
		bool maxErr = false;
		if (!Mathf.Approximately(curVersion, ServerInfo.MinVersion) && curVersion < ServerInfo.MinVersion)
		{
			minErr = true;
		}
		if (!Mathf.Approximately(curVersion, ServerInfo.MaxVersion) && curVersion < ServerInfo.MaxVersion)
		{
			maxErr = true;
		}
		
		if (minErr)
		{
			Global.popup.ShowOk(Localization.Get("PATCH11"), gameObject, "OpenMarket");
			return false;
		}
		else if(VersionLowErrorPopupIsOpenable(curVersion) && maxErr)
		{
			// Stored before the popup opens, so the optional warning appears once per app version.
			PlayerPrefs.SetString("VersionLowError", curVersion.ToString());
			Global.popup.ShowOkCancel(Localization.Get("PATCH12"), gameObject, "OpenMarket", "SignIn");
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Parses the string CheckVersion stored back to a float and compares it with the current
	/// version; a missing key means no warning has been shown yet.
	/// </summary>
	bool VersionLowErrorPopupIsOpenable(float curVersion)
	{
		if(!PlayerPrefs.HasKey("VersionLowError"))
			return true;
		
		float savedVersion = float.Parse(PlayerPrefs.GetString("VersionLowError"));
		
		if(savedVersion == curVersion)
			return false;
		
		return true;
	}

	/// <summary>
	/// CN_COSDK and CN_MSDK need a connected channel before patching. With none, the session is
	/// reset and sign-in restarts; otherwise the platform buttons are hidden, which also sets
	/// isChannelConnecting_. Other service types patch directly.
	/// </summary>
	void StartPatch()
	{
		switch (Global.service.GetType())
		{
		case Service.TYPE.CN_COSDK:
			if(!Global.service.IsCosdkConnected())
			{
				Plugins.FenretoS.ResetSession();
				SignIn();
				return;
			}
			ShowPlatformButtons(false);
			break;
		case Service.TYPE.CN_MSDK:
			if(!Global.service.IsWechatConnected() && !Global.service.IsQQConnected())
			{
				Plugins.FenretoS.ResetSession();
				SignIn();
				return;
			}
			ShowPlatformButtons(false);
			break;
		}

		labelProgress.text = Localization.Get("PATCH1");
		SingletonMono_DestoryType<PatchSystem>.Instance.StartPatch(gameObject);
	}

	/// <summary>
	/// Shows the download bar at zero and stores the file total used by the percent math.
	/// </summary>
	void OnPatchStarted(int totalFileCount)
	{
		totalPatchCount = totalFileCount;
		downloadSlider.cachedTransform.parent.gameObject.SetActive(true);
		downloadSlider.fillAmount = 0;

		Global.nmlog.PatchStart();
	}

	/// <summary>
	/// After the patch, config options are reset and ban words and localization reloaded, then the
	/// flow moves on to notices.
	/// </summary>
	void OnPatchEnded()
	{
		Global.nmlog.PatchEnd();

		downloadSlider.cachedTransform.parent.gameObject.SetActive(false);

		if (PlayerPrefs.GetInt("PATCH_ENDED", 0) == 0)
		{
			PlayerPrefs.SetInt("PATCH_ENDED", 1);
		}

		ConfigUI.ResetOptions();

 
		BanWordData.Load();
		Localization.Reload();
		
		labelProgress.text = string.Empty;
        
		GetNotice();
	}

	/// <summary>
	/// The retry button names StartPatch; the other names LoadTitle.
	/// </summary>
	void OnPatchFailed()
	{
		print("OnPatchFailed");
		labelProgress.text = string.Empty;
		Global.popup.ShowOkCancel(Localization.Get("PATCH2"), gameObject, "StartPatch", "LoadTitle");
	} 

	void OnPatchDownloadStarted(int curFileCount)
	{
		curPatchCount = curFileCount;
	}

	void OnPatchDownloadEnded(int curFileCount)
	{
	}

	void OnPatchDownloadFailed()
	{
		labelProgress.text = string.Empty;
		Global.popup.ShowOkCancel(Localization.Get("PATCH4"), gameObject, "StartPatch", "LoadTitle");
	}

	/// <summary>
	/// Spreads each file's 0..1 progress over that file's equal share of 100. Example: with 4
	/// files, file 2 at 0.5 gives a share of 25 and Lerp(25, 50, 0.5) = 37.5, shown as "37.50" with
	/// fill 0.375. At 100 or more the label switches to PATCH6.
	/// </summary>
	void OnPatchDownloadProgress(float progress)
	{
		float oneFile = 100.0f / (totalPatchCount);
		float percent = Mathf.Lerp(oneFile * (curPatchCount - 1), oneFile * curPatchCount, progress);

		if(percent < 100)
			labelProgress.text = string.Format(Localization.Get("PATCH3"), string.Format("{0:#0.00}", percent));
		else
			labelProgress.text = Localization.Get("PATCH6");
  
		downloadSlider.fillAmount = percent * 0.01f;
	}

	/// <summary>
	/// progress runs 0..1, so 0.42 shows as 42.00.
	/// </summary>
	void OnPatchLoadProgress(float progress)
	{
		labelProgress.text = string.Format(Localization.Get("PATCH5"), string.Format("{0:#0.00}", progress * 100));
	}

	void OnClearText()
	{
		labelProgress.text = string.Empty;
	}

    /// <summary>
    /// Clears isConnecting and user data so a fresh sign-in follows; the guard keeps a second call
    /// from starting another sign-in while one is pending.
    /// </summary>
    void SignIn()
	{
		if (isLoginProcessing)
		{
			return;
		}
		isLoginProcessing = true;
		
		isConnecting = false;
		Global.userMgr.Clear();

		labelProgress.text = Localization.Get("TITLE1");
		Global.progress.Show();

		Plugins.FenretoS.SignIn(gameObject);
	}

	/// <summary>
	/// If ConnectToChannel returns true, a channel flow has started and its handlers continue
	/// later; false goes straight on to the agreement and patch steps.
	/// </summary>
	void OnSignIn()
	{  
		Global.progress.Hide();
		isLoginProcessing = false;
		labelProgress.text = string.Empty;

		if (!ConnectToChannel())
		{
			NextStepByFenretoSignIn();
		}
	}

	/// <summary>
	/// The global flag makes AppStart log only once, even if the title runs again.
	/// </summary>
	void GetNotice()
	{
		Global.packetTransfer.GetNotice(gameObject);

		if (!Global.BeAppStartedAndSignIn)
		{
			Global.BeAppStartedAndSignIn = true;
			Global.nmlog.AppStart();
		}
	}

	/// <summary>
	/// The promotion view is shown only when it is enabled and a scene is reserved by custom URL;
	/// in the dev zone it is delayed 3 s. Otherwise Connect runs at once; OnViewOpened connects
	/// after the view.
	/// </summary>
	public void OnGetNoticeOk(string text)
	{
		if (ServerInfo.content.SHOW_PROMOTIONVIEW)
		{
			if((int)Global.sceneMgr.reserveSceneByCustomURL != 0)
			{
				if (ServerInfo.Zone == "dev")
					Invoke("ShowPromotionView", 3f);
				else
					ShowPromotionView();
			}
			else
			{
				Connect();
			}
		}
		else
		{
			Connect();
		}
	}

	void ShowPromotionView()
	{
		Plugins.FenretoS.ShowPromotionView(gameObject, 1);
	}



	/// <summary>
	/// A numeric code equal to the channel-connection-modified constant takes the cancel path of
	/// the channel option flow. Any other code, numeric or not, gets an error popup offering SignIn
	/// again or Quit.
	/// </summary>
	void OnSignInFailed(string error)
	{
		Global.progress.Hide();
		isLoginProcessing = false;
		
		int nError;
		if(int.TryParse(error, out nError))
		{
			if(nError == PluginsFenretoS.CONNECT_CHANNEL_OPTION_CHANNEL_CONNECTION_MODIFIED)
			{
				SelectChannelConnectOption_Cancel();
			}
			else
			{
				string message = Localization.Get("ERROR1") + ErrorUtil.SignInErrorMessage(error);
				Global.popup.ShowOkCancel(message, gameObject, "SignIn", "Quit");
			}
		}
		else
		{
			string message = Localization.Get("ERROR1") + ErrorUtil.SignInErrorMessage(error);
			Global.popup.ShowOkCancel(message, gameObject, "SignIn", "Quit");
		}
		
		Debug.LogError("OnSignInFailed : " + error, LogFilter.SYSTEM);
	}

	void OnViewOpened()
	{
		Connect();
	}

	/// <summary>
	/// Android CN must first wait for the channel sign-in result; other types pre-login at once.
	/// </summary>
	void Connect()
	{
		labelProgress.text = string.Empty;
		
		if (isConnecting)
		{
			return;
		}
		isConnecting = true;
		
		labelProgress.text = Localization.Get("TITLE4");

		if(Global.service.IsAndroidCN())
		{
			// Started by name, so renaming ConnectWaitRoitine breaks this call.
			StartCoroutine("ConnectWaitRoitine");
		}
		else
		{
			Global.packetTransfer.PreLogin(gameObject);
		}
	}

	/// <summary>
	/// Polls once per frame while the result is WAIT, for at most about 10 s of Time.time. OK leads
	/// to pre-login. A timeout or any other result resets the session and restarts sign-in, which
	/// also clears isConnecting.
	/// </summary>
	IEnumerator ConnectWaitRoitine()
	{
		float oldTime = Time.time;
		while(Plugins.FenretoS.channelSignedInResult == PluginsFenretoS.ChannelSignInResult.WAIT)
		{
			if(Time.time - oldTime < 10)
				yield return 0;
			else 
				break;
		}

		if(Plugins.FenretoS.channelSignedInResult == PluginsFenretoS.ChannelSignInResult.OK)
			Global.packetTransfer.PreLogin(gameObject);
		else
		{
			Plugins.FenretoS.ResetSession();
			SignIn();
		}
	}

	void OnRetryPreLogin()
	{
		Connect();
	}

	/// <summary>
	/// Clearing PLATFORM_LOGIN makes the next ConnectToChannel try the default channel connect
	/// again. The two listed codes get the same market popup as a too-old version.
	/// </summary>
	void OnPreLoginFail(string error)
	{
		isConnecting = false;

		if(error.Equals("invalid-playerID"))
		{
			PlayerPrefs.SetInt("PLATFORM_LOGIN", 0);
		}

		if(error.Equals("E0050044") || error.Equals("E0050045"))
		{
			Global.popup.ShowOk(Localization.Get("PATCH11"), gameObject, "OpenMarket");
		}
		else	// 치명적 에러 양산할수 있음. 최대한 넣지 말것!!!.
		{
			Global.popup.ShowError4(error);
		}
	}

	/// <summary>
	/// CN_COSDK also passes the nick, shield level, VIP level and cash to the channel before the
	/// read-notice request.
	/// </summary>
	public void OnLoginOK(string text)
	{
		if(Global.service.GetType() == Service.TYPE.CN_COSDK)
		{
			Plugins.FenretoS.SetRoleInfo(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.CO),
			                                     Global.me.nick,
			                                     Global.me.ShieldLevel.ToString(),
			                                     Global.me.vipSystem.Level.ToString(),
			                                     Global.me.Cash.ToString());
		}
		
		Global.packetTransfer.GetReadNoticeList(gameObject);
	}

	/// <summary>
	/// One listed code gets the market popup, another triggers the security check; any other code
	/// shows the error popup.
	/// </summary>
	public void OnLoginFail(string error)
	{
		isConnecting = false;
		
		if("E0050006" == error)
		{
			Global.popup.ShowOk(Localization.Get("PATCH11"), gameObject, "OpenMarket");
		}
		else if("E0050040" == error)
		{
			Plugins.security.DetectAppFalsification();
		}
        else	// 치명적 에러 양산할수 있음. 최대한 넣지 말것!!!.
		{
			Global.popup.ShowError4(error);
		}
	}

	public void OnGetReadNoticeListOk(string text)
	{
		MoveToLobby();
	}

	public void OnGetReadNoticeListFail(string error)
	{
		Global.popup.ShowError4(error);
	}

	/// <summary>
	/// Players who have not cleared tutorial stage 1 go to the tutorial stage instead of the lobby.
	/// </summary>
	void MoveToLobby()
	{
		Plugins.FenretosIAP.GetRemainTransactions(true);

		labelProgress.text = Localization.Get("TITLE_START");
		Global.me.SetDeckState(Deck.STATE.DEFAULT);

		if(Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.CLEAR_STAGE_1))
			StartCoroutine("LoadLevel");
		else
			Global.Tutorial.LoadStage();

		Global.nmlog.LoadingEnd();
	}

	/// <summary>
	/// The short wait lets the activity indicator appear before the DB load runs on this thread.
	/// The reserved scene is used once, then reset to None.
	/// </summary>
	IEnumerator LoadLevel()
	{
		Plugins.common.ShowActivityIndicator(true);
		yield return new WaitForSeconds(0.3f);

		Global.db.LoadDB();
		Global.db.CheckDataValidation();
		Global.sceneMgr.LoadLobby(Global.sceneMgr.reserveSceneByCustomURL);
		Global.sceneMgr.reserveSceneByCustomURL = SCENE.None;
	}

	/// <summary>
	/// Being Conditional, calls take effect only where UNITY_EDITOR is defined. Null filter arrays
	/// are skipped.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void ConfigureDebugLog()
	{
		Debug.logLevel = logLevel;
		
		// Filters
		if (logIncludeFilters != null)
		{
			foreach (LogFilter filter in logIncludeFilters)
			{
				Debug.AddIncludeFilter(filter);
			}
		}
		
		if (logExcludeFilters != null)
		{
			foreach (LogFilter filter in logExcludeFilters)
			{
				Debug.AddExcludeFilter(filter);
			}
		}
	}

	/// <summary>
	/// Empty override, so the base panel's OnEnable work does not run here; OnApplicationPause and
	/// UpdateConnectState below do the same for theirs.
	/// </summary>
	protected override void OnEnable()
	{
	}

	/// <summary>
	/// Returns true when a connect flow has started and the caller must wait. CN_XIAOMI connects
	/// directly with progress shown; CN_COSDK and CN_MSDK show platform buttons for the player to
	/// pick. Other types try the default channel only on first run: PLATFORM_LOGIN is set to 1
	/// before the attempt, so later runs skip it unless a pre-login failure clears the key.
	/// </summary>
	bool ConnectToChannel()
	{
		showConnectFailPopup_ = false;

		switch (Global.service.GetType())
		{
		case Service.TYPE.CN_XIAOMI:
			if (!Global.service.IsXiaomiConnected())
			{
				ShowProgress(true);	// Have to hide progress when connected.
				 
				isChannelConnecting_ = true;
				Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.XIAOMI, gameObject);
				return true;
			}
			break;
		case Service.TYPE.CN_COSDK:
			if(!Global.service.IsCosdkConnected())
			{
				ShowPlatformButtons(true);
				return true;
			}
			break;
		case Service.TYPE.CN_MSDK:
			if(!Global.service.IsWechatConnected() && !Global.service.IsQQConnected())
			{
				ShowPlatformButtons(true);
				return true;
			}
			break;
		default:
			if(PlayerPrefs.GetInt("PLATFORM_LOGIN", 0) == 0)
			{
				PlayerPrefs.SetInt("PLATFORM_LOGIN", 1);
				if (!Global.service.IsGooglePlusConnected())
				{
					ShowProgress(true);	// Have to hide progress when connected.
					
					isChannelConnecting_ = true;
					Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.GooglePlus, gameObject);
					return true;
				}
			}
			break;
		}
		
		return false;
	}

	protected override void OnApplicationPause(bool pause)
	{
	}

	/// <summary>
	/// On a successful connect: stops the button timeout on Android CN, hides progress, records
	/// that the first login is done and continues.
	/// </summary>
	protected override void OnConnectToChannel()
	{
		if(Global.service.IsAndroidCN())
		{
			CancelInvoke();
		}
		ShowProgress(false);
		PlayerPrefs.SetInt("PLATFORM_LOGIN", 1);
		NextStepByFenretoSignIn();
	}

	protected override void SelectChannelConnectOption_Cancel()
	{
		base.SelectChannelConnectOption_Cancel();
	}

	/// <summary>
	/// With no connect pending, the flow just continues. With one pending, Android CN drops the
	/// timeout, resets local data and continues; other types defer to the base handler.
	/// </summary>
	protected override void OnSelectChannelConnectOption(PluginsFenretoS.ChannelConnectOption option)
	{
		if (!isChannelConnecting_)
		{
			Global.progress.Hide();
			NextStepByFenretoSignIn();
		}
		else
		{
			if(Global.service.IsAndroidCN())
			{
				CancelInvoke();
				Global.progress.Hide();
				ResetLocalData();
				NextStepByFenretoSignIn();
			}
			else
			{
				base.OnSelectChannelConnectOption(option);
			}
		}
	}

	protected override void UpdateConnectState()
	{
	}

	protected override void OnSelectChannelOk()
	{
		CancelInvoke();
		NextStepByFenretoSignIn();
	}

	/// <summary>
	/// Android CN restarts sign-in with a fresh session; other types continue without the channel.
	/// </summary>
	protected override void OnNetworkFailed()
	{
		if(Global.service.IsAndroidCN())
		{
			CancelInvoke();
			Plugins.FenretoS.ResetSession();
			SignIn();
		}
		else
		{
			NextStepByFenretoSignIn();
		}
	}

	/// <summary>
	/// Each platform button starts a channel connect and schedules CancelWeChatLogin in 15 s, which
	/// shows the buttons again unless something cancels it first. Clicks are ignored while a
	/// connect is pending.
	/// </summary>
	public void OnClickWeChat()
	{
		if(isChannelConnecting_)
			return;

		ShowPlatformButtons(false);
		Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.WeChat, gameObject);
		Invoke("CancelWeChatLogin", 15);
	}

	public void OnClickQQ()
	{
		if(isChannelConnecting_)
			return;

		ShowPlatformButtons(false);
		Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.QQ, gameObject);
		Invoke("CancelWeChatLogin", 15);
	}

	public void OnClickETC()
	{
		if(isChannelConnecting_)
			return;

		ShowPlatformButtons(false);
		Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.CO, gameObject);
		Invoke("CancelWeChatLogin", 15);
	}

	private void CancelWeChatLogin()
	{
		ShowPlatformButtons(true);
	}

	/// <summary>
	/// CN_COSDK uses the second button group and other types the first. Visible buttons mean no
	/// connect is pending, so isChannelConnecting_ is set to the inverse of bShow.
	/// </summary>
	private void ShowPlatformButtons(bool bShow)
	{
		switch(Global.service.GetType())
		{
		case Service.TYPE.CN_COSDK:
			tencentPlatformETC.SetActive(bShow);
			break;
		default:
			tencentPlatform.SetActive(bShow);
			break;
		}
		
		isChannelConnecting_ = !bShow;
	}

	/// <summary>
	/// Shadows the parameterless MonoBehaviour.CancelInvoke for calls in this class. Those calls
	/// stop only the pending CancelWeChatLogin, not other Invokes such as ShowPromotionView.
	/// </summary>
	void CancelInvoke()
	{
		CancelInvoke("CancelWeChatLogin");
	}
}
