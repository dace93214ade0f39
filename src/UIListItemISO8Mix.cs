/*
 * Fills one row of the ISO8 mix material list and forwards taps to the PanelISO8MixTarget given to
 * SetData. The row keeps only the item's isn; the panel holds the selection, and SetData marks the
 * row selected when panel.materialISN equals it. Neither click handler changes the sprites itself.
 */
using UnityEngine;
using System.Text;

public class UIListItemISO8Mix : cUIScrollListBase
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

	private long isn;
	private PanelISO8MixTarget panel;

	public void SetData(MyItem itemInfo, PanelISO8MixTarget _panel)
	{
		isn = itemInfo.isn;
		panel = _panel;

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

		// With a null panel the selection sprites keep their previous state.
		if (panel)
		{
			SetSelected(panel.materialISN == isn);
		}
	}

	public void SetSelected(bool select)
	{
		// If either sprite is unassigned, nothing is toggled.
		if (spriteSelected && spriteUnSelected)
		{
			spriteSelected.gameObject.SetActive(select);
			spriteUnSelected.gameObject.SetActive(!select);
		}
	}

	public void OnClickSelect()
	{
		// Before SetData, or with a null panel, taps do nothing.
		if (null == panel)
			return;

		panel.SelectMaterialItem(isn);
	}

	public void OnClickCancel()
	{
		if (null == panel)
			return;

		panel.OnClickUnselectMaterial();
	}
}
