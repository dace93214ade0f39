/*
 * Fills one row of an ISO8 upgrade material list and keeps its selected/unselected sprites in step
 * with an ISO8TargetReceiver. SetData asks the receiver whether the item is already chosen; the
 * click handlers ask it to add or remove the item and flip the sprites only when it returns true,
 * so a refused request leaves the row unchanged.
 */
using UnityEngine;
using System.Text;

public class UIListItemISO8Upgrade : cUIScrollListBase
{
	public ItemIcon itemIcon;
	// 네임 태그
	public UILabel labelName;
	// 어빌리티 타이틀 명
	public UILabel lbAbilityName;
	// 어빌리티 내용
	public UILabel lbAbilityValue;
	// 선택 이미지
	public UISprite spriteSelected;
	public UISprite spriteUnSelected;

	/// <summary>
	/// Set by SetData; public for other code but hidden from the Inspector.
	/// </summary>
	[HideInInspector]
	public System.Int64 isn;

	ISO8TargetReceiver receiver;

	public void SetData(MyItem itemInfo, ISO8TargetReceiver _receiver)
	{
		isn = itemInfo.isn;
		receiver = _receiver;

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

		// Selection comes from the receiver, so a reused row shows the state of its new item
		// rather than the old one.
		bool isSelected = _receiver.IsSelectedItem(itemInfo.isn);
		SetSelected(isSelected);
	}

	public void SetSelected(bool isSelected)
	{
		spriteSelected.gameObject.SetActive(isSelected);
		spriteUnSelected.gameObject.SetActive(!isSelected);
	}

	public void OnClickSelect()
	{
		if (null != receiver)
		{
			// Sprites change only on a true result.
			if (receiver.SelectMaterialItem(isn))
				SetSelected(true);
		}
	}

	public void OnClickCancel()
	{
		if (null != receiver)
		{
			if (receiver.UnSelectMaterialItem(isn))
				SetSelected(false);
		}
	}
}
