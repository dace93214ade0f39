/*
 * Fills one row of an ISO8 item list from a MyItem and switches the row between a sell mode and an
 * equip/upgrade mode. SetData copies the item's isn, sell price, icon, name and ability text,
 * hides the three action buttons, then calls UpdateSell or UpdateUpgradeWear depending on isSell.
 * In sell mode a tap toggles the row's selection and reports it through the delegate passed to
 * SetData, after checking the receiver's selected count against two caps. In the other mode a tap
 * writes this item's isn into Global.me.TargetItemISN before notifying the receiver or switching
 * scene.
 */
using UnityEngine;
using System.Text;

public class UIListItemISO8 : cUIScrollListBase
{
	public ItemIcon itemIcon;
	// 네임 태그
	public UILabel labelName;
	// 어빌리티 타이틀 명
	public UILabel lbAbilityName;
	// 어빌리티 내용
	public UILabel lbAbilityValue;

	public UIButton buttonWear;
	public UIButton buttonUpgradeMix;
	public UILabel lbUpgradeMix;
	public UIButton buttonSell;

	public GameObject objSell;
	public GameObject objSellCancel;

	public GameObject objEquip;
	public GameObject objEquipCancel;

	public UISprite sprBg;
	public UILabel labelPrice;

	/// <summary>
	/// Copied from the MyItem in SetData; compared with Global.me.TargetItemISN and passed in every
	/// sell callback.
	/// </summary>
	long isn;
	PanelISO8List receiver;
	int price = 0;
	MyItem itemInfo = null;
	/// <summary>
	/// Set only in SetData and called without a null check by OnClickSell and UnRegistSell.
	/// </summary>
	OnSellChekDelegate onSellChekDelegate;

	public delegate void OnSellChekDelegate(bool add, long isn, UIListItemISO8 listItem);

	public long GetISN()
	{
		return isn;
	}

	public void SetData(MyItem itemInfo, PanelISO8List _receiver, bool isSell, bool isSellCheck, OnSellChekDelegate _onSellChekDelegate)
	{
		// Items without Data leave the row as the previous SetData left it, since every later step
		// reads Data.
		if (itemInfo.Data == null)
			return;

		this.itemInfo = itemInfo;
		receiver = _receiver;
		this.isn = itemInfo.isn;
		onSellChekDelegate = _onSellChekDelegate;

		price = itemInfo.Data.sellPrice;

		if (itemIcon)
		{
			itemIcon.Init(itemInfo.Data.Icon, itemInfo.Data.Icon_Alpha, itemInfo.Data.grade, itemInfo.EnchantLv, 0, false, false, true);
		}

		if (labelName)
			labelName.text = itemInfo.Name;

		if (lbAbilityName && lbAbilityValue)
		{
			if (itemInfo.itemType == ITEM_TYPE.ConsumableISO8UpgradeBoost)
			{
				lbAbilityName.text = Localization.Get("ISO8_BOOST");		// "강화부스트"
				lbAbilityValue.text = string.Empty;
			}
			else
			{
				StringBuilder abilityName = new StringBuilder();
				StringBuilder abilityValue = new StringBuilder();
				Ability.GetDesc(itemInfo.Abilities, ref abilityName, ref abilityValue);

				lbAbilityName.text = abilityName.ToString();
				lbAbilityValue.text = abilityValue.ToString();
			}
		}

		// All three buttons are hidden first so a reused row keeps none from its previous mode;
		// each mode method shows only what it needs.
		buttonUpgradeMix.gameObject.SetActive(false);
		buttonWear.gameObject.SetActive(false);
		buttonSell.gameObject.SetActive(false);

		sprBg.spriteName = "nWindow_innerbox";

		if (isSell)
		{
			this.UpdateSell(isSellCheck);
		}
		else
		{
			// Boost items get no buttons outside sell mode because the reset above keeps them
			// hidden.
			if (itemInfo.Data.itemType != ITEM_TYPE.ConsumableISO8UpgradeBoost)
			{
				this.UpdateUpgradeWear();
			}
		}
	}

	// 업그레이드 부스터는 보여주지 않므로 체크해서 거를 것.
	void UpdateUpgradeWear()
	{
		buttonUpgradeMix.gameObject.SetActive(true);
		buttonWear.gameObject.SetActive(true);

		// The first matching check wins, in the order Enchant, Mix, Awaken; OnClickUpgradeOrMix
		// uses the same order, so the label always matches the scene opened.
		if (this.itemInfo.IsISO8Enchant())		// 기본 강화
		{
			buttonUpgradeMix.gameObject.SetActive(true);
			lbUpgradeMix.text = Localization.Get("BTN_ENCHANT");	// "강화"
		}
		else if (this.itemInfo.IsISO8Mix())
		{
			buttonUpgradeMix.gameObject.SetActive(true);
			lbUpgradeMix.text = Localization.Get("BTN_MIX");    // "조합"
		}
		else if (this.itemInfo.IsISO8Awaken())		// 각성
		{
			buttonUpgradeMix.gameObject.SetActive(true);
			lbUpgradeMix.text = Localization.Get("ISO8_AWAKENING_01");   // "각성"
		}
		else
		{
			buttonUpgradeMix.gameObject.SetActive(false);
		}

		// During the ISO8 tutorial step the plain equip state is shown even for the current
		// target.
		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.ISO8))
		{
			objEquip.SetActive(true);
			objEquipCancel.SetActive(false);
		}
		else if (Global.me.TargetItemISN == this.isn)
		{
			objEquip.SetActive(false);
			objEquipCancel.SetActive(true);
		}
		else
		{
			objEquip.SetActive(true);
			objEquipCancel.SetActive(false);
		}
	}

	void UpdateSell(bool isSellCheck)
	{
		buttonSell.gameObject.SetActive(true);

		labelPrice.text = price.ToString();

		if (isSellCheck)
		{
			sprBg.spriteName = "nWindow_innerbox_select";
		}
		else
		{
			sprBg.spriteName = "nWindow_innerbox";
		}

		// OnClickSell reads objSellCancel's active flag back as the current selection state, so
		// these two must stay opposite.
		objSell.SetActive(!isSellCheck);
		objSellCancel.SetActive(isSellCheck);
	}

	public void OnClickSell()
	{
		// A hidden cancel object means the row is unselected, so this tap selects it.
		bool isSellCheck = !objSellCancel.gameObject.activeSelf;
		// Only selecting is capped; deselecting always passes. With SaleMax 10 and 10 already
		// selected, an eleventh tap shows the popup and changes nothing.
		if (isSellCheck && receiver.SellCount() >= Global.constant.SaleMax)
		{
			// "판매는 최대 {0}개만 선택할 수 있습니다."
			Global.popup.ShowOk(string.Format(Localization.Get("ISO8_05"), Global.constant.SaleMax), null, string.Empty);
			return;
		}

		// A second cap from the sell panel's slot count, checked after SaleMax.
		if (isSellCheck && receiver.SellCount() >= receiver.panelSell.getSlotCount())
		{
			// "판매는 최대 {0}개만 선택할 수 있습니다."
			Global.popup.ShowOk(string.Format(Localization.Get("ISO8_05"), receiver.panelSell.getSlotCount()), null, string.Empty);
			return;
		}

		UpdateSell(isSellCheck);
		onSellChekDelegate(isSellCheck, isn, this);
	}

	/// <summary>
	/// Clears the selection without the cap checks and reports add = false through the same
	/// delegate.
	/// </summary>
	public void UnRegistSell()
	{
		this.UpdateSell(false);
		onSellChekDelegate(false, isn, this);
	}

	// 장착하기 버튼
	public void OnClickEquip()
	{
		// Tapping the current target clears TargetItemISN to 0; tapping any other row makes this
		// item the target.
		if (Global.me.TargetItemISN == this.isn)
		{
			Global.me.TargetItemISN = 0;
			receiver.OnClickEquip(false);
		}
		else
		{
			Global.me.TargetItemISN = this.isn;
			receiver.OnClickEquip(true);
		}
	}

	// Equipp 버튼 스위칭
	public void ChangeEquipButton(bool equip)
	{
		objEquip.SetActive(!equip);
		objEquipCancel.SetActive(equip);
	}

	public void OnClickUpgradeOrMix()
	{
		// The target is set before the scene switch so the next scene can look up the chosen item.
		Global.me.TargetItemISN = this.isn;
		if (this.itemInfo.IsISO8Enchant())
		{
			Global.sceneMgr.SwitchSceneWithOption(SCENE.ISO8Upgrade, ISO8UpgradeType.DEFAULT, false);
		}
		else if (this.itemInfo.IsISO8Mix())
		{
			Global.sceneMgr.SwitchScene(SCENE.ISO8Mix, false);
		}
		else if (this.itemInfo.IsISO8Awaken())
		{
			Global.sceneMgr.SwitchSceneWithOption(SCENE.ISO8Upgrade, ISO8UpgradeType.AWAKEN, false);
		}
	}
}
