/*
 * Drives the awakening screen for one ISO8 item. It loads the item named by
 * Global.me.TargetItemISN, opens as many material slots as the item's mix data asks for, and lets
 * the item list panel add or remove materials through the receiver methods. After every slot
 * change UpdateUpgradeButton runs again, and it enables the button only when the filled slot count
 * equals the required quantity. Confirming sends the material ISNs to the server. OnAwakenISO8
 * then parses the JSON reply, puts the result into the inventory (and into the preview hero if the
 * item was equipped), and rebuilds the panel around the new item.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PanelISO8AwakenTarget : MonoBehaviour, ISO8TargetReceiver
{
	public ItemIcon targetItemIcon;
	public UILabel labelName;
	public UILabel labelDesc;

	public ItemIconSlot[] listItemIcon;

	public UIButton btnUpgrade;
	public UILabel labelPrice;

	public PanelISO8UpgradList panelItemList;

	private MyItem TargetItemInfo;
	private bool isStart;

	/// <summary>
	/// Recounted on every read, so it always matches the current slot state.
	/// </summary>
	private int settingCount
	{
		get
		{
			var count = 0;
			foreach (var script in listItemIcon)
			{
				if (script.isSetting)
				{
					count++;
				}
			}
			return count;
		}
	}

	private int price
	{
		get
		{
			if (itemMixData == null)
			{
				return 0;
			}
			return itemMixData.price;
		}
	}

	private int awakenQty
	{
		get
		{
			if (itemMixData == null)
			{
				return 0;
			}
			return itemMixData.awakenqty;
		}
	}

	/// <summary>
	/// Looked up by item type and grade on every access, so price and awakenQty follow
	/// TargetItemInfo once it is replaced. It is null while no target is loaded, which makes both
	/// of them 0.
	/// </summary>
	private ItemMixData itemMixData
	{
		get
		{
			if (TargetItemInfo == null)
			{
				return null;
			}
			return Global.db.GetItemMixData(TargetItemInfo.itemType, TargetItemInfo.Data.grade);
		}
	}

	private void Start()
	{
		Init();
		isStart = true;
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so the isStart check keeps the first activation from
	/// running Init twice. Later re-enables run it again.
	/// </summary>
	private void OnEnable()
	{
		if (isStart)
		{
			Init();
		}
	}

	private void Init()
	{
		panelItemList.SetReciver(this);
		panelItemList.AutoSelectTab();
		panelItemList.UnselectAll();

		// If the lookup fails, Init returns early and the slots, icon and button keep whatever
		// they showed before.
		TargetItemInfo = Global.me.inventory.GetItem(Global.me.TargetItemISN);
		if (TargetItemInfo == null)
		{
			return;
		}

		labelName.text = Localization.Get("ISO8_AWAKENING_02");
		labelDesc.text = Localization.Get("ISO8_AWAKENING_03");

		// Example: awakenQty 3 with six slots clears and opens slots 0–2 and locks slots 3–5.
		for (var i = 0; i < listItemIcon.Length; i++)
		{
			if (i < awakenQty)
			{
				listItemIcon[i].Init();
			}
			else
			{
				listItemIcon[i].Lock();
			}
		}

		targetItemIcon.Init(TargetItemInfo.Data.Icon, TargetItemInfo.Data.Icon_Alpha, TargetItemInfo.Data.grade,
			TargetItemInfo.EnchantLv);

		UpdateUpgradeButton();
	}

	/// <summary>
	/// Puts the item into the first slot that is neither filled nor locked. When no such slot is
	/// left, it shows a tooltip and returns false.
	/// </summary>
	public bool SelectMaterialItem(long isn)
	{
		foreach (var script in listItemIcon)
		{
			if (script.isSetting)
			{
				continue;
			}
			if (script.isLock)
			{
				continue;
			}

			var info = Global.me.inventory.GetItem(isn);
			script.Set(info);
			UpdateUpgradeButton();
			return true;
		}

		Global.tooltip.Show(Localization.Get("ISO8_AWAKENING_04"));
		return false;
	}

	public bool UnSelectMaterialItem(long isn)
	{
		return UnSelectMaterialItem(isn, false);
	}

	/// <summary>
	/// Zero is rejected up front, so an unselect click on a slot whose isn is 0 does nothing. The
	/// one-argument overload passes false and leaves the list panel's selection as it is.
	/// </summary>
	public bool UnSelectMaterialItem(long isn, bool unselectListItem)
	{
		if (isn == 0)
		{
			return false;
		}
		foreach (var script in listItemIcon)
		{
			if (isn == script.isn)
			{
				script.Init();
				if (unselectListItem)
				{
					panelItemList.Unselect(isn);
				}
				UpdateUpgradeButton();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only filled slots are compared, so an isn held by an empty slot never counts as selected.
	/// </summary>
	public bool IsSelectedItem(long isn)
	{
		foreach (var script in listItemIcon)
		{
			if (!script.isSetting)
			{
				continue;
			}
			if (script.isn == isn)
			{
				return true;
			}
		}
		return false;
	}

	public ISO8UpgradeType GetReceiverType()
	{
		return ISO8UpgradeType.AWAKEN;
	}

	private void UpdateUpgradeButton()
	{
		// Example: with awakenQty 2 and one slot filled, the button stays disabled until a second
		// material is added.
		var isEnableUpgrade = awakenQty == settingCount;
		// Coins affect only the price colour, not the button. A shortage is handled later, in
		// OnClickUpgrade.
		var priceColor = Global.me.Coin < price ? Color.red : Color.white;

		btnUpgrade.isEnabled = isEnableUpgrade;
		labelPrice.text = CommonUtil.GetRequiredCoin(price);

		labelPrice.applyGradient= true;
		labelPrice.gradientBottom = priceColor;
		labelPrice.gradientTop = priceColor;
	}

	public void OnClickUpgrade()
	{
		if (Global.me.Coin < price)
		{
			// The popup calls back by method name on this gameObject, so OnClickSendUpgrade must
			// keep its name.
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), gameObject, "MoveToGoldShop");
		}
		else
		{
			Global.popup.ShowOkCancel(Localization.Get("ISO8_AWAKENING_05"), gameObject, "OnClickSendUpgrade");
		}
	}

	public void OnClickSendUpgrade()
	{
		var listMaterailISN = new List<long>();
		foreach (var script in listItemIcon)
		{
			if (script.isSetting)
			{
				listMaterailISN.Add(script.isn);
			}
		}

		// For an equipped item, the request also carries the preview hero's current deck number,
		// slot index and ids. If the hero or slot can't be found, nothing is sent. Unequipped
		// items pass 0, -1, 0, 0.
		if (TargetItemInfo.equipped)
		{
			var previewHeroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
			if (previewHeroInfo == null)
			{
				return;
			}
			var slotIndex = previewHeroInfo.GetEquippedSlotIndexISO8(TargetItemInfo.isn);
			if (slotIndex == -1)
			{
				return;
			}

			Global.packetTransfer.AwakenISO8(gameObject, TargetItemInfo.isn, listMaterailISN, previewHeroInfo.iso8DeckCurrentNo, slotIndex, previewHeroInfo.HeroId, previewHeroInfo.HeroGroupId);
		}
		else
		{
			Global.packetTransfer.AwakenISO8(gameObject, TargetItemInfo.isn, listMaterailISN, 0, -1, 0, 0);
		}
	}

	/// <summary>
	/// Steps through every token but acts only on property names. mISN is read until the array ends
	/// and zeros are skipped. Materials found in the inventory are collected for the log before Mix
	/// runs. Only positive ISNs go into srcISN.
	/// </summary>
	public void OnAwakenISO8(string strResult)
	{
		var newId = 0;
		var newType = ITEM_TYPE.None;
		long newISN = 0;
		var srcISN = new List<long>();
		var listMatItem = new List<MyItem>();
		var opt = string.Empty;
		var enchant = 0;
		var reader = new JsonReader(strResult);
		while (reader.Read())
		{
			if (reader.Token != JsonToken.PropertyName)
			{
				continue;
			}

			var propertyName = JsonUtil.GetPropertyName(reader);
			if (propertyName.Equals("stats"))
			{
				Global.me.ParseStats(reader);
			}
			else if (propertyName.Equals("mISN"))
			{
				while (reader.Read())
				{
					if (JsonUtil.IsArrayEndToken(reader))
					{
						break;
					}

					if (reader.Token == JsonToken.Int || reader.Token == JsonToken.Long)
					{
						var matISN = JsonUtil.GetValueLong(reader);
						if (matISN == 0)
						{
							continue;
						}

						var matInfo = Global.me.inventory.GetItem(matISN);
						if (matInfo != null)
						{
							listMatItem.Add(matInfo);
						}
						if (matISN > 0)
						{
							srcISN.Add(matISN);
						}
					}
				}
			}
			else if (propertyName.Equals("opt"))
			{
				opt = JsonUtil.GetValue(reader);
			}
			else if (propertyName.Equals("id"))
			{
				newId = JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("type"))
			{
				newType = (ITEM_TYPE) JsonUtil.GetValueInt(reader);
			}
			else if (propertyName.Equals("isn"))
			{
				newISN = JsonUtil.GetValueLong(reader);
			}
			else if (propertyName.Equals("enLv"))
			{
				enchant = JsonUtil.GetValueInt(reader);
			}
		}

		// If Mix returns null, the error is logged and the panel keeps showing the old item.
		var resultItem = Global.me.inventory.Mix(newId, newType, newISN, srcISN, opt, enchant);
		if (resultItem == null)
		{
			Debug.LogError("resultItem is null");
			return;
		}

		// TargetItemInfo still refers to the old item here, so its equipped flag and isn pick the
		// deck entry that newISN replaces. With no preview hero, the method returns before the
		// panel is refreshed.
		if (TargetItemInfo.equipped)
		{
			var previewHeroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
			if (previewHeroInfo == null)
			{
				return;
			}

			previewHeroInfo.ReplaceIso(previewHeroInfo.iso8DeckCurrentNo, TargetItemInfo.isn, newISN);
		}

		// The target is replaced before Init, so Init reloads the new item and the mix data for
		// its new grade.
		TargetItemInfo = resultItem;
		Global.me.TargetItemISN = resultItem.isn;
		Init();
		panelItemList.InitItemList();
		panelItemList.UpdateItemCount();

		var popup = Global.GetPrefab<ISO8MixResultPopup>();
		popup.Show(resultItem, Localization.Get("ISO8_AWAKENING_06"), OnPopupClose);

		Global.nmlog.IsoAwaken(resultItem.isn, resultItem.itemId, resultItem.EnchantLv, listMatItem);
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "eventtype", "awaken"));
	}

	/// <summary>
	/// Runs when the result popup closes. It leaves the scene once the awakened item has reached
	/// ISO8GradeMax.
	/// </summary>
	private void OnPopupClose()
	{
		// max 일때는 뒤로가기
		if (TargetItemInfo.Data.grade >= Global.constant.ISO8GradeMax)
		{
			Global.sceneMgr.SwitchToPrevScene();
		}
	}

	/// <summary>
	/// The six handlers clear slots 0 to 5, one fixed index each. All six work only when
	/// listItemIcon has at least six entries.
	/// </summary>
	public void OnClickUnselectMaterial1()
	{
		UnSelectMaterialItem(listItemIcon[0].isn, true);
	}

	public void OnClickUnselectMaterial2()
	{
		UnSelectMaterialItem(listItemIcon[1].isn, true);
	}

	public void OnClickUnselectMaterial3()
	{
		UnSelectMaterialItem(listItemIcon[2].isn, true);
	}

	public void OnClickUnselectMaterial4()
	{
		UnSelectMaterialItem(listItemIcon[3].isn, true);
	}

	public void OnClickUnselectMaterial5()
	{
		UnSelectMaterialItem(listItemIcon[4].isn, true);
	}

	public void OnClickUnselectMaterial6()
	{
		UnSelectMaterialItem(listItemIcon[5].isn, true);
	}

	public void OnClickCancel()
	{
		Global.sceneMgr.SwitchToPrevScene();
	}

	public bool AutoSelectMaterialItem(int grade)
	{
		// Nothing to do on awaken panel.
		return false;
	}
}
