/*
 * Talks to the game server for login, mail, hero upgrades, stage starts and arena matches, and is
 * attached to a scene object as a MonoBehaviour. Each request method builds a query string (or,
 * for PreLogin, a form) and passes it to Global.www together with the names of a success and a
 * failure callback as strings. The handlers below parse the JSON reply into Global.me and other
 * global stores, log through Global.nmlog, and report back to the calling scene through
 * NotifyResult. Extra per-request values travel in the hashtable of the returned WWWData and are
 * read back from result.data. Login runs in a fixed chain: PreLogin, then PreLoginOK, which stores
 * svrToken and the packet key and calls Login, then LoginOK, which starts the heartbeat.
 * rematchArenaCost carries state from a rematch request to its reply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class PacketTransfer : MonoBehaviour
{
	/// <summary>
	/// Holds the "apkToken" value from the PreLogin reply. Login passes it through
	/// Plugins.security.GetCertValue, so PreLoginOK must have run first or Login sends the value
	/// derived from the empty string.
	/// </summary>
	private string svrToken = string.Empty;
	private bool chaoticRevive;
	/// <summary>
	/// Holds the price of a paid arena rematch from RenewalMatchingArena until its reply arrives. A
	/// null value means the rematch was free. Both RenewalMatchingArenaOk and
	/// RenewalMatchingArenaFail clear it, and a second request sent before a reply overwrites it.
	/// </summary>
	private RewardData rematchArenaCost;
	private bool isPurchaseProgress;
	private long temp_;

	public PacketTransfer()
	{
	}

	/// <summary>
	/// Drops the first character and parses the rest as a base-10 integer, so "E12" logs 12. Text
	/// that is not digits after the first character makes Convert.ToInt32 throw, and an empty
	/// string makes Remove throw.
	/// </summary>
	public void ShowError( string err )
	{
		err = err.Remove( 0, 1 );
		int no = Convert.ToInt32( err );
		Debug.LogError( "[E] ERROR CODE :" + no, LogFilter.NETWORK );
	}

	/// <summary>
	/// Hands the downloaded patch-list text to PatchSystem, which parses it.
	/// </summary>
	public void onDownloadPatchList( WWWResult result )
	{
		PatchSystem.Instance.onDownloadPatchList( result.text );
	}

	public void SetServerData( GameObject scene )
	{
		// Builds the URL from the patch base URL and the server-info file path. The reply goes to
		// SetServerDataOK, and no failure callback name is given.
		Global.www.Get( PatchSystem.url + ServerInfo.GetServerFilePath(), scene, "SetServerDataOK", string.Empty, true, 0, false, 20f, true, false );
	}

	public void SetServerDataOK( WWWResult result )
	{
		// Forwards the raw server-info text to the requesting scene under the same message name.
		NotifyResult( result.scene, "SetServerDataOK", result.text );
	}

	public void GetNotice( GameObject scene )
	{
		// Requests the notice list in the client's current language;
		// LocalizationModule.GetLanguageCode supplies the "lang" value.
		StringBuilder param = new StringBuilder();
		param.Append( "GetNotice?" );
		param.Append( "lang=" );
		param.Append( LocalizationModule.GetLanguageCode() );
		Global.www.Get( param.ToString(), scene, "GetNoticeOk", "GetNoticeFail", true, 0, false, 20f, true, false );
	}

	public void GetNoticeOk( WWWResult result )
	{
		try
		{
			// Scans every token of the reply, and only the "desc" property feeds the mail notice
			// list, using WWWUtil.recentNow as the reference time. A parse exception is only
			// logged, so the scene below is notified in both cases.
			LitJson.JsonReader r = new LitJson.JsonReader( result.text );
			while (r.Read())
			{
				if (JsonUtil.IsPropertyName( r, "desc" ))
				{
					Global.me.myMail.ParseNoticeList( r, WWWUtil.recentNow );
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError( "[E] GetNoticeOk exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
		}

		NotifyResult( result.scene, "OnGetNoticeOk", result.text );
	}

	public void GetNoticeFail( WWWResult result )
	{
		// Reports a failure under the success message name "OnGetNoticeOk", so the scene goes on
		// the same way whether or not the notices loaded.
		NotifyResult( result.scene, "OnGetNoticeOk", result.text );
	}
	#region PreLogin/Login

	public void PreLogin( GameObject scene )
	{
		// Refreshes a missing player id once and reports the new value before reading it. If the
		// refresh still leaves the id empty, the check below stops the login.
		if (Plugins.FenretoS.hasPlayerId == false)
		{
			Plugins.FenretoS.RefreshPlayerId();
			Debug.SendCrittercism( string.Format( "invalid-playerID! refreshPlayerId:" + Plugins.FenretoS.PlayerId ) );
		}

		string playerId = Plugins.FenretoS.PlayerId;
		if (string.IsNullOrEmpty( playerId ))
		{
			// Without a player id no form is built; the scene gets "OnPreLoginFail" with the text
			// "invalid-playerID".
			Debug.LogError( "[E] PreLogin pid is null:", LogFilter.NETWORK );
			NotifyResult( scene, "OnPreLoginFail", "invalid-playerID" );
			return;
		}

		// preLogin 시작
		WWWForm form = new WWWForm();
		// Counts the fields added so far, so the log in the catch block shows which call threw.
		// For example, step 2 means cID and dID were added and the gameToken line threw.
		int step = 0;

		try
		{
			form.AddField( "cID", playerId );
			step++;

			form.AddField( "dID", Plugins.common.GetDeviceId2() );
			step++;

			form.AddField( "gameToken", Plugins.FenretoS.gameToken );
			step++;
			form.AddField( "platform", Plugins.common.platform );
			step++;
			form.AddField( "ver", Plugins.common.bundleVersion );
			step++;
			form.AddField( "lang", LocalizationModule.GetLanguageCode() );
			step++;
			form.AddField( "country", Plugins.FenretoS.GetCountryCode() );
			step++;
			form.AddField( "ds", CommonUtil.IsDaylightSavingTime() ? 1 : 0 );
			step++;
			form.AddField( "client_ip", Plugins.common.ipAddress );
			step++;
			form.AddField( "srvPush", Plugins.FenretoS.allowGamePush ? 1 : 0 ); // 1-Request ON, 0-Request OFF
			step++;
			form.AddField( "de", UnityEngine.SystemInfo.deviceModel );
			step++;

			// Lets Global.service add its own fields to the form by reference before the form is
			// posted.
			Global.service.PreLogin( ref form );
			step++;
			Global.www.PostSSL( ServerInfo.SslURL + "PreLogin", form, scene, "PreLoginOK", "PreLoginFail" );
			step++;
		}
		catch (Exception e)
		{
			// Any exception while building or sending the form is reported to the scene as
			// "invalid-response", together with the logged step count.
			Debug.LogError( "[E] PreLogin exception:" + e + " step:" + step, LogFilter.NETWORK );
			Debug.LogException( e );
			NotifyResult( scene, "OnPreLoginFail", "invalid-response" );
		}
	}

	public void PreLoginOK( WWWResult result )
	{
		// Keeps the untouched reply, because result.text below is overwritten by the "err" value
		// or by "invalid-response". The Login-limit-over branch re-reads this copy.
		string rawText = result.text;
		try
		{
			bool isNew = false;
			string pktsh = null;
			string sessClient = null;
			LitJson.JsonReader r = new LitJson.JsonReader( result.text );
			while (r.Read())
			{
				if (JsonUtil.IsPropertyToken( r ))
				{
					string name = JsonUtil.GetPropertyName( r );
					if (name.Equals( "uID" )) Global.me.userId = JsonUtil.GetValueLong( r );
					else if (name.Equals( "nextKey" )) 
					{
						// Stores the key the server sends in "nextKey" on CryptUtil.
						CryptUtil.nextPacketKey = JsonUtil.GetValue( r, false );
					}
					else if (name.Equals( "err" )) result.text = JsonUtil.GetValue( r, false );
					else if (name.Equals( "sessID" ))
					{
						Global.me.sessionId = JsonUtil.GetValue( r, false );
						// A session id longer than 25 characters carries an 8-character tail. The
						// tail is cut off into pktsh and the rest is kept as the session id; a
						// 30-character value leaves a 22-character session id. Ids of 25
						// characters or fewer are kept whole and give no pktsh.
						if (Global.me.sessionId.Length > 25)
						{
							pktsh = Global.me.sessionId.Substring( Global.me.sessionId.Length - 8 );
							Global.me.sessionId = Global.me.sessionId.Substring( 0, Global.me.sessionId.Length - 8 );
						}
					}
					else if (name.Equals( "cID" ))
					{
						// A cID shorter than 8 characters makes Substring throw; the catch block
						// then turns the whole reply into "invalid-response".
						string pid0 = JsonUtil.GetValue( r, false );
						// The tail of pid0, from pid0.Length - 8 onward, becomes the second half
						// of the packet key.
						sessClient = pid0.Substring( pid0.Length - 8 );
					}
					else if (name.Equals( "optData" ))
					{
						// Hands the server-stored settings string to ConfigUI.
						ConfigUI.LoadString_Controls_Graphics_Performace( JsonUtil.GetValue( r, false ) );
					}
					else if (name.Equals( "isNew" ))
					{
						// Any nonzero value marks a newly created account.
						isNew = JsonUtil.GetValueInt( r ) == 0 ? false : true;
					}
					else if (name.Equals( "apkToken" ))
					{
						svrToken = JsonUtil.GetValue( r, false );
					}
				}
			}

			if (pktsh != null && sessClient != null)
			{
				// The packet key is set only when both halves arrived: 8 characters from the
				// session id followed by 8 from the cID, 16 in all. If either half is missing, the
				// existing key stays.
				CryptUtil.packetKey = pktsh + sessClient;
			}

			if (isNew)
			{
				// Logs a join event for new accounts only.
				Global.nmlog.Join();
			}
		}
		catch (Exception e)
		{
			Debug.LogError( "[E] PreLoginOK exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
			// A parse failure replaces the error text, so the branch below shows the retry popup.
			result.text = "invalid-response";
		}

		// result.text still holds the whole reply unless an "err" property replaced it. Login
		// therefore runs when "err" was "" or "0", or when the reply itself was empty.
		if (string.IsNullOrEmpty( result.text ) || result.text == "0")
		{
			Login( result.scene );
		}
		else if (result.text == "Login-limit-over")
		{
			// Re-reads the saved reply for the integer "errmsg", which stays 0 if it is absent,
			// and sends it to the scene with SendMessage.
			LitJson.JsonReader r = new LitJson.JsonReader( rawText );

			int errmsg = 0;
			while (r.Read())
			{
				string name = JsonUtil.GetPropertyName( r );
				if (name.Equals( "errmsg" )) errmsg = JsonUtil.GetValueInt( r );
			}
			result.scene.SendMessage( "OnLoginLimitOver", errmsg );
		}
		else if (result.text == "invalid-response")
		{
			// Builds a localized message from the connection error text, then offers "Connect"
			// (retry) or "LoadTitle" on the scene.
			string desc = Localization.Get( "ERROR1" ) + ErrorUtil.GameServerErrorMessage( PErrorCode.INVALID_RESPONSE );
			Global.popup.ShowOkCancel( desc, result.scene, "Connect", "LoadTitle" );
		}
		else
		{
			// Any other error code goes to the generic error popup.
			Global.popup.ShowError4( result.text );
		}
	}

	private void PreLoginFail( WWWResult result )
	{
		// Forwards the transport failure to the scene as "OnPreLoginFail".
		NotifyResult( result.scene, "OnPreLoginFail", result.text );
	}

	public void Login( GameObject scene )
	{
		// Builds a GET query. The platform is always the literal "android", the token is the
		// certified svrToken and the player id is read again from the plugin.
		StringBuilder param = new StringBuilder( 128 );
		param.Append( "Login?ver=" ).Append( Plugins.common.bundleVersion );
		param.Append( "&platform=" );
		param.Append( "android" );
		string token_ = Plugins.security.GetCertValue( this.svrToken );
		param.Append( "&apkToken=" ).Append( token_ );

		param.Append( "&cID=" );
		param.Append( Plugins.FenretoS.PlayerId );
		// LoadLocalShop must run before shopVersion is read, so the query carries the version of
		// the locally stored shop.
		Global.db.LoadLocalShop();
		param.Append( "&shopVersion=" ).Append( Global.db.shopVersion );
		// Global.service may append its own fields to the query by reference before it is sent.
		Global.service.Login( ref param );
		Global.www.Get( param.ToString(), scene, "LoginOK", "LoginFail", true, 0, false, 20f, true, false );
	}

	public void LoginOK( WWWResult result )
	{
		// isConnected is set before anything else, because IamAlive sends its heartbeat only while
		// this flag is true.
		Global.me.isConnected = true;
		MyData me = Global.me;
		// ParseInfo fills the player data from the reply before the scene is told the login
		// succeeded.
		me.ParseInfo( result.text );

		NotifyResult( result.scene, "OnLoginOK", result.text );
		// Sends the first heartbeat and starts the five-minute repeat.
		IamAlive( true );
	}

	public void LoginFail( WWWResult result )
	{
		NotifyResult( result.scene, "OnLoginFail", result.text );
	}
	#endregion PreLogin/Login

	#region IamAlive/RenewData/Options/Tutorial/Account

	/// <summary>
	/// Tells the server the session is still in use; with repeat (LoginOK) again every five
	/// minutes.
	/// </summary>
	public void IamAlive(bool repeat)
	{
		// While not connected the heartbeat is skipped, but a requested repeat is still scheduled.
		if (Global.me.isConnected)
			Global.www.Get("IamAlive", null, string.Empty, string.Empty, false);

		if (repeat)
		{
			// Cancels any earlier schedule first, so repeated logins do not stack timers. The
			// first repeat comes after 300 s and then every 300 s.
			CancelInvoke("IamAliveAgain");
			InvokeRepeating("IamAliveAgain", 300f, 300f);
		}
	}

	/// <summary>
	/// Called by name through InvokeRepeating. It passes false so that each tick sends one
	/// heartbeat without rescheduling.
	/// </summary>
	void IamAliveAgain()
	{
		IamAlive(false);
	}

	/// <summary>
	/// Failure handler of requests the session cannot go on without (friendlist): back to the
	/// title.
	/// </summary>
	public void LoadTitle(WWWResult result)
	{
		LevelLoader.LoadTitleLevel();
	}

	public void RenewData(GameObject scene, bool timerCallInfo)
	{
		StringBuilder param = new StringBuilder();
		// The flag goes out as 1 or 0, and the reply goes to the scene's OnRenewDataOk or
		// OnRenewDataFail.
		param.Append("RenewData?timerCallInfo=").Append(timerCallInfo ? 1 : 0);
		Global.www.Get(param.ToString(), scene, "OnRenewDataOk", "OnRenewDataFail", false);
	}

	/// <summary>
	/// optData is already Base64 (ConfigUI); PreLogin's answer hands it back as "optData".
	/// </summary>
	public void SaveOptions(string optData)
	{
		StringBuilder param = new StringBuilder();
		// The value is appended as it is, without further encoding.
		param.Append("SaveOptions?optData=").Append(optData);
		Global.www.Get(param.ToString(), null, string.Empty, string.Empty, false);
	}

	public void FinishTutorial(GameObject scene, long tutorialStep)
	{
		StringBuilder param = new StringBuilder();
		param.Append("FinishTutorial?tutorialInfo=").Append(tutorialStep);
		Global.www.Get(param.ToString(), scene, "FinishTutorialOk", "OnErrorFinish");
	}

	public void FinishTutorialOk(WWWResult result)
	{
		// Reads "tutorialInfo" from the reply; a value of 0 leaves the tutorial state untouched.
		long step = JsonUtil.GetValueLong(result.text, "tutorialInfo");
		if (step != 0)
			Global.me.SetTutorialEnd(step);
		NotifyResult(result.scene, "OnFinishTutorialOk", result.text);
	}

	public void AttendanceInfo(GameObject scene)
	{
		// Asks for attendance data; the reply goes to "AttendanceInfoOk" and no failure callback
		// name is given.
		Global.www.Get("AttendanceInfo", scene, "AttendanceInfoOk", string.Empty);
	}

	public void GetTermServiceReward(GameObject scene, int heroId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("GetTermServiceReward?heroID=").Append(heroId);
		Global.www.Get(param.ToString(), scene, "GetTermServiceRewardOk", string.Empty);
	}

	public void GetTermServiceRewardOk(WWWResult result)
	{
		// Both lists start empty, so the log and the scene get empty lists when the reply lacks
		// the keys.
		List<RewardData> rewardList = new List<RewardData>();
		List<MyItem> changedList = new List<MyItem>();
		LitJson.JsonReader r = new LitJson.JsonReader(result.text);
		while (r.Read())
		{
			if (JsonUtil.IsPropertyName(r, "attachedItemList"))
				RewardData.LoadJson(r, out rewardList);
			else if (JsonUtil.IsPropertyName(r, "updateItemList"))
				Global.me.inventory.AddJson(r, ref changedList);
		}

		// The item-changed event is raised only after the inventory has been updated.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, null, null));
		Global.nmlog.GetTermServiceReward(rewardList, changedList);
		NotifyResult(result.scene, "GetTermServiceRewardOK", rewardList);
	}

	public void GetAccountInfo(GameObject scene, string playerId)
	{
		StringBuilder param = new StringBuilder();
		// Asks for the account linked to the given player id; the reply goes to
		// "GetAccountInfoOk".
		param.Append("GetAccountInfo?cID=").Append(playerId);
		Global.www.Get(param.ToString(), scene, "GetAccountInfoOk", string.Empty);
	}

	/// <summary>
	/// Moves the channel link from playerId's account to newPlayerId's.
	/// </summary>
	public void ChangeAccount(GameObject scene, string playerId, string newPlayerId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("ChangeAccount?cID=").Append(playerId);
		param.Append("&newCID=").Append(newPlayerId);
		Global.www.Get(param.ToString(), scene, "ChangeAccountOk", string.Empty);
	}

	public void CompleteQuest(GameObject scene, string questId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("CompleteQuest?questID=").Append(questId);
		// No callback names are given, so nothing handles the reply.
		Global.www.Get(param.ToString(), scene, string.Empty, string.Empty, false);
	}

	/// <summary>
	/// Sends the refreshed pay tokens, the fields the service adds to Login.
	/// </summary>
	public void UpdateMPayInfoCN()
	{
		StringBuilder param = new StringBuilder();
		param.Append("UpdateMPayInfoCN?cID=").Append(Plugins.FenretoS.PlayerId);
		// Login's service fields are appended by reference after the player id; nothing handles
		// the reply.
		Global.service.Login(ref param);
		Global.www.Get(param.ToString(), null, string.Empty, string.Empty, false);
	}

	public void AbusingReport(ulong userId, ulong targetId, int abusingType, string json, int penalty, int count)
	{
		StringBuilder param = new StringBuilder();
		param.Append("AbusingReport?reporterUID=").Append(userId);
		param.Append("&targetUID=").Append(targetId);
		param.Append("&type=").Append(abusingType);
		param.Append("&penalty=").Append(penalty);
		param.Append("&count=").Append(count);
		// A null json is replaced by the empty string before being encoded with
		// CryptUtil.Base64Encode, then sent as "data".
		param.Append("&data=").Append(CryptUtil.Base64Encode(json ?? string.Empty));
		Global.www.Get(param.ToString(), null, string.Empty, string.Empty, false);
	}

	public void ReportChat(GameObject scene, long targetId, string nick, string message)
	{
		StringBuilder param = new StringBuilder();
		param.Append("ReportChat?targetUID=").Append(targetId);
		// Both the nickname and the message text are encoded with CryptUtil.Base64Encode before
		// they go into the query.
		param.Append("&nick=").Append(CryptUtil.Base64Encode(nick));
		param.Append("&msg=").Append(CryptUtil.Base64Encode(message));
		Global.www.Get(param.ToString(), scene, string.Empty, string.Empty);
	}
	#endregion IamAlive/RenewData/Options/Tutorial/Account

	#region GetMessageList/ViewMessage/ClaimNoticeReward/ClaimRM

	public void GetReadNoticeList( GameObject scene)
	{
		StringBuilder param = new StringBuilder();

		param.Append("GetReadNotice");
		
		// Requests the list of notices already claimed; the reply goes to GetReadNoticeListOk or
		// GetReadNoticeListFail.
		Global.www.Get( param.ToString(), scene, "GetReadNoticeListOk", "GetReadNoticeListFail");
	}

	public void GetReadNoticeListOk( WWWResult result )
	{
		try
		{
			LitJson.JsonReader r = new LitJson.JsonReader( result.text );
			while(r.Read())
			{
				// Skips every token that is not a property name; only "desc" is handed to
				// ParseClaimedNoticeList.
				if(r.Token != LitJson.JsonToken.PropertyName)
					continue;
				string name = JsonUtil.GetPropertyName( r );
				if( name.Equals( "desc" ) ) Global.me.ParseClaimedNoticeList( r );
			}
		}
		catch( System.Exception e )
		{
			Debug.LogError( "[E] GetReadNoticeListOk exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
		}

		// The scene is notified even after a parse exception, with the raw reply.
		NotifyResult( result.scene, "OnGetReadNoticeListOk", result.text);
	}

	public void GetReadNoticeListFail( WWWResult result )
	{
		NotifyResult( result.scene, "OnGetReadNoticeListFail", result.text);
	}

	public void ViewCandidate( GameObject scene, long mailNo)
	{
		StringBuilder param = new StringBuilder();

		param.Append("ViewCandidate?");
		param.Append("no=");
		param.Append( mailNo );

		// NoticePopup ui and CandidatePopup need this
		param.Append("&lang=");
		param.Append( LocalizationModule.GetLanguageCode() );
		
		Global.www.Get( param.ToString(), scene, "ViewCandidateOk", "ViewCandidateFail");
	}

	public void ViewCandidateOk( WWWResult result )
	{
		// Passes the raw reply through to the scene without parsing it.
		NotifyResult( result.scene, "OnViewCandidateOk", result.text);	
	}

	public void ViewCandidateFail( WWWResult result )
	{
		// The failure forwards result.extra rather than result.text.
		NotifyResult( result.scene, "OnViewCandidateFail", result.extra);	
	}

	public void ClaimNoticeReward( GameObject scene, long mailNo)
	{
		StringBuilder param = new StringBuilder();

		param.Append("ClaimNoticeReward?");
		param.Append("no=");
		param.Append( mailNo );
		param.Append("&lang=");
		// The language code is sent so the server can answer in the client's language.
		param.Append( LocalizationModule.GetLanguageCode() );		
		
		Global.www.Get( param.ToString(), scene, "ClaimNoticeRewardOk", "ClaimNoticeRewardFail");
	}

	public void ClaimNoticeRewardOk( WWWResult result )
	{
		// Passes the raw reply through to the scene without parsing it.
		NotifyResult( result.scene, "OnClaimNoticeRewardOk", result.text);	
	}

	public void ClaimNoticeRewardFail( WWWResult result )
	{
		// These two codes get a localized popup with the code filled into the message, and closing
		// it calls OnClaimNoticeRewardFail on the scene. Every other code is logged and shown with
		// the generic error popup.
		if(result.text == "E0050036"  || result.text == "E0050038" )
		{
			Global.popup.ShowOk(string.Format(Localization.Get("NOTICE_ERROR_01"),result.text), result.scene, "OnClaimNoticeRewardFail");

		}else
		{
			Debug.LogError (string.Format ("[E] ReadNoticeFail: {0}", result.text ), LogFilter.NETWORK);
			Global.popup.ShowError4( result.text );
		}
	}

	public void ClaimRM()
	{
		// Sent with no callback names, so nothing handles the reply.
		Global.www.Get("ClaimRM", null, string.Empty, string.Empty, false, 0, false, 20f, true, false);
	}

	public void MailList(GameObject scene)
	{
		// Requests the mail list; the reply goes to "OnMessageMailListOk" or
		// "OnMessageMailListFail".
		Global.www.Get("MailList", scene, "OnMessageMailListOk", "OnMessageMailListFail");
	}

	/// <summary>
	/// Claims one mail; a mail that lets the player choose also sends the choice (selectId > 0).
	/// </summary>
	public void MailReceiveItem(GameObject scene, long mailNo, int selectId = 0, ItemSelectChosenType chosenType = ItemSelectChosenType.Hero)
	{
		StringBuilder param = new StringBuilder();
		param.Append("MailReceiveItem?no=").Append(mailNo);
		// With selectId 0 or below, neither choice field is sent. chosenType is sent as the
		// integer value of the enum.
		if (selectId > 0)
		{
			param.Append("&selectID=").Append(selectId);
			param.Append("&chosenType=").Append((int)chosenType);
		}
		Global.www.Get(param.ToString(), scene, "OnMessageReceiveOk", string.Empty);
	}

	public void MailReceiveItemAll(GameObject scene, MAIL_CATEGORY category)
	{
		StringBuilder param = new StringBuilder();
		// The category is sent as the integer value of the enum; the reply goes to
		// "OnMessageReceiveAllOk".
		param.Append("MailReceiveItemAll?category=").Append((int)category);
		Global.www.Get(param.ToString(), scene, "OnMessageReceiveAllOk", string.Empty);
	}
	#endregion GetMessageList/ViewMessage/ClaimNoticeReward/ClaimRM
	#region UpgradeHero/UpgradeEquip/Evolution

	public void UpgradeHeroTier( GameObject scene, int heroGroupId, string materials )
	{
		StringBuilder param = new StringBuilder( 128 );
		param.Append( "UpgradeHeroTier?" );
		param.Append( "heroGroupID=" ).Append( heroGroupId );
		// The material list is encoded with CryptUtil.Base64Encode and sent under the parameter
		// "isn".
		param.Append( "&isn=" ).Append( CryptUtil.Base64Encode( materials ) );
		Global.www.Get( param.ToString(), scene, "UpgradeHeroTierOK", string.Empty );
	}

	public void UpgradeHeroTierOK( WWWResult result )
	{
		// Global.me applies the reply, and the scene is only told that the upgrade finished, with
		// null data.
		Global.me.UpgradeHeroTierOK( result.text );
		NotifyResult( result.scene, "UpgradeHeroTierOK", null );
	}

	public void Evolution( GameObject scene, long isn, int heroId, int heroGroupId )
	{
		StringBuilder param = new StringBuilder( 128 );

		param.Append( "EvolveHero?" );
		param.Append( "heroMapISN=" ).Append( isn );
		param.Append( "&heroID=" ).Append( heroId );
		param.Append( "&heroGroupID=" ).Append( heroGroupId );
		// The reply goes to EvolutionOk; no failure callback name is given.
		Global.www.Get( param.ToString(), scene, "EvolutionOk", string.Empty );
	}

	public void EvolutionOk( WWWResult result )
	{
		MyHeroInfo newHero = null;

		// OnEvolutionOk applies the reply and returns the new hero, which is passed on to the
		// scene.
		Global.me.OnEvolutionOk( result.text, out newHero );
		NotifyResult( result.scene, "OnEvolutionOk", newHero );
	}

	public void EquipMaxUpgrade( GameObject scene, int heroGroupId, int equipType, bool useCash )
	{
		StringBuilder param = new StringBuilder();
		param.Append( "AutoEnchantEquipment?" );
		param.Append( "heroGroupID=" ).Append( heroGroupId );
		param.Append( "&equipType=" ).Append( equipType );
		param.Append( "&useCash=" ).Append( useCash ? 1 : 0 );
		// Shares EquipUpgradeOk with EquipUpgrade. The two hash entries tell the handler whether
		// cash was used and whether this was the automatic maximum upgrade.
		WWWData hash = Global.www.Get( param.ToString(), scene, "EquipUpgradeOk", string.Empty );
		hash.AddHash( "cash", useCash );
		hash.AddHash( "auto", true );
	}


	public void EquipUpgrade( GameObject scene, int heroGroupId, EquipmentData nextEquipData, bool bCash = false )
	{
		// PreCondition
		StringBuilder param = new StringBuilder();
		param.Append( "EnchantEquipment?" );
		param.Append( "heroGroupID=" ).Append( heroGroupId );
		param.Append( "&equipType=" ).Append( nextEquipData.equipType );
		param.Append( "&useCash=" ).Append( bCash ? 1 : 0 );
		param.Append( "&isn=" ); // isn(capital), item
		// A cash upgrade sends Base64 of "0" in place of the material list.
		if (bCash)
		{
			param.Append( CryptUtil.Base64Encode( "0" ) );
		}
		else
		{
			// Builds a comma-joined list of inventory ISNs, one per material. Materials with
			// itemId 0 or below, or whose ISN lookup gives 0 or below, are skipped. For example,
			// materials 101, 0 and 205 with ISNs 9001 and 9005 give "9001,9005". If all are
			// skipped, an encoded empty string is sent.
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < nextEquipData.listMaterial.Length; ++i)
			{
				int itemId = nextEquipData.listMaterial[i].itemId;
				long isn = itemId > 0 ? Global.me.inventory.GetItemISN( itemId ) : 0;
				if (isn <= 0)
					continue;

				if (sb.Length > 0)
					sb.Append( "," );
				sb.Append( isn );
			}
			param.Append( CryptUtil.Base64Encode( sb.ToString() ) );
		}
		WWWData hash = Global.www.Get( param.ToString(), scene, "EquipUpgradeOk", string.Empty );
		// The hash values are read back by EquipUpgradeOk, because the reply itself is passed on
		// to the scene unparsed.
		hash.AddHash( "cash", bCash );
		hash.AddHash( "auto", false );
	}

	public void EquipUpgradeOk( WWWResult result )
	{
		EquipUpgradeResponse response = new EquipUpgradeResponse();
		// Reads the values stored on the request by EquipUpgrade or EquipMaxUpgrade.
		response.useCash = result.data.GetHashBool( "cash" );
		response.autoUpgrade = result.data.GetHashBool( "auto" );
		response.json = result.text;
		NotifyResult( result.scene, "OnEquipUpgradeOk", response );

		Global.Event.dispatchEvent( new CustomEventObj( CUSTOM_EVENT.ITEM_CHANGED, null, null ) ); // Network.ChangeItemByServer => MyData.RecalcHero()
	}


	public void EquipChangeOption( GameObject scene, EquipmentData equipData, int optionGroupId, bool consecutive = false, ABILITY selectedAbility = ABILITY.None )
	{
		// PreCondition
		StringBuilder param = new StringBuilder();

		param.Append( "ChangeEquipmentOption?" );
		param.Append( "heroGroupID=" ).Append( equipData.heroGroupId );
		param.Append( "&equipType=" ).Append( equipData.equipType );
		param.Append( "&optionGroupID=" ).Append( optionGroupId );
		// The repeat flag is always sent as 1 or 0. The target option type, as the integer value
		// of ABILITY, is sent only for repeated changes.
		param.Append( "&auto=" ).Append( consecutive ? 1 : 0 );

		if (consecutive)
		{
			param.Append( "&targetOptionType=" ).Append( ( int ) selectedAbility );
		}
		Global.www.Get( param.ToString(), scene, "EquipChangeOptionOk", string.Empty );
	}

	public void EquipChangeOptionOk( WWWResult result )
	{
		EquipOptionChangeResult response = new EquipOptionChangeResult();
		try
		{
			// Reads "opt", "tryCnt" and "col" into the result and ignores every other property.
			LitJson.JsonReader r = new LitJson.JsonReader( result.text );
			while (r.Read())
			{
				if (r.Token != LitJson.JsonToken.PropertyName)
					continue;
				string name = JsonUtil.GetPropertyName( r );

				if (name.Equals( "opt" )) response.option = JsonUtil.GetValue( r, false );
				else if (name.Equals( "tryCnt" )) response.tryCount = JsonUtil.GetValueInt( r );
				else if (name.Equals( "col" )) response.tryOption = JsonUtil.GetValue( r, false );
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError( "[E] EquipUpgradeOk exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
			// After a parse exception the scene still gets the response with whatever fields were
			// filled before the failure.
			result.text = "invalid-response";
		}


		NotifyResult( result.scene, "OnEquipChangeOptionOk", response );

		// The item-changed event is raised after the scene has been notified.
		Global.Event.dispatchEvent( new CustomEventObj( CUSTOM_EVENT.ITEM_CHANGED, null, null ) ); // Network.ChangeItemByServer => MyData.RecalcHero()
	}


	public void Awaken(GameObject scene, long heroMapIsn, long awakeningItemIsn, int heroGroupId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("Awaken?heroMapISN=").Append(heroMapIsn);
		param.Append("&awakeningItemISN=").Append(awakeningItemIsn);
		param.Append("&heroGroupID=").Append(heroGroupId);
		// The reply goes to AwakenOk; no failure callback name is given.
		Global.www.Get(param.ToString(), scene, "AwakenOk", string.Empty);
	}

	public void AwakenOk(WWWResult result)
	{
		MyHeroInfo newHero;
		// OnAwakenOk applies the reply and returns the awakened hero, which is passed on to the
		// scene.
		Global.me.OnAwakenOk(result.text, out newHero);
		NotifyResult(result.scene, "OnEventAwakenOk", newHero);
	}

	public void Beyond(GameObject scene, long heroMapIsn, long artefactItemIsn, int heroGroupId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("Beyond?heroMapISN=").Append(heroMapIsn);
		param.Append("&artefactItemISN=").Append(artefactItemIsn);
		param.Append("&heroGroupID=").Append(heroGroupId);
		// The reply goes to BeyondOk; no failure callback name is given.
		Global.www.Get(param.ToString(), scene, "BeyondOk", string.Empty);
	}

	/// <summary>
	/// The reply's "Hero" holds the hero with its raised level cap, "updateItemList" the materials.
	/// </summary>
	public void BeyondOk(WWWResult result)
	{
		List<MyHeroInfo> before = null, after = null;
		// ParseHeroAndItems fills the before and after hero lists and returns the used items.
		List<MyItem> usedItems = ParseHeroAndItems(result.text, ref before, ref after);
		// The log is written only when both lists came back. It takes the hero id and the new
		// level cap from the first entry of after, and the old cap from the first entry of before.
		if (before != null && after != null)
			Global.nmlog.CharacterBeyond(after[0].HeroId, before[0].LevelMax, after[0].LevelMax, usedItems);
		NotifyResult(result.scene, "OnEventBeyondOk", null);
	}

	public void EnhanceSkill(GameObject scene, int heroId, string skillInfo)
	{
		StringBuilder param = new StringBuilder();
		param.Append("EnhanceSkill?heroID=").Append(heroId);
		// The skill string is encoded with CryptUtil.Base64Encode before being sent.
		param.Append("&skill=").Append(CryptUtil.Base64Encode(skillInfo));
		Global.www.Get(param.ToString(), scene, "OnEnhanceSkillOk", string.Empty);
	}

	/// <summary>
	/// items: comma-joined "heroGroupId-isn-count" (type 1 from a hero's popup, 0 from the item's).
	/// </summary>
	public void UseItemExpPotion(GameObject scene, string items, int totalCount, int type)
	{
		StringBuilder param = new StringBuilder();
		// The item list is encoded with CryptUtil.Base64Encode. count is the total across all
		// entries, sent alongside it.
		param.Append("UseItemExpPotion?items=").Append(CryptUtil.Base64Encode(items));
		param.Append("&count=").Append(totalCount);
		param.Append("&type=").Append(type);
		Global.www.Get(param.ToString(), scene, "UseItemExpPotionOk", string.Empty);
	}

	/// <summary>
	/// Exp items of a new-tier hero; items: comma-joined "isn-count".
	/// </summary>
	public void T2UseHeroMap(GameObject scene, string items, int totalCount, int heroGroupId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("T2UseHeroMap?items=").Append(CryptUtil.Base64Encode(items));
		param.Append("&count=").Append(totalCount);
		param.Append("&heroGroupID=").Append(heroGroupId);
		// Shares UseItemExpPotionOk with UseItemExpPotion; the "t2" hash entry tells the handler
		// which log to write.
		WWWData data = Global.www.Get(param.ToString(), scene, "UseItemExpPotionOk", string.Empty);
		data.AddHash("t2", true);
	}

	/// <summary>
	/// Both exp item uses answer with "updateItemList" (the stacks left) and "hero" (the heroes
	/// after). The popup gets who levelled up; item popups get the text.
	/// </summary>
	public void UseItemExpPotionOk(WWWResult result)
	{
		List<MyHeroInfo> before, after;
		ExpPotionResult expResult;
		// Takes the used items from the reply, then lets Global.me apply the hero experience and
		// report the before and after states.
		List<MyItem> usedItems = ParseHeroAndItems(result.text);
		Global.me.UpdateExpJson(result.text, out before, out after, out expResult);

		// The logged item type comes from the first used item, or is ITEM_TYPE.None when nothing
		// was used.
		ITEM_TYPE itemType = usedItems.Count > 0 ? usedItems[0].itemType : ITEM_TYPE.None;
		// Requests tagged with "t2" are logged as tier experience use; all others are logged as
		// exp chip use.
		if (result.data.GetHashBool("t2"))
			Global.nmlog.TierExpUpUse(before, after, usedItems, itemType);
		else
			Global.nmlog.ExpChipUse(before, after, usedItems, itemType);

		// Two messages go out: the structured result for the level-up popup, then the raw text for
		// item popups.
		NotifyResult(result.scene, "OnUseExpPotionOk", expResult);
		NotifyResult(result.scene, "OnUseItemOk", result.text);
	}

	public void T2UpgradeHeroMap(GameObject scene, int grade, long materialIsn)
	{
		StringBuilder param = new StringBuilder();
		param.Append("T2UpgradeHeroMap?grade=").Append(grade);
		param.Append("&isn=").Append(materialIsn);
		// The reply goes to T2UpgradeHeroMapOk; no failure callback name is given.
		Global.www.Get(param.ToString(), scene, "T2UpgradeHeroMapOk", string.Empty);
	}

	public void T2UpgradeHeroMapOk(WWWResult result)
	{
		List<MyItem> changedList = ParseHeroAndItems(result.text);
		// Items with a positive count are logged as one group, and the first item with a negative
		// count as the other. List.Find returns null when no such item exists.
		Global.nmlog.MaterialMix(changedList.FindAll(item => item.itemCount > 0), changedList.Find(item => item.itemCount < 0));
		NotifyResult(result.scene, "T2UpgradeHeroMapOk", changedList);
	}

	/// <summary>
	/// Turns hero maps into the hero of heroGroupId.
	/// </summary>
	public void UseItemHeroMap(GameObject scene, long isn, ITEM_TYPE itemType, int heroGroupId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("UseItemHeroMap?isn=").Append(isn);
		param.Append("&itemType=").Append((int)itemType);
		param.Append("&heroGroupID=").Append(heroGroupId);
		// The item type is sent as the integer value of the enum; the reply goes to
		// UseItemHeroMapOk.
		Global.www.Get(param.ToString(), scene, "UseItemHeroMapOk", string.Empty);
	}

	public void UseItemHeroMapOk(WWWResult result)
	{
		// heroId stays 0 unless the reply has a "newHero" property.
		int heroId = 0;
		LitJson.JsonReader r = new LitJson.JsonReader(result.text);
		while (r.Read())
		{
			if (JsonUtil.IsPropertyName(r, "newHero"))
				Global.me.AddNewHeroJson(r, out heroId);
		}

		List<MyItem> usedItems = ParseHeroAndItems(result.text);
		// The count of the first used item is negated for the log, so an itemCount of -30 is
		// logged as 30 used.
		if (usedItems.Count > 0)
			Global.nmlog.HeroMapUse(usedItems[0].itemId, -usedItems[0].itemCount, heroId);
		NotifyResult(result.scene, "OnUseItemOk", result.text);
	}

	/// <summary>
	/// An evolution or awakening ticket used on the hero; the reply is read as Evolution's or
	/// Awaken's.
	/// </summary>
	public void UseItemEvoluteAwakeHero(GameObject scene, long isn, ITEM_TYPE itemType, int heroGroupId, int heroId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("UseItemEvoluteAwakeHero?isn=").Append(isn);
		param.Append("&itemType=").Append((int)itemType);
		param.Append("&heroGroupID=").Append(heroGroupId);
		param.Append("&heroID=").Append(heroId);
		WWWData data = Global.www.Get(param.ToString(), scene, "UseItemEvoluteAwakeHeroOk", string.Empty);
		// Awakening ticket types set the flag. Every other type is handled as an evolution ticket
		// when the reply arrives.
		data.AddHash("awake", itemType == ITEM_TYPE.ConsumableAwakeHero || itemType == ITEM_TYPE.ConsumableLuxuryAwakeHero);
	}

	public void UseItemEvoluteAwakeHeroOk(WWWResult result)
	{
		MyHeroInfo newHero;
		// The flag stored on the request chooses which parser reads the reply and which message
		// the scene receives.
		if (result.data.GetHashBool("awake"))
		{
			Global.me.OnAwakenOk(result.text, out newHero);
			NotifyResult(result.scene, "OnUseAwakeHeroOk", newHero);
		}
		else
		{
			Global.me.OnEvolutionOk(result.text, out newHero);
			NotifyResult(result.scene, "OnUseEvoluteHeroOk", newHero);
		}
	}

	public void UseItemTierEvoluteHero(GameObject scene, long isn, ITEM_TYPE itemType, int heroGroupId, int heroId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("UseItemTierEvoluteHero?isn=").Append(isn);
		param.Append("&itemType=").Append((int)itemType);
		param.Append("&heroGroupID=").Append(heroGroupId);
		param.Append("&heroID=").Append(heroId);
		// The reply goes to UseItemTierEvoluteHeroOk; no failure callback name is given.
		Global.www.Get(param.ToString(), scene, "UseItemTierEvoluteHeroOk", string.Empty);
	}

	public void UseItemTierEvoluteHeroOk(WWWResult result)
	{
		MyHeroInfo newHero;
		// OnTicketTierEvolutionOk applies the reply and returns the evolved hero, which is passed
		// on to the scene.
		Global.me.OnTicketTierEvolutionOk(result.text, out newHero);
		NotifyResult(result.scene, "OnUseTierEvoluteHeroOk", newHero);
	}

	public void CostumeEquip(GameObject scene, int heroId, int heroGroupId, int costumeId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("CostumeEquip?heroID=").Append(heroId);
		param.Append("&heroGroupID=").Append(heroGroupId);
		param.Append("&costumeID=").Append(costumeId);
		// The reply goes to "OnCostumeEquipOk", and failures go to "OnCostumeEquipFail".
		Global.www.Get(param.ToString(), scene, "OnCostumeEquipOk", "OnCostumeEquipFail");
	}
	#endregion UpgradeHero/UpgradeEquip/Evolution

	#region StartStageGame/StartStageOK
	public void StartStage( GameObject scene, long takenUserId, long autoRunclearTicketisn, bool autoRunMode )
	{
		// Marks the request as pending. StartStageFail resets the state to None and StartStageOk
		// advances it to StartOk.
		LevelPlayData.Progress = STAGE_PROGRESS.StartReq;

		StringBuilder param = new StringBuilder();
		param.Append( "StartStages?" );
		param.Append( "stageID=" ).Append( LevelPlayData.StageIndex );

		// Auto-run mode adds the ticket ISN and the total number of auto runs.
		if (autoRunMode)
		{
			param.Append( "&autoRunClearTicketISN=" ).Append( autoRunclearTicketisn );
			param.Append( "&autoRunCount=" ).Append( Global.me.autoStartStage.RunCount ); // Total AutoStart Count
		}

		if (takenUserId != 0)
		{
			// The helper fields are sent only when the user is found. The friend type is 2 for a
			// real friend, 1 for a friend and 0 otherwise, and the helper id is kept in
			// LevelPlayData.
			UserData takenData = Global.userMgr.FindUserData( takenUserId );
			if (takenData != null)
			{
				int friendType = 0;
				if (takenData.IsRealFriend)
				{ // Taken Friend
					friendType = 2;
				}
				else if (takenData.IsFriend)
				{
					friendType = 1;
				}
				param.Append( "&isBuddy=" ).Append( friendType );
				param.Append( "&buddyUID=" ).Append( takenData.userId );
				LevelPlayData.TakenUserId = takenUserId;
			}
		}
		// Hidden Stage
		if (Global.me.hiddenStage.IsActive)
		{
			// 모험에서 보는것과는 다른 대상. 여기서는 원본 주인임.
			param.Append( "&ownerUID=" ).Append( Global.me.hiddenStage.ActiveUserId );
			// Sends the active hidden-stage group and event ids along with the owner id.
			param.Append( "&hsg=" ).Append( Global.me.hiddenStage.ActiveGroupId );
			param.Append( "&ei=" ).Append( Global.me.hiddenStage.ActiveEventId );
		}
		// The reply goes to StartStageOk, and failures go to StartStageFail.
		Global.www.Get( param.ToString(), scene, "StartStageOk", "StartStageFail" );
	}

	public void RetryGame( GameObject scene, long takenUserId = 0 )
	{
		// Checks the stage type before retrying. Daily missions need at least one weekly dungeon
		// ticket, and special missions need their chapter to be playable; a failed check shows a
		// popup and sends nothing.
		switch (LevelPlayData.StageType)
		{
			case STAGE_TYPE.DailyMission:
				if (Global.me.stagePlayInfo.WeeklyDungeonTicketCount < 1)
				{
					Global.popup.ShowOk( Localization.Get( "SYS_12" ) );
					return;
				}
				break;
			case STAGE_TYPE.SpecialMission:
			{
				StageData sd = Global.db.GetStageData( LevelPlayData.StageIndex );
				if (!Global.me.specialMission.IsPlayable( sd.chapter ))
				{
					Global.popup.ShowOk( Localization.Get( "LB_ERR_E0800001") );
					return;
				}
			}
			break;
		}

		// A retry never uses auto-run: the ticket ISN is 0 and auto-run mode is off.
		StartStage( scene, takenUserId, 0, false );
	}
	public void StartStageFail( WWWResult result )
	{
		// The scene is notified before the progress state is reset to None.
		NotifyResult( result.scene, "StartStageFail", result.text );
		LevelPlayData.Progress = STAGE_PROGRESS.None;
	}

	public void StartStageOk( WWWResult result )
	{
		try
		{
			// The hero data is saved before the reply is parsed.
			LevelPlayData.SaveHeroData();

			LevelPlayData.Progress = STAGE_PROGRESS.StartOk;
			Global.me.specialMission.OnStartStage();
			// Intrusion data is cleared first, so only what this reply carries remains.
			Global.me.intrusionInfo.ClearData();

			LitJson.JsonReader r = new LitJson.JsonReader( result.text );
			while (r.Read())
			{
				if (r.Token != LitJson.JsonToken.PropertyName)
					continue;
				string name = JsonUtil.GetPropertyName( r );

				if (name.Equals( "coin" ))
					LevelPlayData.ItemDrop.LoadCoinJson( r );
				else if (name.Equals( "stageID" ))
					LevelPlayData.StageIndex = JsonUtil.GetValueInt( r );
				else if (name.Equals( "gameKey" ))
					LevelPlayData.GameKey = JsonUtil.GetValueInt( r );
				else if (name.Equals( "item" ))
					LevelPlayData.ItemDrop.LoadItemJson( r );
				else if (name.Equals( "nextMidnight" ))
					Global.timerManager.SetupNextMidnight( WWWUtil.recentNow, JsonUtil.GetValueLong( r ) );
				else if (name.Equals( "expList" ))
					LevelPlayData.LoadExpList( r );
				else if (name.Equals( "openHiddenGroup" ))
					Global.me.hiddenStage.FindGroupId = JsonUtil.GetValueInt( r );
				else if (name.Equals( "stats" ))
					Global.me.ParseStats( r, false );
				else if (name.Equals( "leftHiddenEncounters" ))
					Global.me.hiddenStage.remainOpenChanceCount = JsonUtil.GetValueInt( r );
				else if (name.Equals( "vipMultiplier" ))
					Global.me.vipSystem.vipMultiplier = JsonUtil.GetValueInt( r );
				else if (name.Equals( "specialMissionsInfo" ))
					Global.me.specialMission.LoadJson( r, WWWUtil.recentNow );
				else if (name.Equals( "intrusion" ))
					Global.me.intrusionInfo.LoadIntrusionInfo( r );
				else if (name.Equals( "tutorialInfo" ))
					Global.me.TutorialMainStep = JsonUtil.GetValueLong( r );
			}

			// Sets up the deck for the stage index as the reply left it.
			Global.me.SetupDeckForStartStageWithStageIndex( LevelPlayData.StageIndex );
			MissionAlarmUI.Lock();

			// While the hidden-stage tutorial is not yet cleared, its tutorial stage always opens
			// the tutorial hidden group, whatever the reply said.
			if (LevelPlayData.StageIndex == Global.constant.TutorialFindHiddenStage && Global.Tutorial.IsClear( TUTORIAL_MAINSTEP.ACTIVATE_HIDDEN_STAGE ) == false)
			{
				Global.me.hiddenStage.FindGroupId = Global.constant.TutorialOpenHiddenGroup;
			}

			if (Global.me.hiddenStage.IsActive)
			{
				Global.me.hiddenStage.IncreaseJoin();
			}

			// Whether this is the first play is decided before ClearStage marks the stage as
			// played. Both paths below call ClearStage with 0 before leaving.
			bool isFirstPlay = !Global.me.stagePlayInfo.IsPlayedStage( LevelPlayData.StageIndex );
			if (isFirstPlay)
			{
				DialogData.ResetSeenDialog( LevelPlayData.StageIndex );
			}

			Global.nmlog.GameStart( null, Global.me.currentDeckNo );
			// When a stage-start dialog is enabled and a scene is current, the level loads from
			// the dialog's end callback. The return skips the direct load below.
			if (Global.sceneMgr.IsCurrentScene( SCENE.None ) == false)
			{
				DialogGroupData groupData = Global.db.GetDialogGroupData( LevelPlayData.StageIndex, DIALOG_POINT.STAGE_START );
				if (groupData != null && groupData.IsEnable() == true)
				{
					Global.dialog.SetData( groupData.groupId, () =>
						{
							OnEndDialogStageStart();
						} );

					if (isFirstPlay)
					{
						Global.me.stagePlayInfo.ClearStage( LevelPlayData.StageIndex, 0 );
					}
					return;
				}
			}
			if (isFirstPlay)
			{
				Global.me.stagePlayInfo.ClearStage( LevelPlayData.StageIndex, 0 );
			}
            // Loads the stage scene directly when no dialog plays first.
            SceneLoading.LoadLevel("sceneLevel", SCENE.None);
		}
		catch (System.Exception e)
		{
			Debug.LogError( "[E] StartStageOk exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
			// The popup shows only the exception's type name.
			Global.popup.ShowError4( e.GetType().ToString() );
		}
	}

	public void OnEndDialogStageStart()
	{
        // Called when the stage-start dialog ends; it loads the stage scene, as StartStageOk does
        // when no dialog plays.
        SceneLoading.LoadLevel("sceneLevel", SCENE.None);
	}

	/// <summary>
	/// Stores every deck as the client now holds it (so an edited deck the player has since left is
	/// kept too) and makes deckNo the current one: hero ids by slot, deck after deck from deck 1, 0
	/// for an empty slot.
	/// </summary>
	public void ChangeDeck(GameObject scene, int deckNo)
	{
		List<int> heroIds = new List<int>();
		// Collects hero ids deck by deck, then slot by slot. With 3 decks of 5 slots, 15 ids are
		// sent, and deck 2's first slot is at index 5.
		for (int no = 1; no <= Global.me.deck.MaxDeck; no++)
			for (int slot = 0; slot < Global.me.deck.slotLength; slot++)
				heroIds.Add(Global.me.GetDeckHeroId(no, slot));

		StringBuilder param = new StringBuilder();
		param.Append("ChangeDeck?deckNo=").Append(deckNo);
		// The ids are comma-joined and encoded with CryptUtil.Base64Encode before being sent.
		param.Append("&heroList=").Append(CryptUtil.Base64Encode(CommonUtil.Join(",", heroIds)));
		Global.www.Get(param.ToString(), scene, "OnChangeDeckOk", string.Empty);
	}

	public void UnlockDeck(GameObject scene)
	{
		Global.www.Get("UnlockDeck", scene, "UnlockDeckOk", string.Empty);
	}

	public void UnlockDeckOk(WWWResult result)
	{
		// Stores how many decks have been bought, as read from "numDecksPurchased" in the reply.
		Global.me.numDecksPurchased = JsonUtil.GetValueInt(result.text, "numDecksPurchased");
		Global.nmlog.UnlockTeamSlot();
		NotifyResult(result.scene, "UnlockDeckOk", null);
	}

	public void UseItemClearTicket(GameObject scene, long clearTicketIsn, int stageId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("UseItemClearTicket?isn=").Append(clearTicketIsn);
		param.Append("&stageID=").Append(stageId);
		// The reply goes to "OnUseClearTicketOk", and failures go to "OnUseClearTicketFail".
		Global.www.Get(param.ToString(), scene, "OnUseClearTicketOk", "OnUseClearTicketFail");
	}

	/// <summary>
	/// How many more hero map charges the stage allows today; the answer opens the charge popup.
	/// </summary>
	public void HeroMapChargeCountLeft(GameObject scene, int stageId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("HeroMapChargeCountLeft?stageID=").Append(stageId);
		WWWData data = Global.www.Get(param.ToString(), scene, "HeroMapChargeCountLeftOk", string.Empty);
		// The stage id rides on the request because the reply carries only the count.
		data.AddHash("stageID", stageId);
	}

	public void HeroMapChargeCountLeftOk(WWWResult result)
	{
		HeroMapChargeCountLeftResult left = new HeroMapChargeCountLeftResult();
		left.stageId = result.data.hashtable.GetValueInt("stageID");
		left.leftResetForStage = JsonUtil.GetValueInt(result.text, "leftResetForStage");
		// The result opens the charge popup through stagePlayInfo instead of being sent to the
		// scene through NotifyResult.
		Global.me.stagePlayInfo.ShowHeroMapChargeCount(result.scene, left);
	}

	public void HeroMapChargeCount(GameObject scene, int stageId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("HeroMapChargeCount?stageID=").Append(stageId);
		WWWData data = Global.www.Get(param.ToString(), scene, "HeroMapChargeCountOk", string.Empty);
		// The stage id is carried on the request and read back by HeroMapChargeCountOk.
		data.AddHash("stageID", stageId);
	}

	public void HeroMapChargeCountOk(WWWResult result)
	{
		int stageId = result.data.hashtable.GetValueInt("stageID");
		int remainCount = JsonUtil.GetValueInt(result.text, "todayRemainHeroMapCount");
		// Stores today's remaining count for the stage, logs it, and then notifies the scene.
		Global.me.stagePlayInfo.SetTodayStageRemainHeroMapCount(stageId, remainCount);
		Global.nmlog.HeroMapCHargeCount(stageId, remainCount);
		NotifyResult(result.scene, "HeroMapChargeCountOK", null);
	}

	/// <summary>
	/// Statistics only: the stage cleared with the hero a friend lent (0s without one).
	/// </summary>
	public void StatStageClear(int stageId, int heroId, int heroLevel, long buddyUserId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("StatStageClear?stageID=").Append(stageId);
		param.Append("&heroID=").Append(heroId);
		param.Append("&heroLv=").Append(heroLevel);
		param.Append("&buddyUID=").Append(buddyUserId);
		// Sent with no callback names, so nothing handles the reply.
		Global.www.Get(param.ToString(), null, string.Empty, string.Empty, false);
	}

	/// <summary>
	/// Revives the team in the running stage; the cost comes off through the reply's "ugi".
	/// </summary>
	public void Revival(GameObject scene)
	{
		StringBuilder param = new StringBuilder();
		param.Append("Revival?stageID=").Append(LevelPlayData.StageIndex);
		// The game key from StartStageOk identifies the running stage.
		param.Append("&gameKey=").Append(LevelPlayData.GameKey);
		Global.www.Get(param.ToString(), scene, "RevivalOk", string.Empty);
	}

	public void RevivalOk(WWWResult result)
	{
		// The reply is not parsed here; only the continue event is logged before the scene is
		// notified.
		Global.nmlog.GameContinue();
		NotifyResult(result.scene, "OnMessageRevivalOk", null);
	}

	public void EnterSpecialMissionHotTime(GameObject scene, int stageAct)
	{
		StringBuilder param = new StringBuilder();
		param.Append("EnterSpecialMissionHotTime?act=").Append(stageAct);
		Global.www.Get(param.ToString(), scene, "EnterSpecialMissionHotTimeOk", string.Empty);
	}

	public void EnterSpecialMissionHotTimeOk(WWWResult result)
	{
		// Only "specialMissionsInfo" is read here, with WWWUtil.recentNow as the reference time.
		LitJson.JsonReader r = new LitJson.JsonReader(result.text);
		while (r.Read())
		{
			if (JsonUtil.IsPropertyName(r, "specialMissionsInfo"))
				Global.me.specialMission.LoadJson(r, WWWUtil.recentNow);
		}
		// Reads the reply's hero and item updates; the returned list is not kept.
		ParseHeroAndItems(result.text);
		NotifyResult(result.scene, "EnterSpecialMissionHotTimeOk", null);
	}

	public void GetFirstFailReward(GameObject scene, int heroId)
	{
		StringBuilder param = new StringBuilder();
		param.Append("GetFirstFailReward?heroID=").Append(heroId);
		// The reply goes to GetFirstFailRewardOk; no failure callback name is given.
		Global.www.Get(param.ToString(), scene, "GetFirstFailRewardOk", string.Empty);
	}

	/// <summary>
	/// showProgress: the list screen waits for it; the lobby's timed refresh does not.
	/// </summary>
	public void ListHiddenStage(GameObject scene, bool showProgress)
	{
		Global.www.Get("ListHiddenStage", scene, "ListHiddenStageSuccess", string.Empty, showProgress);
	}

	public void SearchDimensionalRift(GameObject scene)
	{
		Global.www.Get("SearchDimensionalRift", scene, "SearchDimensionalRiftOk", string.Empty);
	}

	public void SearchDimensionalRiftOk(WWWResult result)
	{
		// LoadJsonForSearch reads the search result into hiddenStage, and the same data is logged
		// and sent to the scene.
		MyHiddenStageData data = Global.me.hiddenStage.LoadJsonForSearch(result.text);
		Global.nmlog.DimensionRiftSearch(data);
		NotifyResult(result.scene, "SearchDimensionalRiftOk", data);
	}

	public void OpenDimensionRift(GameObject scene)
	{
		// The reply goes to OpenDimensionRiftOk; no failure callback name is given.
		Global.www.Get("OpenDimensionRift", scene, "OpenDimensionRiftOk", string.Empty);
	}

	public void OpenDimensionRiftOk(WWWResult result)
	{
		// LoadJsonForOpen resets the search count, which the log still needs.
		int searchCount = Global.me.hiddenStage.searchCount;
		MyHiddenStageData data = Global.me.hiddenStage.LoadJsonForOpen(result.text);
		Global.nmlog.DimensionRiftOpen(data, searchCount);
		NotifyResult(result.scene, "OpenDimensionRiftOk", result.text);
	}
	#endregion StartStageGame/StartStageOK

	#region StartPvp/PvpRoundOverOK
	public void RenewalMatchingArena( GameObject scene, RewardData cost = null )
	{
		// The cost is stored so the reply handler can log what the rematch cost.
		rematchArenaCost = cost;
		
		StringBuilder param = new StringBuilder();
		param.Append( "RenewalMatchingArena" );
		// isFree is 1 when no cost is given, otherwise 0.
		param.Append( "?isFree=" ).Append(cost == null ? 1 : 0);
		Global.www.Get( param.ToString(), scene, "RenewalMatchingArenaOk", "RenewalMatchingArenaFail" );
		
	}

	public void AbnormalStartArena( GameObject scene )
	{
		StringBuilder param = new StringBuilder();
		param.Append( "RealtimeArenaAbnormalStart" );
		param.Append( "?uID=" ).Append( Global.me.userId );
		// The opponent id comes from the enemy data stored by the previous ParseArenaInfo call.
		param.Append( "&opponentUID=" ).Append( Global.userMgr.enemyData.userId );
		
		Global.www.Get( param.ToString(), scene, "OnAbnormalStartArenaOk", "OnAbnormalStartArenaFail" );
	}

	public void OnAbnormalStartArenaOk( WWWResult result )
	{
		PVPUserInfo battleInfo = null;

		try
		{
			// ParseArenaInfo assigns battleInfo before it reads anything, so after an exception
			// the scene still gets a partly filled object.
			ParseArenaInfo( result.text, out battleInfo );
		}
		catch (Exception e)
		{
			Debug.LogError( "[E] OnAbnormalStartArenaOk exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
			result.text = "invalid-response";
		}

		NotifyResult( result.scene, "OnAbnormalStartArenaOk", battleInfo );
	}

	public void OnAbnormalStartArenaFail( WWWResult result )
	{
		NotifyResult( result.scene, "OnAbnormalStartArenaFail", null );
	}

	public void RenewalMatchingArenaOk( WWWResult result )
	{
		PVPUserInfo battleInfo = null;

		try
		{
			ParseArenaInfo( result.text, out battleInfo );
		}
		catch (Exception e)
		{
			Debug.LogError( "[E] RenewalMatchingArenaOk exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
			result.text = "invalid-response";
		}

		// Only a paid rematch is logged. The cost is then cleared so a later free rematch is not
		// logged with it.
		if(rematchArenaCost != null)
		{
			Global.nmlog.RematchArena( rematchArenaCost, battleInfo.matchCnt );
			rematchArenaCost = null;
		}
		NotifyResult( result.scene, "RenewalMatchingArenaOk", battleInfo );
	}

	public void RenewalMatchingArenaFail(WWWResult result)
	{
		// The failed request's cost is discarded.
		rematchArenaCost = null;
		NotifyResult( result.scene, "RenewalMatchingArenaFail", result.text );
	}

	public void RenewalStartArena( GameObject scene )
	{
		StringBuilder param = new StringBuilder();
		param.Append( "RenewalStartArena" );
		
		Global.www.Get( param.ToString(), scene, "RenewalStartArenaOk", "RenewalStartArenaFail" );
		
	}

	public void RenewalStartArenaOk( WWWResult result )
	{
		PVPUserInfo battleInfo = null;
		
		try
		{
			ParseArenaInfo( result.text, out battleInfo );
			// The deck setup and the start log run only when the reply parsed. The scene
			// notification and the level load below happen either way.
			Global.me.SetupDeckForStartStage( Deck.STATE.DEFAULT );
			Global.nmlog.GameStart( null, Global.me.currentDeckNo );
		}
		catch( Exception e )
		{
			Debug.LogError( "[E] PreLoginOK exception:" + e, LogFilter.NETWORK );
			Debug.LogException( e );
			result.text = "invalid-response";
		}
		
		NotifyResult( result.scene, "RenewalStartArenaOk", battleInfo );
		MissionAlarmUI.Lock();
		// Loads the arena scene right after the scene has been notified.
		SceneLoading.LoadLevel("sceneLevel_pvp2", SCENE.None);
	}

	public void RenewalStartArenaFail(WWWResult result)
	{
		NotifyResult( result.scene, "RenewalStartArenaFail", result.text);
	}

	public void ArenaInfo(GameObject scene)
	{
		// Requests arena info; the reply goes to "ArenaInfoOk".
		Global.www.Get("ArenaInfo", scene, "ArenaInfoOk", string.Empty);
	}

	public void ArenaOpponentList(GameObject scene)
	{
		// Requests the opponent list; the reply goes to "SuccessOpponentList".
		Global.www.Get("ArenaOpponentList", scene, "SuccessOpponentList", string.Empty);
	}

	public void ArenaOpponentInfo(GameObject scene, long opponentUserId, PVPLeague league)
	{
		StringBuilder param = new StringBuilder();
		param.Append("ArenaOpponentInfo?opponentUID=").Append(opponentUserId);
		// The league is sent as the integer value of PVPLeague.
		param.Append("&league=").Append((int)league);
		Global.www.Get(param.ToString(), scene, "ArenaOpponentInfoOk", string.Empty);
	}

	public void GetArenaReward(GameObject scene)
	{
		// Requests the arena reward; the reply goes to "GetArenaRewardOk".
		Global.www.Get("GetArenaReward", scene, "GetArenaRewardOk", string.Empty);
	}

	/// <summary>
	/// gameRet: 1 win, 2 loss, 0 draw.
	/// </summary>
	public void RenewalFinishArena(GameObject scene, int gameRet)
	{
		StringBuilder param = new StringBuilder();
		param.Append("RenewalFinishArena?gameKey=").Append(LevelPlayData.GameKey);
		param.Append("&gameRet=").Append(gameRet);
		param.Append("&clearTime=").Append(LevelPlayData.ClearTime);
		// The collected battle log is converted to text and encoded with CryptUtil.Base64Encode
		// before being sent with the result.
		param.Append("&battleLog=").Append(CryptUtil.Base64Encode(BattleLogCollector.Instance.ToString()));
		Global.www.Get(param.ToString(), scene, "RenewalFinishArenaOk", string.Empty, true, 0, false, 20f, true);
	}

	public void RenewalFinishArenaOk(WWWResult result)
	{
		PvPResult pvpResult = new PvPResult();
		try
		{
			LitJson.JsonReader r = new LitJson.JsonReader(result.text);
			while (r.Read())
			{
				if (r.Token != LitJson.JsonToken.PropertyName)
					continue;
				string name = JsonUtil.GetPropertyName(r);
				// Point and trophy fields go into the result sent to the scene. arenaPoint,
				// arenaTrophy, arenaLife, unreadMailCount and stats update the player's stored
				// data directly.
				if (name.Equals("addArenaPoint")) pvpResult.addArenaPoint = JsonUtil.GetValueInt(r);
				else if (name.Equals("winStreakBonusPoint")) pvpResult.winStreakBonusPoint = JsonUtil.GetValueInt(r);
				else if (name.Equals("allKillBonus")) pvpResult.allKillBonus = JsonUtil.GetValueInt(r);
				else if (name.Equals("vipBonusTrophy")) pvpResult.vipBonusTrophy = JsonUtil.GetValueInt(r);
				else if (name.Equals("rewardArenaTrophy")) pvpResult.rewardArenaTrophy = JsonUtil.GetValueInt(r);
				else if (name.Equals("dailyRewardCnt")) pvpResult.dailyRewardCnt = JsonUtil.GetValueInt(r);
				else if (name.Equals("maxDailyRewardCnt")) pvpResult.maxDailyRewardCnt = JsonUtil.GetValueInt(r);
				else if (name.Equals("rewardArenaTrophyStatus")) pvpResult.rewardArenaTrophyStatus = (ARENATROPHY_REWARD_STATUS)JsonUtil.GetValueInt(r);
				else if (name.Equals("arenaPoint")) Global.me.myPVP.thisWeekPoint = JsonUtil.GetValueInt(r);
				else if (name.Equals("arenaTrophy")) Global.me.myPVP.trophy = JsonUtil.GetValueInt(r);
				else if (name.Equals("arenaLife")) Global.me.myPVP.life = JsonUtil.GetValueInt(r);
				else if (name.Equals("unreadMailCount")) Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(r);
				else if (name.Equals("stats")) Global.me.ParseStats(r, false);
			}

			// These three steps run only after a full parse. The battle log is therefore reset
			// only once the result has been handled, and a parse failure leaves it as collected.
			Global.nmlog.GameOver(null, 0, null);
			ConfigUI.SaveOptionsOnServer();
			BattleLogCollector.Instance.Reset();
		}
		catch (Exception e)
		{
			Debug.LogError("[E] RenewalFinishArenaOk exception:" + e, LogFilter.NETWORK);
			Debug.LogException(e);
		}

		// The scene gets the result even after an exception, with whatever fields were filled.
		NotifyResult(result.scene, "OnRenewalFinishArenaOk", pvpResult);
	}
	#endregion

	private void ParseArenaInfo( string text, out PVPUserInfo battleInfo )
	{
		// Defaults of 0 for both price fields give a rematch cost of type 0 and value 0 when the
		// reply has neither.
		battleInfo = new PVPUserInfo();
		int nextType = 0, nextValue = 0;

		LitJson.JsonReader r = new LitJson.JsonReader( text );
		while (r.Read())
		{
			if (r.Token != LitJson.JsonToken.PropertyName)
				continue;
			string name = JsonUtil.GetPropertyName( r );
			// Switches on the first letter to narrow down the names to compare. Names starting
			// with 'b', 'd', 'e' or any unlisted letter are ignored.
			switch (name[0]) {
			case 'b':
				break;
			case 'd':
				break;
			case 'e':
				break;
			case 'g':
				if( name.Equals( "gameKey" ) ) 
				{
					LevelPlayData.GameKey = JsonUtil.GetValueInt( r );
				}
				break;
			case 'a':
				// Properties starting with 'a' update the player's stored arena life, maximum
				// life, weekly points and trophies.
				if( name.Equals( "arenaMaxLife" ) ) 
				{
					Global.me.myPVP.lifeMax = JsonUtil.GetValueInt( r );
				}
				else if( name.Equals( "arenaLife" ) ) 
				{
					Global.me.myPVP.life = JsonUtil.GetValueInt( r );
				}
				else if( name.Equals( "arenaPoint" ) ) 
				{
					Global.me.myPVP.thisWeekPoint = JsonUtil.GetValueInt( r );
				}
				else if( name.Equals( "arenaTrophy" ) ) 
				{
					Global.me.myPVP.trophy = JsonUtil.GetValueInt( r );
				}
				break;
			case 'c':
				if( name.Equals( "chaoticStone" ) ) 
				{
					Global.me.ChaoticStone = JsonUtil.GetValueInt( r );
				}
				break;
			case 'f':
				if( name.Equals( "friendshipPoint" ) ) 
				{
					Global.me.FriendshipPoint = JsonUtil.GetValueInt( r );
				}
				break;
			case 'o':
				// "opponent" fills battleInfo through its own loader. The opponent's id and points
				// are read from separate properties.
				if( name.Equals( "opponent" ) )
					battleInfo.LoadOpponentProperty( r );
				else if (name.Equals( "opponentUID" ))
					battleInfo.enemyData.userId = JsonUtil.GetValueLong( r );
				else if (name.Equals( "opponentArenaPoint" ))
					battleInfo.point = JsonUtil.GetValueInt( r );
				break;
			case 'l':
				if( name.Equals( "losePoint" ) )
					battleInfo.losePoint = JsonUtil.GetValueInt( r );
				break;
			case 'm':
				if( name.Equals( "matchCnt" ) )
					battleInfo.matchCnt = JsonUtil.GetValueInt( r );
				break;
			case 'n':
				if( name.Equals( "nextPriceType" ) )
					nextType = JsonUtil.GetValueInt( r );
				else if (name.Equals( "nextPriceValue" ))
					nextValue = JsonUtil.GetValueInt( r );
				break;
			case 's':
				if( name.Equals("stats") )
				{
					Global.me.ParseStats(r,false);
				}
				break;
			case 'w':
				if( name.Equals( "weeklyPlayCount" ) )
				{
					Global.me.myPVP.thisWeeklyPlayCount = JsonUtil.GetValueInt( r );
				}
				else if ( name.Equals( "winPoint" ) )
					battleInfo.winPoint = JsonUtil.GetValueInt( r );
				break;
			}
		}

		// The rematch price is built after the loop, because its type and value may arrive in
		// either order.
		battleInfo.nextRematchCost = new RewardData( nextType, nextValue, 0, 0 );
		// Publishes the parsed opponent as the current enemy. AbnormalStartArena later reads its
		// user id. This line is reached only when parsing finished without an exception.
		Global.userMgr.enemyData = battleInfo.enemyData;
	}
}
