/*
 * Receives string callbacks from native plugins on one persistent GameObject and routes them into
 * game state, popups, server requests and an optional event receiver. The static instance property
 * finds or creates that object by the configured callback name, and static delegates let other
 * code hook Update, pause and disable. A purchase runs OnPurchase or OnGetRemainTransactions, then
 * parsePurchases fills purchaseTable_, SendVerify asks the server to verify, and OnVerifyBillingOk
 * marks entries verified and consumes them through Consume. verifyParam_, retryCount_ and
 * isPurchasePhase_ carry state from a verify request to its retries, so SetVerifyRetryCount runs
 * before each new SendVerify sequence. Location, sign-in, channel and social callbacks mostly
 * update shared plugin state and forward a message to eventReceiver.
 */
using UnityEngine;
using System;
using System.Text;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Plugins 로부터 Callback 받기 위한 Singleton 인스턴스.
/// </summary>
public class PluginsCallback : MonoBehaviour
{
	/// <summary>
	/// Hook signature for the parameterless static callbacks invoked from Update and OnDisable.
	/// </summary>
	public delegate void OnProc();
	/// <summary>
	/// Hook signature for the pause callback; receives the pause flag Unity passes to
	/// OnApplicationPause.
	/// </summary>
	public delegate void OnProc2(bool pause);

	/// <summary>
	/// Backing field of instance; stays null until the getter first runs or after null is assigned
	/// to instance.
	/// </summary>
	private static PluginsCallback instance_ = null;
	
	/// <summary>
	/// Update Callback, Set from user
	/// </summary>
	public static OnProc onUpdateProc = null;
	
	/// <summary>
	/// ApplicationPause Callback, Set from user
	/// </summary>
	public static OnProc2 onApplicationPauseProc = null;
	
	/// <summary>
	/// Disable Callback, Set from user
	/// </summary>
	public static OnProc onDisableProc = null;

	/// <summary>
	/// Last non-empty purchase JSON sent by SendVerify, kept so OnVerifyBillingFail and
	/// ResetResendVerify can resend the same payload.
	/// </summary>
	private string verifyParam_;
	/// <summary>
	/// Verify attempts left; SetVerifyRetryCount resets it and OnVerifyBillingFail decrements it
	/// before testing.
	/// </summary>
	public int retryCount_;
	/// <summary>
	/// True when verification was started by OnPurchase and false when started by
	/// OnGetRemainTransactions; OnVerifyBillingFail retries only while it is true.
	/// </summary>
	private bool isPurchasePhase_;
	public GameObject eventReceiver;
	/// <summary>
	/// Purchases keyed by transaction id, rebuilt by parsePurchases and updated by
	/// OnVerifyBillingOk.
	/// </summary>
	private BetterDictionary<string, PurchaseData> purchaseTable_ = new BetterDictionary<string, PurchaseData>();
	
	
	/// <summary>
	/// PluginsCallback Client Instance
	/// ※ 의도적으로 Awake() 와 OnDestory()를 정의하지 않았다.
	/// </summary>
	public static PluginsCallback instance
	{
		get
		{
			// Lazily resolves the instance: an existing object with the callback name is reused,
			// otherwise a new one is created and kept across scene loads.
			if (instance_ == null)
			{
				string instanceName = Plugins.common.callbackName;
				GameObject obj = GameObject.Find(instanceName);
				if (obj == null)
				{
					obj = new GameObject(instanceName);
					GameObject.DontDestroyOnLoad(obj);
				}

				// Reuses a PluginsCallback already attached to the found object, so repeated
				// lookups never add a second component.
				instance_ = obj.GetComponent<PluginsCallback>();
				if (instance_ == null)
				{
					instance_ = obj.AddComponent<PluginsCallback>();
				}
			}
			
			return instance_;
		}
		set
		{
			// Only assigning null has an effect: it destroys the whole GameObject and clears the
			// cache; a non-null value is ignored.
			if (value == null && instance_ != null)
			{
				GameObject.Destroy(instance_.gameObject);
				instance_ = null;
			}
		}
	}
	
	
	/// <summary>
	/// PluginsCallback 인스턴스가 생성되어 있는지 확인만 가능하고 생성은 하지 않는 함수.
	/// </summary>
	public static bool IsCreated()
	{
		// Reads the backing field directly, unlike instance, which would create the object as a
		// side effect.
		return instance_ != null;
	}
	
	
	/// <summary>
	/// Empty on purpose; calling it only forces the instance getter to create the object.
	/// </summary>
	public void Install()
	{
		// just for initialize
	}
	
	
	/// <summary>
	/// Each Unity lifecycle handler forwards to its static hook when one is set; the hooks are
	/// static, so they stay set after this object is destroyed.
	/// </summary>
	private void Update()
	{
		if (onUpdateProc != null)
		{
			onUpdateProc();
		}
	}
	
	private void OnApplicationPause(bool pause)
	{
		if (onApplicationPauseProc != null)
		{
			onApplicationPauseProc(pause);
		}
	}
	
	private void OnDisable()
	{
		if (onDisableProc != null)
		{
			onDisableProc();
		}
	}

	/// <summary>
	/// Reads the "r" and "d" properties from the JSON; either one stays an empty string when
	/// absent, and the pair is queued even then.
	/// </summary>
	private void OnHandleOpenUrl(string json)
	{
		string requestID = string.Empty;
		string data = string.Empty;

		JsonReader reader = new JsonReader(json);
		while (reader.Read())
		{
			if (!JsonUtil.IsPropertyToken(reader))
			{
				continue;
			}

			string key = JsonUtil.GetPropertyName(reader);
			if (key.Equals("r"))
			{
				requestID = JsonUtil.GetValue(reader);
			}
			else if (key.Equals("d"))
			{
				data = JsonUtil.GetValue(reader);
			}
		}

		UrlRequestDataManager.AddUrlRequest(requestID, data);
	}

	/// <summary>
	/// Timeout path: sends a message to itself so the failure runs through OnGetLocationFailed with
	/// no error text.
	/// </summary>
	void OnTryGetGpsLocationTimeOut()
	{
		instance.SendMessage("OnGetLocationFailed_Empty");
	}

	void OnGetLocation(string json)
	{
		// Cancels a pending timeout invoke so a late timeout cannot overwrite the fix received
		// here.
		instance.CancelInvoke("OnTryGetGpsLocationTimeOut");

		Vector2 gps = Vector2.zero;
		if (!string.IsNullOrEmpty(json))
		{
			JsonReader reader = new JsonReader(json);
			while (reader.Read())
			{
				if (!JsonUtil.IsPropertyToken(reader))
				{
					continue;
				}
				
				string key = JsonUtil.GetPropertyName(reader);
				if (key.Equals("latitude"))
				{
					gps.x = JsonUtil.GetValueFloat(reader);
				}
				else if (key.Equals("longitude"))
				{
					gps.y = JsonUtil.GetValueFloat(reader);
				}
			}
		}

		// Exact (0, 0), including JSON without either coordinate, counts as no fix and goes to the
		// failure path, which may fall back to country coordinates.
		if (gps == Vector2.zero)
		{
			OnGetLocationFailed("{\"error\":\"zero coordinates\"}");
			return;
		}

		// A real fix clears hasVirtualGpsCoord, telling it apart from the country fallback set in
		// OnGetLocationFailed.
		Plugins.common.hasGpsCoord = true;
		Plugins.common.hasVirtualGpsCoord = false;
		Plugins.common.gpsCoord = gps;
		
		// The waiting scene is notified only while active and is then cleared, so each request
		// notifies it once; an inactive scene stays registered without being notified.
		if (null != Plugins.common.CallbackScene && Plugins.common.CallbackScene.activeInHierarchy)
		{
			Plugins.common.CallbackScene.SendMessage("OnGetGpsLocationOk");
			Plugins.common.CallbackScene = null;
		}
	}

	void OnGetLocationFailed_Empty()
	{
		OnGetLocationFailed(string.Empty);
	}

	void OnGetLocationFailed(string json)
	{
		// Cancelled here too, since this handler can also be reached directly by the plugin before
		// the timeout fires.
		instance.CancelInvoke("OnTryGetGpsLocationTimeOut");

		string errString = string.Empty;
		if (!string.IsNullOrEmpty(json))
		{
			JsonReader reader = new JsonReader(json);
			while (reader.Read())
			{
				if (!JsonUtil.IsPropertyToken(reader))
				{
					continue;
				}
				
				string key = JsonUtil.GetPropertyName(reader);
				if (key.Equals("error"))
				{
					errString = JsonUtil.GetValue(reader);
				}
			}
		}

		// The "error" property is logged only when present; an empty or missing JSON skips the log
		// but still runs the fallback below.
		if (!string.IsNullOrEmpty(errString))
		{
			Debug.LogError(errString, LogFilter.SYSTEM);
		}

		Vector2 gpsCoord;
		// Falls back to coordinates derived from the country; success still reports
		// OnGetGpsLocationOk, but with hasVirtualGpsCoord set.
		if (Plugins.common.GetCoordinatesFromCountry(out gpsCoord))
		{
			Plugins.common.hasGpsCoord = true;
			Plugins.common.hasVirtualGpsCoord = true;
			Plugins.common.gpsCoord = gpsCoord;
			
			if (null != Plugins.common.CallbackScene && Plugins.common.CallbackScene.activeInHierarchy)
			{
				Plugins.common.CallbackScene.SendMessage("OnGetGpsLocationOk");
				Plugins.common.CallbackScene = null;
			}
		}
		else
		{
			// No fallback either: all GPS state is cleared to zero and the waiting scene receives
			// OnGetGpsLocationFail instead.
			Plugins.common.hasGpsCoord = false;
			Plugins.common.hasVirtualGpsCoord = false;
			Plugins.common.gpsCoord = Vector2.zero;
			
			if (null != Plugins.common.CallbackScene && Plugins.common.CallbackScene.activeInHierarchy)
			{
				Plugins.common.CallbackScene.SendMessage("OnGetGpsLocationFail");
				Plugins.common.CallbackScene = null;
			}
		}
	}

	void OnQuestCompleted(string questID)
	{
		// An empty quest id is dropped without a server request.
		if (!string.IsNullOrEmpty(questID))
		{
			Global.packetTransfer.CompleteQuest(base.gameObject, questID);
		}
	}
	
	void OnCaptureStateChanged(string str)
	{
		if (!Plugins.GameCenter.IsCaptureOverlayVisible())
		{
			if (Plugins.GameCenter.UnregisterCaptureStateChangedListener())
			{
			}
		}

		// Runs whether or not the capture overlay is still visible.
		Global.googleVideoRecording.UpdateWaterMark(true);
	}

	/// <summary>
	/// The four story-post handlers forward the plugin result unchanged to eventReceiver and drop
	/// it when no receiver is set.
	/// </summary>
	void OnPostKakaoStoryPhoto(string result)
	{
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnPostKakaoStoryPhoto", result);
		}
	}

	void OnPostKakaoStoryPhotoFail(string result)
	{
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnPostKakaoStoryPhotoFail", result);
		}
	}

	void OnPostKakaoStoryNote(string result)
	{
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnPostKakaoStoryNote", result);
		}
	}

	void OnPostKakaoStoryNoteFail(string result)
	{
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnPostKakaoStoryNoteFail", result);
		}
	}

	/// <summary>
	/// One parsed purchase; itemid, marketTID, localcents and localcurrency come from
	/// parsePurchases, while fusn, bonus and verified are filled by OnVerifyBillingOk.
	/// </summary>
	public class PurchaseData
	{
		public string itemid;
		public string marketTID;
		public long localcents_;
		/// <summary>
		/// Property over the public localcents_ field; both read and write the same value.
		/// </summary>
		public long	localcents { get { return localcents_; } set { localcents_ = value; } }
		public string localcurrency;
		public long fusn = 0L;
		public bool bonus = false;
		public bool verified = false;
	}

	public BetterDictionary<string, PurchaseData> PurchaseTable
	{
		get
		{
			return purchaseTable_;
		}
	}

	/// <summary>
	/// Empty product lists are not forwarded.
	/// </summary>
	void OnGetProducts(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			Plugins.FenretosIAP.OnGetProducts(text);
		}
	}

	/// <summary>
	/// Handles pending transactions reported by the store; hides the progress indicator first so it
	/// closes even when nothing is pending.
	/// </summary>
	void OnGetRemainTransactions(string text)
	{
		Global.progress.Hide();

		// Every backslash is removed before parsing, so escaped quotes such as \" become plain
		// quotes; the stripped text is also what gets verified and resent.
		text = text.Replace("\\", string.Empty);
		if (!string.IsNullOrEmpty(text))
		{
			parsePurchases(text);
		}
		
		// Marks this as a non-purchase verify, so OnVerifyBillingFail returns at once and no retry
		// or popup follows a failure here.
		isPurchasePhase_ = false;
		SetVerifyRetryCount();
		SendVerify(text);
	}

    private void SendVerify(string text)
	{
		// Nothing is sent for empty text and verifyParam_ keeps its previous value.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		
		verifyParam_ = text;
		
		Global.me.renewEnable = false;

		// One service type sends a consume request per table entry using the table key as tID;
		// every other type sends the whole purchase JSON in one request.
		if (Global.service.GetType() == Service.TYPE.CN_XIAOMI)
		{
			BetterDictionary<string, PurchaseData>.Enumerator enumerator = purchaseTable_.GetEnumerator();
			
			// Logs any count other than 1, but only an empty table aborts; with two entries both
			// requests are still sent.
			if (purchaseTable_.Count != 1)
			{
				Debug.LogError(LogFilter.IAP, "purchaseTable_.Count is not 1 : {0}", purchaseTable_.Count);
				{
					if (purchaseTable_.Count <= 0)
					{
						// Reports failure directly, which is ignored unless isPurchasePhase_ is
						// true.
						OnVerifyBillingFail();
						return;
					}
				}
			}
			
			while (enumerator.MoveNext())
			{
				StringBuilder url;
				url = new StringBuilder();
				
				url.Append("XiaomiConsume")
					.Append("?tID=").Append(enumerator.Current.Key)
					.Append("&xiaomiUID=").Append(Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.XIAOMI));
				
				Global.www.Get(url.ToString(), base.gameObject, "VerifyBillingOk", "VerifyBillingFail", isPurchasePhase_, 0, false, 60.0f, true, false);
			}
		}
		else
		{
			StringBuilder url;
			url = new StringBuilder();
			// The raw purchase JSON is Base64-encoded into the query; review is always 0 here.
			url.Append("VerifyBilling")
				.Append("?purchases=").Append(CryptUtil.Base64Encode(text))
				.Append("&storeType=").Append(Plugins.FenretosIAP.GetStoreType())
				.Append("&cID=").Append(Plugins.FenretoS.PlayerId)
				.Append("&review=").Append(0);
			
			Global.www.Get(url.ToString(), base.gameObject, "VerifyBillingOk", "VerifyBillingFail", isPurchasePhase_, 0, false, 60.0f, true, false);
		}
	}
	
	
	public void OnVerifyBillingOk(string text)
	{
		// An empty server reply is treated as a verify failure: the error popup appears only while
		// a purchasing scene waits, and billing is reset either way.
		if (string.IsNullOrEmpty(text))
		{
			if (null != Plugins.FenretosIAP.CallbackScene)
			{
				Global.popup.ShowOk(Localization.Get("SHOP_ERR_CASH_2"), null, string.Empty, NGUIText.Alignment.Automatic);
			}
			Plugins.FenretosIAP.ResetBilling();
			return;
		}
		
		List<string> succList = new List<string>();
		List<string> failList = new List<string>();
		
		// Walks top-level property names; each known key hands the reader to its own parser, which
		// advances it past that value.
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
			{
				continue;
			}
			
			string key = JsonUtil.GetPropertyName(reader);
			// succIDs is an array of objects; the fields are reset at each object start so values
			// from one entry never carry into the next.
			if (key.Equals("succIDs"))
			{
				string tid = null;
				long fusn = 0;
				bool bonus = false;
				
				while (reader.Read())
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						// succIDs ends.
						break;
					}
					else if (JsonUtil.IsObjectStartToken(reader))
					{
						tid = null;
						fusn = 0;
						bonus = false;
					}
					else if (JsonUtil.IsObjectEndToken(reader))
					{
						// At each object end the id goes to succList, and the cached purchase, if
						// found, is marked verified with its fusn and bonus values.
						if (!string.IsNullOrEmpty(tid))
						{
							succList.Add(tid);
							
							PurchaseData data = purchaseTable_[tid];
							if (data != null)
							{
								data.verified = true;
								data.fusn = fusn;
								data.bonus = bonus;
							}
							else
							{
								Debug.LogError(LogFilter.IAP, "OnVerifyBillingOk() : Couldn't find cached purcahse data.", new object[0]);
							}
						}
						else
						{
							Debug.LogError(LogFilter.IAP, "OnVerifyBillingOk() : Json Object is Empty!", new object[0]);
						}
					}
					else if (JsonUtil.IsPropertyToken(reader))
					{
						if (JsonUtil.IsPropertyName(reader, "transactionId"))
						{
							tid = JsonUtil.GetValue(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "fusn"))
						{
							fusn = JsonUtil.GetValueLong(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "bonus"))
						{
							bonus = JsonUtil.GetValueBoolean(reader);
						}
					}
				}
			}
			else if (key.Equals("failedIDs"))
			{
				// Unlike succIDs, tid and error are not reset between objects, so an entry without
				// a field reuses the previous entry's value.
				string tid = string.Empty;
				int error = 0;
				
				while (reader.Read())
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						// failedIDs ends.
						break;
					}
					else if (JsonUtil.IsObjectEndToken(reader))
					{
						Debug.LogError(LogFilter.IAP, "Failed to verify transaction: tids={0}, error={1}", tid, error);
						
						// Results 2 and 8 are moved into succList, so those transactions are
						// consumed and reported like verified ones; any other result goes to
						// failList.
						if (error == 2 || error == 8)
						{
							succList.Add(tid);
						}
						else
						{
							failList.Add(tid);
						}
					}
					else if (JsonUtil.IsPropertyToken(reader))
					{
						if (JsonUtil.IsPropertyName(reader, "transactionId"))
						{
							tid = JsonUtil.GetValue(reader);
						}
						else if (JsonUtil.IsPropertyName(reader, "result"))
						{
							error = JsonUtil.GetValueInt(reader);
						}
					}
				}
			}
			else if (key.Equals("peList"))
			{
				// The remaining keys each load shop or stage data from the same reply; the reader
				// is passed on so each loader consumes its own value.
				Global.me.shopEvent.LoadFirstPurchaseEventList(reader);
			}
			else if (key.Equals("leftHiddenEncounters"))
			{
				Global.me.hiddenStage.remainOpenChanceCount = JsonUtil.GetValueInt(reader);
			}
			else if (key.Equals("fpi"))
			{
				Global.me.shopEvent.freeShop.LoadFreeShopItemList(reader, WWWUtil.recentNow);
			}
			else if (key.Equals("pll"))
			{
				Global.me.myShop.LoadPurchaseLimitList(reader);
			}
			else if (key.Equals("dpc"))
			{
				Global.me.myShop.LoadPurchaseDailyLimitList(reader);
			}
			else if (key.Equals("rpstep"))
			{
				Global.me.myShop.refreshGoodsManager.LoadLastPurchasedRefreshGoods(reader);
			}
		}
		
		// With any success, the ids are consumed on the client and on the server, then either the
		// waiting scene receives BuyGoodsOk or, without one, a global event is dispatched and a
		// toast shows any cash gained.
		if (succList.Count > 0)
		{
			BuyGoodsResult result = new BuyGoodsResult(text);
			
			// consume succeeded IDs.
			Consume(succList, false);
			
			if (null != Plugins.FenretosIAP.CallbackScene)
			{
				Plugins.FenretosIAP.CallbackScene.SendMessage("BuyGoodsOk", result, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CASH_BUYED, null));

				if (Global.me.CashGain > 0)
				{
					Plugins.common.ShowToast(string.Format(Localization.Get("COMMON_REWARD_CASH"), Global.me.CashGain), 10);
				}
			}
		}
		else if (null != Plugins.FenretosIAP.CallbackScene)
		{
			Global.popup.ShowOk(Localization.Get("SHOP_ERR_CASH_2"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
		
		// Failed ids are consumed client-only, and only when no purchasing scene waits, which is
		// the pending-transaction path.
		if (null == Plugins.FenretosIAP.CallbackScene)
		{
			Consume(failList, true);
		}
		
		// Billing is reset on every path that reaches the end of a parsed reply.
		Plugins.FenretosIAP.ResetBilling();
	}
	
	public void OnVerifyBillingFail()
	{
		// Failures outside a purchase, from OnGetRemainTransactions or consume requests, are
		// ignored here.
		if (!isPurchasePhase_)
		{
			return;
		}
		
		// Decrements before testing: with 3 attempts, the first two failures resend and the third
		// shows the popup, so at most three requests go out; with 1, the first failure shows the
		// popup.
		if (0 >= --retryCount_)
		{
			string title = Localization.Get("ERROR1") + ErrorUtil.BillingErrorMessage(BillingErrorCode.VERIFY);
			// Choosing OK calls ResetResendVerify by name on this object.
			Global.popup.ShowOkCancel(title, base.gameObject, "ResetResendVerify", string.Empty);
		}
		else
		{
			SendVerify(verifyParam_);
		}
	}
	
	/// <summary>
	/// Restores the full retry budget and resends the last stored payload.
	/// </summary>
	private void ResetResendVerify()
	{
		SetVerifyRetryCount();
		SendVerify(verifyParam_);
	}
	
	/// <summary>
	/// Builds the consume payload; for ids t1 and t2 the text is {"transactionIds":["t1","t2"]}. An
	/// empty list sends nothing.
	/// </summary>
	private void Consume(List<string> tidList, bool clientOnly)
    {
        if (tidList.Count == 0)
        {
            return;
        }

        StringBuilder sb = new StringBuilder(128);
        sb.Append("{\"transactionIds\":[");
        for (int i = 0; i < tidList.Count; i++)
        {
            if (i != 0)
            {
                sb.Append(",");
            }
            sb.Append("\"");
            sb.Append(tidList[i]);
            sb.Append("\"");
        }
        sb.Append("]}");

        // The plugin consume always runs; the server request below is skipped for the one special
        // service type or when clientOnly is true.
        Plugins.FenretosIAP.Consume(sb.ToString());
		
		if (Global.service.GetType() != Service.TYPE.CN_XIAOMI && !clientOnly)
		{
			string url = string.Empty;
			url += "ConsumeBilling";
			url += "?storetype=" + Plugins.FenretosIAP.GetStoreType();
			url += "&purchases=" + CryptUtil.Base64Encode(sb.ToString());
	        url += "&cID=" + Plugins.FenretoS.PlayerId;
	        
	        Global.www.Get(url, base.gameObject, "ConsumeBillingOk", "ConsumeBillingFail", false, 0, false, 20.0f, true, false);
		}
	}
	
	public void OnConsumeBillingOk(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
	}
	
	public void OnConsumeBillingFail()
	{
		Debug.LogError(LogFilter.IAP, "OnConsumeBillingFail()", new object[0]);
	}
	
	private void parsePurchases(string text)
	{
		// Cleared first, so the table holds only this payload's purchases; empty text leaves it
		// empty.
		purchaseTable_.Clear();
		
		if (!string.IsNullOrEmpty(text))
		{
			PurchaseData purchase = null;
			string tid = string.Empty;
			
			JsonReader reader = new JsonReader(text);
			while (reader.Read())
			{
				// Each object start begins a new PurchaseData, and each object end stores it under
				// the latest transactionId seen.
				if (JsonUtil.IsObjectStartToken(reader))
				{
					purchase = new PurchaseData();
				}
				else if (JsonUtil.IsObjectEndToken(reader))
				{
					purchaseTable_.Add(tid, purchase);
				}
				else if (JsonUtil.IsPropertyToken(reader))
				{
					if (JsonUtil.IsPropertyName(reader, "itemId"))
					{
						purchase.itemid = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "transactionId"))
					{
						tid = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "marketTID"))
					{
						purchase.marketTID = JsonUtil.GetValue(reader);
					}
					else if (JsonUtil.IsPropertyName(reader, "localmicrocents"))
					{
						// Integer division by 10000 truncates, for example 12345678 becomes 1234.
						purchase.localcents = JsonUtil.GetValueLong(reader) / 10000;
					}
					else if (JsonUtil.IsPropertyName(reader, "localcurrency"))
					{
						purchase.localcurrency = JsonUtil.GetValue(reader);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Player-initiated purchase result: parses the table, verifies with retries enabled, then logs
	/// each table entry.
	/// </summary>
	private void OnPurchase(string text)
	{
		Global.packetTransfer.HidePurchaseProgress();

		if (!string.IsNullOrEmpty(text))
		{
			parsePurchases(text);
		}
		
		// Set before SendVerify so a failure of this verify can retry.
		isPurchasePhase_ = true;
		SetVerifyRetryCount();
		SendVerify(text);
		
		// Iterates by index over Keys and Values, keeping each id paired with its purchase data.
		for (int i = 0, PurchaseTableCount = PurchaseTable.Count; i < PurchaseTableCount; ++i)
		{
			Global.nmlog.BuyCash(PurchaseTable.Keys[i], PurchaseTable.Values[i].marketTID, PurchaseTable.Values[i].bonus);
			
			// The third-party purchase report is skipped on Android CN services.
			if (!Global.service.IsAndroidCN())
			{
				Plugins.thirdparty.ReportPurchaseEvent(PurchaseTable.Keys[i], PurchaseTable.Values[i]);
			}
		}
	}
	
	private void OnPurchaseFailed(string text)
	{
		Global.packetTransfer.HidePurchaseProgress();
		
		// Billing is reset before any error check, so every return path below leaves it reset.
		Plugins.FenretosIAP.ResetBilling();
		
		if (!string.IsNullOrEmpty(text))
		{
			string error = JsonUtil.GetValue(text, "error");
			
			// Only KR_GLOBAL maps store error codes: "-1005" returns silently, "7" and "3" show
			// the SHOP_ERR_CASH_3 popup, and only "7" asks for remaining transactions once that
			// popup is confirmed.
			if (Global.service.GetType() == Service.TYPE.KR_GLOBAL)
			{
				if (error.Equals("-1005"))
				{
					//USER_CANCELED
					return;
				}
				else if (error.Equals("7")	// kSKErrorPaymentCancelled
					|| error.Equals("3")	// kSSErrorTransactionIDLengthZero
					)
				{
					Global.popup.ShowOk(Localization.Get("SHOP_ERR_CASH_3"), delegate()
					{
						// reset pending transactions.
						if (error.Equals("7"))
						{
							Plugins.FenretosIAP.GetRemainTransactions(true);
						}
					});
					return;
				}
			}
			else if (error.Equals("5")	// kJSONErrorPACKAGE_NAME_MISMATCH
				)
			{
				// Outside KR_GLOBAL, error "5" returns silently; on KR_GLOBAL, "5" falls through
				// to the generic popup.
				return;
			}
		}
		
		// Reached for empty text and for every error not handled above.
		Global.popup.ShowOk(Localization.Get("SHOP_ERR_CASH_1"), null, string.Empty, NGUIText.Alignment.Automatic);
	}
	
	private void OnConsume(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
	}

	/// <summary>
	/// Sets the verify budget used by OnVerifyBillingFail: 1 attempt for the special service type,
	/// 3 otherwise.
	/// </summary>
	private void SetVerifyRetryCount()
	{
		if (Global.service.GetType() == Service.TYPE.CN_XIAOMI)
		{
			retryCount_ = 1;
		}
		else
		{
			retryCount_ = 3;
		}
	}

	private void OnSignIn(string playerId)
	{
		// The checked id is stored and passed to every later step, so all of them see the same
		// value before the receiver is notified.
		string checkedPlayerId = Plugins.FenretoS.CheckPlayerId(playerId);
		
		Plugins.FenretoS.PlayerId = checkedPlayerId;
		Plugins.security.Init(checkedPlayerId);
		Plugins.thirdparty.OnSignIn(checkedPlayerId);

		// All local notifications are cancelled on each sign-in.
		LocalNotificationManager.CancelAllNotifications();
		
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnSignIn");
		}
	}
	
	private void OnSignInFailed(string error)
	{
		// Empty errors are dropped without notifying the receiver.
		if (!string.IsNullOrEmpty(error))
		{
			if (eventReceiver != null)
			{
				eventReceiver.SendMessage("OnSignInFailed", error);
			}
		}
	}

	private void OnConnectToChannel()
	{
		if (null != eventReceiver)
		{
			eventReceiver.SendMessage("OnConnectToChannel", SendMessageOptions.DontRequireReceiver);
		}
		
		Plugins.FenretoS.RequestChannelProfile(Plugins.FenretoS.channelCode);
		
		// Achievements and leaderboards are reported only for the two listed channel codes.
		if (Plugins.FenretoS.channelCode == PluginsFenretoS.Channel.GooglePlus
		    || Plugins.FenretoS.channelCode == PluginsFenretoS.Channel.GameCenter
			)
		{
			Global.me.ReportAchievements();
			Global.me.ReportLeaderboards();
		}

		Plugins.thirdparty.FBLogEvent(PluginsThirdParty.FB_EVENT_COMPLETE_REGISTRATION);
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CHANNEL_STATE_CHANGED, null));
		// Marked OK only after the listeners and the state-change event have run.
		Plugins.FenretoS.channelSignedInResult = PluginsFenretoS.ChannelSignInResult.OK;
	}
	
	private void OnConnectToChannelFailed(string error)
	{
		if (!string.IsNullOrEmpty(error))
		{
			if (null != eventReceiver)
			{
				eventReceiver.SendMessage("OnConnectToChannelFailed", error, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	private void OnChannelSignIn()
	{
		Plugins.FenretoS.channelSignedInResult = PluginsFenretoS.ChannelSignInResult.OK;
	}
	
	private void OnChannelSignInFailed()
	{
		Plugins.FenretoS.channelSignedInResult = PluginsFenretoS.ChannelSignInResult.FAIL;
	}

	private void OnDisconnectFromChannel()
	{
		// The session is reset before the receiver and the events run, so they see the
		// disconnected state.
		Plugins.FenretoS.ResetSession();
		
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnDisconnectFromChannel");
		}

		// Each channel's data is cleared only when that channel no longer reports a connection.
		if (Plugins.FenretoS.isFacebookConnected == false)
		{
			Global.me.ClearChannelData(PluginsFenretoS.Channel.Facebook);
		}

		if (Global.service.IsGooglePlusConnected() == false)
		{
			Global.me.ClearChannelData(PluginsFenretoS.Channel.GooglePlus);
		}
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.SHIELDLEVEL_CHANGED, null));
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CHANNEL_STATE_CHANGED, null));
	}
	
	private void OnDisconnectFromChannelFailed(string error)
	{
		if (!string.IsNullOrEmpty(error))
		{
			if (eventReceiver != null)
			{
				eventReceiver.SendMessage("OnDisconnectFromChannelFailed", error);
			}
		}
	}
	
	/// <summary>
	/// Stores the player id from the plugin, then passes the current connect option, not the id, to
	/// the receiver.
	/// </summary>
	private void OnSelectChannelConnectOption(string playerId)
	{
		Plugins.FenretoS.PlayerId = playerId;
		
		if (eventReceiver != null)
		{
			
			eventReceiver.SendMessage("OnSelectChannelConnectOption", Plugins.FenretoS.channelConnectOption);
		}
	}
	
	private void OnSelectChannelConnectOptionFailed(string error)
	{
        // An empty error becomes "invalid", so this handler always notifies the receiver, unlike
        // the other failure handlers that drop empty errors.
        if(string.IsNullOrEmpty(error))
        {
            error = "invalid";
        }
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnSelectChannelConnectOptionFailed", error);
		}
	}

	private void OnChannelChanged()
	{
	}

	/// <summary>
	/// Profile and friend handlers load non-empty data, then always dispatch their event, even when
	/// the text was empty.
	/// </summary>
	void OnRequestFacebookProfile(string text)
	{
		if(!string.IsNullOrEmpty(text))
		{
			Global.me.friendData.LoadJson(text, PluginsFenretoS.Channel.Facebook);
		}

		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.SHIELDLEVEL_CHANGED, null));
	}

	void OnRequestFacebookFriends(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			Global.userMgr.ParseRealFriendList(text, PluginsFenretoS.Channel.Facebook);
		}
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.FB_FRIENDLIST_RECEIVED, null));
	}

	void OnRequestGameCenterProfile(string text)
	{
		if(!string.IsNullOrEmpty(text))
		{
			Global.me.friendData.LoadJson(text, PluginsFenretoS.Channel.GooglePlus);

			if (Plugins.GameCenter.IsRecordEnable())
			{
				Global.googleVideoRecording.UpdateWaterMark();
			}
		}
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.SHIELDLEVEL_CHANGED, null));
	}
	
	void OnRequestGameCenterFriends(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			Global.userMgr.ParseRealFriendList(text, PluginsFenretoS.Channel.GooglePlus);
		}
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.FB_FRIENDLIST_RECEIVED, null));
	}

	void OnInviteFacebookFriends(string result)
	{
		// ok is true only when a "result" property equals 1; missing or other values leave it
		// false.
		bool ok = false;
		
		if (!string.IsNullOrEmpty(result))
		{
			ok = false;
			
			JsonReader reader = new JsonReader(result);
			while (reader.Read())
			{
				if (JsonUtil.IsPropertyName(reader, "result"))
				{
					ok = JsonUtil.GetValueInt(reader) == 1;
				}
				else if (JsonUtil.IsPropertyName(reader, "invitefids"))
				{
					// Reads array items until the array ends, skipping the array start token, and
					// logs only the count of invited ids.
					List<string> invitedFids = new List<string>();
					
					while (reader.Read())
					{
						if (JsonUtil.IsArrayEndToken(reader))
						{
							break;
						}
						
						if (JsonUtil.IsArrayStartToken(reader))
						{
							continue;
						}
						
						string fid = JsonUtil.GetValue(reader);
						invitedFids.Add(fid);
					}
					
					Global.nmlog.FriendInvite(invitedFids.Count);
				}
			}
		}
		
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnInviteFacebookFriends", ok);
		}
	}

	private void OnGetUsePushNotification(string pushEnabled)
	{
		Global.progress.Hide();
		
		bool ok = false;
		
		if (!string.IsNullOrEmpty(pushEnabled))
		{
			// Only the exact string "1" means enabled.
			ok = pushEnabled.Equals("1");
		}
		
		if (eventReceiver != null)
		{
			eventReceiver.SendMessage("OnGetUsePushNotification", ok);
		}
	}

	private void OnViewOpened(string result)
	{
		Global.progress.Hide();
		if (null != eventReceiver)
		{
			eventReceiver.SendMessage("OnViewOpened", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void OnRewarded(string result)
	{
		Global.packetTransfer.ClaimRM();
	}

	void OnPostFacebookPhoto(string result)
	{
		if (null != eventReceiver)
		{
			eventReceiver.SendMessage("OnPostFacebookPhoto", result, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnPostFacebookPhotoFail(string result)
	{
		if (null != eventReceiver)
		{
			eventReceiver.SendMessage("OnPostFacebookPhotoFail", result, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnPostFacebookFeed(string result)
	{
		if (null != eventReceiver)
		{
			eventReceiver.SendMessage("OnPostFacebookFeed", result, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnPostFacebookFeedFail(string result)
	{
		if (null != eventReceiver)
		{
			eventReceiver.SendMessage("OnPostFacebookFeedFail", result, SendMessageOptions.DontRequireReceiver);
		}
	}
		
	void OnRefreshToken()
	{
		Global.packetTransfer.UpdateMPayInfoCN();
	}

	void OnLoginLocalInvalid()
	{
		Plugins.FenretoS.ExpireSession(true, "LoadTitle");
	}
	
	void OnCOSDKLoginNotify(string openid)
	{
		string cUserNo = Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.CO);
		// The session expires only when a non-empty id differs from the stored channel id; a
		// matching or empty id is ignored.
		if (!string.IsNullOrEmpty(openid) && cUserNo != openid)
		{
			Plugins.FenretoS.ExpireSession(true, "LoadTitle");
		}
	}

	void OnCOSDKLogoutNotify()
	{
		// Logout does not expire the session while the "title" level is loaded.
		if (Application.loadedLevelName.Equals("title"))
		{
			return;
		}

		Plugins.FenretoS.ExpireSession(true, "LoadTitle");
	}

	void OnShareNotify()
	{
		if (null != eventReceiver)
		{
			eventReceiver.SendMessage("OnShareNotify", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnPushRegIdChanged(string regId)
	{
		// A registration id received while not connected is dropped, not queued.
		if (!Global.me.isConnected)
		{
			return;
		}
		
		Global.packetTransfer.XiaomiUpdateRID(regId);
	}
}
