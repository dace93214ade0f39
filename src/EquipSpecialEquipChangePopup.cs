/*
 * Shows a side-by-side comparison of the special equipment the preview hero wears and an inventory
 * item meant to replace it, then sends the swap request on confirmation. Show caches the item, the
 * object to notify and the preview hero, so OnClickOK does nothing until Show has run. When the
 * swap reply arrives, OnEquipOk relays it to the caller's object and closes the popup.
 */
using UnityEngine;

public class EquipSpecialEquipChangePopup : PopupBase
{
	public ItemIcon curEquipIcon;
	public ItemIcon nextEquipIcon;
	public UILabel curEquipName;
	public UILabel nextEquipName;
	public UILabel curEquipAbility;
	public UILabel nextEquipAbility;

	private MyHeroInfo heroInfo;
	private MyItem itemToEquip = null;
	private GameObject eventTarget = null;

	public void Show(GameObject eventTarget, EquipmentInfo curEquip, MyItem itemToEquip)
	{
		DestroyFlag = false;
        this.itemToEquip = itemToEquip;
		this.eventTarget = eventTarget;

		// The hero comes from the lobby preview, and its group id is what OnClickOK sends along
		// with the item's isn.
		this.heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();

		// 현재 착용한 장비.
		if (curEquip != null)
		{
			ItemData itemData = Global.db.GetItemData(curEquip.ItemId);
			if (itemData != null)
			{
				curEquipIcon.Init(itemData.Icon, itemData.Icon_Alpha, itemData.grade, itemData.GetSpecialEquipGrade());
				curEquipIcon.SetUpgradeRate(curEquip.UpgradeRate);
				curEquipName.text = itemData.Name;
				// The worn side passes its EquipmentInfo and no item, and the new side below
				// passes the inventory item and no info, so each description is built from the one
				// source given.
				curEquipAbility.text = itemData.GetSpecialEquipAbilityDesc(curEquip, null);

                // 읽기 편하게 스크롤 뷰 맨 위로 올림.
                UIDragScrollView scrollView = curEquipAbility.GetComponent<UIDragScrollView>();
                if (scrollView != null)
                {
                    scrollView.scrollView.ResetPosition();
                }
			}
		}
		else
		{
			curEquipIcon.Init();
			curEquipName.text = string.Empty;
			curEquipAbility.text = string.Empty;
		}

		// 변경될 착용할 장비
		if (itemToEquip != null)
		{
			ItemData nextEquipData = itemToEquip.Data;
			if (nextEquipData != null)
			{
				nextEquipIcon.Init(nextEquipData.Icon, nextEquipData.Icon_Alpha, nextEquipData.grade, nextEquipData.GetSpecialEquipGrade());
				nextEquipIcon.SetUpgradeRate(itemToEquip.UpgradeRate);
				nextEquipName.text = nextEquipData.Name;
				nextEquipAbility.text = nextEquipData.GetSpecialEquipAbilityDesc(null, itemToEquip);

                // 읽기 편하게 스크롤 뷰 맨 위로 올림.
                UIDragScrollView scrollView = nextEquipAbility.GetComponent<UIDragScrollView>();
                if (scrollView != null)
                {
                    scrollView.scrollView.ResetPosition();
                }
			}
		}

		this.Show();
	}

	public void OnClickOK()
	{
		// Guards against a click arriving before Show has supplied both the hero and the item.
		if (this.heroInfo == null || this.itemToEquip == null)
		{
			return;
		}

		// The popup's own object is passed as the reply target, so the response comes back here
		// and is then forwarded to eventTarget.
		Global.packetTransfer.ChangeSpecialEquipment(gameObject, this.itemToEquip.isn, this.heroInfo.HeroGroupId);
	}

	public void OnEquipOk(string res)
	{
		if (eventTarget != null)
		{
			eventTarget.SendMessage("OnEquipOk");
		}
		Hide();
	}

	public override void OnClickCancel()
	{
		Hide();
	}
}
