/*
 * Wraps in-app purchasing in an abstract base with platform subclasses: the Android version, and a
 * Xiaomi variant of it, call static methods on a Java plugin class, while the editor version fakes
 * a successful purchase locally. StartBilling records the callback scene and item code, then sends
 * a server request whose reply goes back to that scene; Purchase later receives the server
 * response and hands it to the store. OnGetProducts parses product JSON into a static price table
 * that GetProductDetails reads. GetRemainTransactions can be throttled to one store query every 30
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

public abstract class PluginFenretoIAP
{
	#region Variable

	//서버검증 실패할 경우 구매 상태를 HTTP 연동시 확인하는 시간 간격. (30초)
	private float timeStamp_ = 0f;

	/// <summary>
	/// Static, so every plugin instance shares one table keyed by item code; a later product with
	/// the same code replaces the earlier entry.
	/// </summary>
	private static Dictionary<string, IAPSkuDetails> skuList_ = new Dictionary<string, IAPSkuDetails>();

	public string itemCode
	{
		get { return itemCode_; }
	}
	protected string itemCode_ = string.Empty;

	protected GameObject refCallbackScene = null;
	public GameObject CallbackScene 
	{ 
		get 
		{
			return refCallbackScene;
		}

		set 
		{
		}
	}

	#endregion

	#region Constructor

	protected PluginFenretoIAP()
	{
	}

	#endregion

	#region Method

	public virtual void InitIAP()
	{}

	public abstract void Consume(string value);
	public abstract string GetStoreType();
	public abstract void Purchase(string serverResponse);
	
	/// <summary>
	/// With ignoreTimeStamp false, a call runs only if at least 30 seconds have passed since the
	/// last run. Because timeStamp_ starts at 0, this also blocks calls in the first 30 seconds
	/// after startup. Example: last run at 100s, a call at 120s is skipped and one at 131s runs.
	/// </summary>
	public void GetRemainTransactions(bool ignoreTimeStamp = true)
	{
		float now = Time.realtimeSinceStartup;
		if (ignoreTimeStamp || now - timeStamp_ >= 30f)
		{
			timeStamp_ = now;
			GetRemainTransactions_Internal();
		}
	}

	protected abstract void GetRemainTransactions_Internal();

	/// <summary>
	/// Reads the JSON token by token. Each object start begins a new entry, and the itemid,
	/// localcurrency, price and formattedPrice properties fill it, while other properties are
	/// ignored. At the object end, the entry is stored only if it has both an item code and a
	/// price.
	/// </summary>
	public void OnGetProducts(string text)
	{
		if (string.IsNullOrEmpty(text))
			return;

		IAPSkuDetails sku = null;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsObjectStartToken(reader))
			{
				sku = new IAPSkuDetails();
				continue;
			}

			if (JsonUtil.IsObjectEndToken(reader))
			{
				if (string.IsNullOrEmpty(sku.itemCode))
					continue;
				if (string.IsNullOrEmpty(sku.price))
					continue;

				// KRW prices go through ConvertKRW before storing, so price holds the adjusted
				// value while formattedPrice keeps the store's own text.
				if (sku.localcurrency.Equals("KRW"))
					sku.price = ConvertKRW(sku.price);

				if (skuList_.ContainsKey(sku.itemCode))
					skuList_.Remove(sku.itemCode);

				skuList_.Add(sku.itemCode, sku);

				continue;
			}

			if (JsonUtil.IsPropertyToken(reader))
			{
				if (JsonUtil.IsPropertyName(reader, "itemid"))
				{
					sku.itemCode = JsonUtil.GetValue(reader, false);
					continue;
				}
				if (JsonUtil.IsPropertyName(reader, "localcurrency"))
				{
					sku.localcurrency = JsonUtil.GetValue(reader, false);
					continue;
				}
				if (JsonUtil.IsPropertyName(reader, "price"))
				{
					sku.price = JsonUtil.GetValue(reader, false);
					continue;
				}
				if (JsonUtil.IsPropertyName(reader, "formattedPrice"))
				{
					sku.formattedPrice = JsonUtil.GetValue(reader, false);
					continue;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns null for an empty code or for a product that OnGetProducts has not loaded.
	/// </summary>
	public IAPSkuDetails GetProductDetails(string itemCode)
	{
		if (string.IsNullOrEmpty(itemCode))
			return null;

		if (skuList_.ContainsKey(itemCode))
			return skuList_[itemCode];

		return null;
	}
	
	/// <summary>
	/// Keeps only the digits, adds a tenth using integer division and formats the result; for
	/// example "1,100" becomes 1100, then 1100 + 110 = 1210. If no digits remain or the number does
	/// not fit in an int, the original text is returned.
	/// </summary>
	private string ConvertKRW(string price)
	{
		string numeric = string.Empty;
		for (int i = 0 ; i < price.Length; ++i)
		{
			char c = price[i];
			if (c >= '0' && c <= '9')
				numeric += price[i];
		}

		int num = 0;
		if (int.TryParse(numeric, out num))
		{
			num = num + (num / 10);
			return CommonUtil.GetNumFromLanguage(num);
		}

		return price;
	}

	/// <summary>
	/// 구매한다.
	/// </summary>
	/// <param name="scene">결과를 받을 씬.</param>
	/// <param name="itemCode">구매 아이템.</param>
	public void StartBilling(GameObject scene, string itemCode)
	{
		// The scene and item code are kept so later store callbacks can reach the caller;
		// ResetBilling clears them.
		refCallbackScene = scene;
		itemCode_ = itemCode;

		StringBuilder builder = new StringBuilder();
		
		// 중국 take2/xiaomi는 인앱 전에 서버측 샵이 먼저 완료돼야 한다.
		if(Global.service.GetType() == Service.TYPE.CN_XIAOMI)
		{
			builder.Append("XiaomiInitialize?itemID=" + itemCode);
		}
		else
		{
			builder.Append("StartBilling?itemID=" + itemCode);	
		}
		
		builder.Append("&targetUID=" + Global.me.userId);
		//여러 스토어를 지원하기 위해 플러그인으로 부터 스토어 타입을 얻어온다.
		//ex : 구글 OR 앱스토어...
		builder.Append("&storeType=" + Plugins.FenretosIAP.GetStoreType());
		builder.Append("&cID=" + Plugins.FenretoS.PlayerId);
		
		// 서버 DB가 구매중에 바뀌는 일을 방지.
		builder.Append("&shopVersion=" + Global.db.shopVersion);
		
		if(Global.service.GetType() == Service.TYPE.CN_COSDK)
		{
			builder.Append("&cid=" + Plugins.FenretoS.GetCOSDKChannelId());
		}
		
		// The server's answer is delivered to StartBillingOk or StartBillingFail on the given
		// scene.
		Global.www.Get(builder.ToString(), scene, "StartBillingOk", "StartBillingFail", true, 0, false, 20f, true, false);
	}

	/// <summary>
	/// 결제 진행 데이터를 리셋한다.
	/// </summary>
	public void ResetBilling()
	{
		//결제 교환 타입 Reset.
		itemCode_ = string.Empty;
		refCallbackScene = null;
	}
	#endregion
}


//========================================================
//! @brief 안드로이드 인앱 플러그인
//========================================================
public class PluginsFenretoIAPforAndroid : PluginFenretoIAP
{
	#region Variable

	protected AndroidJavaClass android_jo = null;

	#endregion	
	
	#region Constructor

	/// <summary>
	/// Passing false skips creating the Java class so that a subclass can assign its own; every
	/// other method here calls through android_jo.
	/// </summary>
	public PluginsFenretoIAPforAndroid(bool init = true) : base()
	{
		if(init)
			android_jo = new AndroidJavaClass("com.galnevia.unityplugins.UnityPluginFenretoSIAP");
	}

	#endregion

	#region Method

	public override void InitIAP()
	{
		// Each Java call in this class catches and logs any exception, so failures never reach the
		// caller.
		try
		{
			android_jo.CallStatic("InitIAP");
		}
		catch(Exception e)
		{
			Debug.LogException(e, "IAP.InitIAP");
		}
	}

	protected override void GetRemainTransactions_Internal()
	{
		try
		{
			android_jo.CallStatic("GetRemainTransactions");
		}
		catch(Exception e)
		{
			Debug.LogException(e, "IAP.GetRemainTransactions");
		}
	}

	public override void Purchase(string serverResponse)
	{
		//결제 시작 : 구글 플레이 결제 화면으로 변경.
		try
		{
			switch(Global.service.GetType())
			{
			case Service.TYPE.CN_COSDK:
				android_jo.CallStatic("Purchase", Plugins.FenretoS.PlayerId, serverResponse, Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.CO), Global.me.nick, Global.me.ShieldLevel.ToString(), Global.me.vipSystem.Level.ToString());
				break;
				
			// WeChat is checked before QQ; if neither is connected, an empty token and an empty
			// channel code are passed.
			case Service.TYPE.CN_MSDK:
				string token = string.Empty;
				string channelCode = string.Empty;
				if(Global.service.IsWechatConnected())
				{
					token = Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.WeChat);
					channelCode = "WX";
				}
				else if(Global.service.IsQQConnected())
				{
					token = Plugins.FenretoS.GetChannelId(PluginsFenretoS.Channel.QQ);
					channelCode = "QQ";
				}
				
				android_jo.CallStatic("Purchase", Plugins.FenretoS.PlayerId, serverResponse, token, channelCode);
				break;
			
			default:
				android_jo.CallStatic("Purchase", Plugins.FenretoS.PlayerId, serverResponse);
				break;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e, "IAP.Purchase");
		}
	}
	
	public override void Consume(string value)
	{
		try
		{
			android_jo.CallStatic("Consume", value);
		}
		catch(Exception e)
		{
			Debug.LogException(e, "IAP.Consume");
		}
	}
	
	/// <summary>
	/// The value returned here is sent as storeType in StartBilling's request.
	/// </summary>
	public override string GetStoreType()
	{		
		switch(Global.service.GetType())
		{
		case Service.TYPE.CN_COSDK:
			return "cosdk";
		
		case Service.TYPE.CN_MSDK:
			return "tencent";
		
		default:
			return "googleplay";
		}
	}
	#endregion
}

//========================================================
//! @brief 안드로이드 인앱 플러그인 (샤오미)
//========================================================
public class PluginsFenretoIAPforAndroidXiaomi : PluginsFenretoIAPforAndroid
{
	/// <summary>
	/// Calls the base with false so the default Java class is not created, then binds the Xiaomi
	/// class instead.
	/// </summary>
	public PluginsFenretoIAPforAndroidXiaomi() : base(false)
	{
		android_jo = new AndroidJavaClass("com.fenreto.mff.mi.UnityPluginFenretoSIAPXiaomi");
	}

	/// <summary>
	/// Passes only the player id and the server response, whatever the service type.
	/// </summary>
	public override void Purchase(string serverResponse)
	{
		try
		{
			android_jo.CallStatic("Purchase", Plugins.FenretoS.PlayerId, serverResponse);
		}
		catch (Exception e)
		{
			Debug.LogException(e, "IAP.Purchase");
		}
	}

	public override string GetStoreType()
	{		
		return "xiaomi";
	}
}

//========================================================
//! @brief 에디터/PC용 인앱 플러그인
//========================================================
public class PluginsFenretoIAPforEditor : PluginFenretoIAP
{
	#region Constructor

	public PluginsFenretoIAPforEditor() : base()
	{
	}

	#endregion

	#region Method

	/// <summary>
	/// Does nothing, so GetRemainTransactions has no effect in the editor.
	/// </summary>
	protected override void GetRemainTransactions_Internal()
	{
	}

	/// <summary>
	/// Simulates a completed purchase by wrapping the id in a JSON object under boughtGoodsID and
	/// sending it at once as BuyGoodsOk to the callback scene. int.Parse throws if the id is not a
	/// whole number.
	/// </summary>
	public override void Purchase(string boughtGoodsId)
	{
		//테스트를 진행하기 위해 * JSON 값을 강제로 넣어서 SendMessage로 보낸다.
		JsonWriter writer = new JsonWriter();

		writer.WriteObjectStart();
		
		writer.WritePropertyName("boughtGoodsID");
		writer.Write(int.Parse(boughtGoodsId));
		
		writer.WriteObjectEnd();

		Plugins.FenretosIAP.CallbackScene.SendMessage("BuyGoodsOk", new BuyGoodsResult(writer.ToString()), SendMessageOptions.DontRequireReceiver);
		Plugins.FenretosIAP.CallbackScene = null;
	}

	public override void Consume(string value)
	{
	}
	
	public override string GetStoreType()
	{
		// Reports the same store type as the default Android build.
		return "googleplay";
	}

	#endregion
}
