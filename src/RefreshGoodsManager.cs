/*
 * Tracks refresh-shop goods and works out which step of today's group is offered. It keeps the
 * goods list from the server, each group's last purchased step and time, and today's group ids.
 * The goods list is parsed with LitJson and mirrored to PlayerPrefs in encrypted form through the
 * RefreshGoods static helpers. LoadRefreshGoodsList saves right after loading, and LoadFromLocal
 * restores the list. A non-zero lower-price group id takes precedence over the normal one until
 * goods from that group are bought.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;


public class LastPurchasedRefreshData
{
	public int groupid;
	public int stepId;
	public System.Int64 lastPurchasedTime;
};

[JsonContract]
public class RefreshGoodsLocalData
{
	[JsonMember("refreshGoods")]
	public RefreshGoods[] refreshGoods;
};

[JsonContract]
public class RefreshGoods
{
	[JsonMember("popupID")]
	public int popupId;

	[JsonMember("goodsID")]
	public int goodsId;

	[JsonMember("image")]
	public string image;

	[JsonMember("title")]
	public int title;

	[JsonMember("pgid")]
	public int groupID;

	[JsonMember("step")]
	public int step;

	/// <summary>
	/// Whether the list was created or cleared, the caller's variable is then replaced by the list
	/// that ParseArray returns.
	/// </summary>
	public static void LoadJson(LitJson.JsonReader reader, ref List<RefreshGoods> refreshGoodsList)
	{
		if (refreshGoodsList == null)
		{
			refreshGoodsList = new List<RefreshGoods>();
		}
		else
		{
			refreshGoodsList.Clear();
		}

		refreshGoodsList = JsonParser.ParseArray<RefreshGoods>(reader);
	}

	public static void SavePlayerPrefs(ref List<RefreshGoods> refreshGoodsList)
	{
		// A null or empty list writes nothing, leaving any earlier saved value in place.
		if (refreshGoodsList == null || refreshGoodsList.Count == 0)
			return;

		var refreshGoods = new RefreshGoodsLocalData();
		refreshGoods.refreshGoods = refreshGoodsList.ToArray();

		var json = JsonParser.ToJsonString(refreshGoods);
		PlayerPrefs.SetString("REFRESH_SHOP_DATA", CryptUtil.AESEncrypt(json));
	}

	public static void LoadPlayerPrefs(ref List<RefreshGoods> refreshGoodsList)
	{
		var json = PlayerPrefs.GetString("REFRESH_SHOP_DATA", string.Empty);
		if (string.IsNullOrEmpty(json))
			return;

		// Decrypts the saved value, then walks the tokens until a refreshGoods property appears
		// and hands the reader to LoadJson. Any exception is shown as an error popup, and the list
		// keeps whatever it held.
		try
		{
			LitJson.JsonReader reader = new LitJson.JsonReader(CryptUtil.AESDecrypt(json));
			while (reader.Read())
			{
				if (reader.Token != LitJson.JsonToken.PropertyName)
					continue;

				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName == "refreshGoods")
				{
					LoadJson(reader, ref refreshGoodsList);
				}
			}
		}
		catch(System.Exception ex)
		{
			Debug.LogErrorPopup(ex.ToString());
		}
	}
};

public class RefreshGoodsManager
{
	int todayRefreshPopupGroupId_normal = 0;
	int todayRefreshPopupGroupId_lowerPrice = 0;

	TimerData expiredTime;

	List<LastPurchasedRefreshData> lastPurchasedRefreshGoods = new List<LastPurchasedRefreshData>();
	List<RefreshGoods> refreshGoodsList = new List<RefreshGoods>();

	/// <summary>
	/// Expects the reader to be inside an array of objects. Each ObjectStart begins a record, known
	/// properties fill it, ObjectEnd adds it, and ArrayEnd returns. Unknown property names are
	/// ignored.
	/// </summary>
	public void LoadLastPurchasedRefreshGoods(LitJson.JsonReader reader)
	{
		lastPurchasedRefreshGoods.Clear();

		LastPurchasedRefreshData data = null;

		while (reader.Read())
		{
			switch (reader.Token)
			{
				case LitJson.JsonToken.ArrayEnd:
					return;

				case LitJson.JsonToken.ObjectStart:
					{
						data = new LastPurchasedRefreshData();
					}
					break;

				case LitJson.JsonToken.ObjectEnd:
					{
						lastPurchasedRefreshGoods.Add(data);
					}
					break;

				case LitJson.JsonToken.PropertyName:
					{
						string propertyName = JsonUtil.GetPropertyName(reader);
						if (propertyName.Equals("groupID"))
						{
							data.groupid = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("stepID"))
						{
							data.stepId = JsonUtil.GetValueInt(reader);
						}
						else if (propertyName.Equals("lut"))
						{
							data.lastPurchasedTime = JsonUtil.GetValueLong(reader);
						}
					}
					break;
			}
		}
	}

	public void LoadRefreshGoodsList(LitJson.JsonReader reader)
	{
		refreshGoodsList.Clear();

		RefreshGoods.LoadJson(reader,ref refreshGoodsList);
		SaveToLocal();
	}

	public void LoadTodayRefreshPopupGroupId_normal(int id)
	{
		todayRefreshPopupGroupId_normal = id;
	}

	public void LoadTodayRefreshPopupGroupId_lowerPrice(int id)
	{
		todayRefreshPopupGroupId_lowerPrice = id;
	}


	public RefreshGoods GetRefreshGoods(int goodsId)
	{
		if (refreshGoodsList == null) return null;

		// Matches only goods in today's group, so the same goodsId in another group is not found.
		return refreshGoodsList.Find(d => (d.goodsId == goodsId && d.groupID == GetTodayGroupId()));
	}

	public int GetRefreshGoodsMaxStep(int groupId)
	{
		if (refreshGoodsList == null) return 0;

		int maxStep = 0;

		for (int i = 0, count = refreshGoodsList.Count; i < count; ++i)
		{
			RefreshGoods data = refreshGoodsList[i];

			if (data.groupID == groupId)
			{
				if (data.step > maxStep)
				{
					maxStep = data.step;
				}
			}
		}
		return maxStep;
	}

	public int GetTodayLastPurchasedRefreshGoodsStep(int groupId)
	{
		LastPurchasedRefreshData data = lastPurchasedRefreshGoods.Find(d => d.groupid == groupId);
		if (data == null)
			return 0;

		// A purchase recorded on an earlier day counts as no purchase and returns step 0.
		if (Global.timerManager.IsToday(data.lastPurchasedTime) == false)
			return 0;

		return data.stepId;
	}

	public int GetTodayGroupId()
	{
		// Example: lower-price 7 and normal 3 gives 7; lower-price 0 and normal 3 gives 3.
		if (todayRefreshPopupGroupId_lowerPrice != 0)
			return todayRefreshPopupGroupId_lowerPrice;

		return todayRefreshPopupGroupId_normal;
	}

	public int GetActiveStep()
	{
		int todayGroupId = GetTodayGroupId();

		int maxstep = GetRefreshGoodsMaxStep(todayGroupId);

		int lastPurchasedStep = Global.me.myShop.refreshGoodsManager.GetTodayLastPurchasedRefreshGoodsStep(todayGroupId);

		// Offers the step after the last purchase and wraps to 1 past the top. With max step 3,
		// last step 1 gives 2, last step 3 gives 1, and no purchase today gives 1.
		return ((lastPurchasedStep + 1 <= maxstep) ? (lastPurchasedStep + 1) : 1);
	}

	public void SetExpiredTime()
	{
		expiredTime = Global.timerManager.CloneNextMidnight();
	}

	public bool IsExpired()
	{
		// With no expiry set yet, the data counts as expired. Otherwise the result is whatever
		// CheckRemainTime reports for the next-midnight timer.
		if (expiredTime == null)
		{
			return true;
		}
		return expiredTime.CheckRemainTime();
	}

	public void OnBuyedRefreshGoods(int goodsId)
	{
		RefreshGoods refreshGoods = GetRefreshGoods(goodsId);
		if (refreshGoods == null)
		{
			return;
		}

		// Buying from the lower-price group clears it, so GetTodayGroupId falls back to the normal
		// group afterward.
		if (refreshGoods.groupID == todayRefreshPopupGroupId_lowerPrice)
		{
			todayRefreshPopupGroupId_lowerPrice = 0;
		}
	}

	public void LoadFromLocal()
	{
		RefreshGoods.LoadPlayerPrefs(ref refreshGoodsList);
	}

	public void SaveToLocal()
	{
		RefreshGoods.SavePlayerPrefs(ref refreshGoodsList);
	}
};
