/*
 * Runs an automatic change of a hero's ISO8 set. In INIT the player picks a target piece count of
 * 3, 4, 6 or 8; OnClickStart either opens the shop when coins are short or sends the change
 * request. OnChangeISOSetOk parses the returned set ids into changeList, and Next steps through
 * them every setChangeTime seconds in PLAY before settling in RESULT. UpdateUI derives the visible
 * roots, labels and shown set from state and currentIdx, so it runs after each change to them.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ISOAutoSetChangePopup : AbstractPopupUI<ISOAutoSetChangePopup>
{
	/// <summary>
	/// Order matters: Select matches selectList by ordinal and UpdateUI builds a text key from
	/// ordinal plus one.
	/// </summary>
	enum SET_TYPE
	{
		SET3,
		SET4,
		SET6,
		SET8,
	}

	enum STATE
	{
		INIT,
		PLAY,
		RESULT,
	}

	public UILabel title;
	
	public GameObject selectRoot;
	public GameObject[] selectList;

	public GameObject resultRoot;
	public ISOSetItem isoSetItem;
	public UILabel targetLabel;
	public Animation setChangeAni;

	public GameObject descRoot;
	public UILabel descLabel;
	public UILabel changeStartLabel;
	public UILabel cancelLabel;
	
	public GameObject remainRoot;
	public UILabel remainLabel;

	public float setChangeTime = 1.0f;

	MyHeroInfo heroInfo;
	SET_TYPE targetSet;
	STATE state;

	List<int>	changeList = new List<int>(); //< 최종 획득한 세트ID (인덱스가 아니다)
	int			currentIdx; //< 표시중인 세트 인덱스

	public static void Show(MyHeroInfo heroInfo, GameObject eventListener = null, string methodName = "")
	{
		instance.Show_(heroInfo, eventListener, methodName);
	}

	public void OnClickSet3()
	{
		Select(SET_TYPE.SET3);
	}
	
	public void OnClickSet4()
	{
		Select(SET_TYPE.SET4);
	}
	
	public void OnClickSet6()
	{
		Select(SET_TYPE.SET6);
	}
	
	public void OnClickSet8()
	{
		Select(SET_TYPE.SET8);
	}

	/// <summary>
	/// Only the selectList entry whose index equals the chosen ordinal stays active.
	/// </summary>
	void Select(SET_TYPE setType)
	{
		targetSet = setType;

		for (int i = 0; i < selectList.Length; ++i)
		{
			selectList[i].SetActive(i == (int) setType);
		}
	}

	public void OnClickStart()
	{
		// Coins below the constant open the shop filtered by GetShopItemList instead of sending
		// the request.
		if (Global.me.Coin < Global.constant.Iso8AutoChangeGoodsCondition)
		{
			ShopPopup.Show(GetShopItemList, Localization.Get("COMMON_GOLD"));
		}
		else
		{
			Global.packetTransfer.ChangeISOSet(this.gameObject, heroInfo.HeroId, heroInfo.HeroGroupId, heroInfo.iso8DeckCurrentNo, 
			1, GetTargetCount());
		}
	}

	void Show_(MyHeroInfo heroInfo, GameObject eventListener, string methodName)
	{
		this.heroInfo = heroInfo;
		state = STATE.INIT;
		// The instance keeps targetSet between openings, so the last choice is selected again.
		Select(targetSet);
		UpdateUI();
		base.OnShow(eventListener, methodName);
	}

	void UpdateUI()
	{
		selectRoot.SetActive(state == STATE.INIT);
		resultRoot.SetActive(state != STATE.INIT);
		remainRoot.SetActive(state == STATE.PLAY);
		descRoot.SetActive(state != STATE.PLAY);

		// Falls back to the constant price when the current set has no table row.
		int price = Global.constant.Iso8AutoChangeGoodsCondition;
		ISO8Set row = Global.db.GetISO8Set(heroInfo.ISOSetId);
		if (row != null)
		{
			price = row.changePrice;
		}

		// For example SET6 has ordinal 2 and gives key ISO8_AUTO_CHANGE_POP_03.
		targetLabel.text = Localization.Get(string.Format("ISO8_AUTO_CHANGE_POP_{0:00}", ((int)targetSet + 1)));

		if (state == STATE.RESULT)
		{
			title.text = Localization.Get("ISO8_AUTO_CHANGE_POP_RESULT");
			changeStartLabel.text = string.Format(Localization.Get("ISO8_AUTO_CHANGE_RETRY_BT"), Global.constant.Iso8AutoChange);
			cancelLabel.text = Localization.Get("BTN_OK");
			// Result text depends on whether the hero's current set has exactly the chosen piece
			// count.
			if (GetCurrentCount() == GetTargetCount())
				descLabel.text = Localization.Get("ISO8_AUTO_CHANGE_POP_RESULT_1");
			else
				descLabel.text = Localization.Get("ISO8_AUTO_CHANGE_POP_RESULT_2");
		}
		else
		{
			title.text = Localization.Get("ISO8_AUTO_CHANGE");
			changeStartLabel.text = string.Format(Localization.Get("ISO8_AUTO_CHANGE_BT"), Global.constant.Iso8AutoChange);
			cancelLabel.text = Localization.Get("BTN_CANCEL");
			descLabel.text = string.Format(Localization.Get("ISO8_AUTO_CHANGE_INFO"), price);
		}

		
		int isoSetId = heroInfo.ISOSetId;
		// During PLAY the set at currentIdx is shown when the table knows it; otherwise, and in
		// INIT and RESULT, the hero's current set is shown.
		if (state == STATE.PLAY && currentIdx < changeList.Count)
		{
			if (Global.db.iso8SetTable.ContainsKey(changeList[currentIdx]))
				isoSetId = changeList[currentIdx];
		}
		
		// With Iso8AutoChange 10 and currentIdx 0 this shows 9; it never goes below 0.
		int remainCount = Mathf.Max(Global.constant.Iso8AutoChange - currentIdx - 1, 0);
		remainLabel.text = string.Format(Localization.Get("ISO8_AUTO_CHANGE_POP_05"), remainCount);

		isoSetItem.SetData(Global.db.GetISO8Set(isoSetId));
		if (state == STATE.PLAY || state == STATE.RESULT)
		{
			setChangeAni.Play("ISOAutoSetChangePopup_Changing");
			Global.audioMgr.PlaySFX("ui_result_iso");
		}
	}

	List<ShopItemData> GetShopItemList()
	{
		List<ShopItemData> shopItemList = new List<ShopItemData>();
		// Collects enabled shop entries flagged for showing when gold is short.
		BetterDictionary<int, ShopItemData>.Enumerator begin = Global.db.shopTable.GetEnumerator();
		while (begin.MoveNext())
		{
			ShopItemData data = begin.Current.Value;
			if (data.disable)
				continue;
			if (data.canExposeIso8AutoChangeWhenNotEnoughGold)
				shopItemList.Add(data);
		}
		return shopItemList;
	}

	public void OnChangeISOSetOk(string result)
	{
		currentIdx = 0;
		changeList.Clear();

		LitJson.JsonReader input = new LitJson.JsonReader(result);
		while (input.Read())
		{
			if (!JsonUtil.IsPropertyToken(input))
				continue;
			string name = JsonUtil.GetPropertyName(input);
			if (name.Equals("changeResult")){
				string value = JsonUtil.GetValue(input);
				// Entries that do not parse as integers are skipped, and empty entries are dropped
				// by the split.
				string[] strArray = value.Split(CommonUtil.split_comma, System.StringSplitOptions.RemoveEmptyEntries);
				int number;
				int count = strArray.Length;
				for (int i = 0; i < count; i++)
				{
					if (int.TryParse(strArray[i], out number))
					{
						changeList.Add(number);
					}
				}

				count = changeList.Count;
				// RESULT shows the hero's current set, so a last entry equal to it is dropped to
				// avoid showing the same set twice.
				if (count > 0 &&  heroInfo.ISOSetId == changeList[count-1])
				{
					changeList.RemoveAt(count - 1);
				}
			}
		}
		Next();
	}

	/// <summary>
	/// Each call shows changeList[currentIdx] and then increments it, so the first call shows entry
	/// 0; once the index passes the list end the popup moves to RESULT and stops rescheduling.
	/// </summary>
	void Next()
	{
		if (currentIdx < changeList.Count)
		{
			state = STATE.PLAY;
			Invoke("Next", setChangeTime);
		}
		else
		{
			state = STATE.RESULT;
		}
		
		UpdateUI();

		currentIdx++;
	}

	int GetTargetCount()
	{
		// Any value outside the four listed falls back to 8.
		switch (targetSet)
		{
			case SET_TYPE.SET3:
				return 3;
			case SET_TYPE.SET4:
				return 4;
			case SET_TYPE.SET6:
				return 6;
			case SET_TYPE.SET8:
			default:
				return 8;
		}
	}

	int GetCurrentCount()
	{
		if (heroInfo == null)
			return 0;

		ISO8Set row = Global.db.GetISO8Set(heroInfo.ISOSetId);
		if (row == null)
			return 0;

		return row.itemCount;
	}

	/// <summary>
	/// The back key closes the popup except while the change animation sequence is playing.
	/// </summary>
	protected override void Update()
	{
		if (state != STATE.PLAY)
		{
			if (CommonUtil.IsBackKeyPressed(this.gameObject))
			{
				OnCancel();
			}
		}
	}
}
