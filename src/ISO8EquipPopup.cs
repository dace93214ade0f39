/*
 * Lets the player pick an ISO8 slot on the previewed hero and equip the targeted item there. Show
 * resets the selection and initializes each slot as locked or unlocked from UnlockISO8.
 * OnClickSlot remembers an unlocked index. OnClickEquip either sends the equip request directly or
 * hands an occupied slot to the parent's warning popup. The server's answer arrives in OnUseItemOk
 * and is passed to the scene.
 */
using UnityEngine;

public class ISO8EquipPopup : PopupBase
{
    public ISO8EquippedSlot[] listSlot;
    public UISprite spriteSelect;
    public ISO8Popup parent;

    public SceneIso8 scene;

    public UIButton buttonEquip;

    private int slotIndex;

    public override void Show()
    {
        base.Show();

        // The equip button stays disabled until a slot is chosen, so slotIndex is always set
        // before equipping.
        if (buttonEquip)
            buttonEquip.isEnabled = false;

        spriteSelect.gameObject.SetActive(false);

        MyHeroInfo HeroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();

        if (HeroInfo == null)
            return;

        for (int i = 0, count = listSlot.Length; i < count; ++i)
        {
            bool isUnlock = (i < HeroInfo.UnlockISO8);
            listSlot[i].Init(i, isUnlock, HeroInfo.GetISO8(i));
        }
    }

    public void OnClickSlot(int _slotIndex)
    {
        MyHeroInfo HeroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();

        // Locked slots, those at or above UnlockISO8, cannot be selected.
        if (_slotIndex >= HeroInfo.UnlockISO8)
            return;

        slotIndex = _slotIndex;

        buttonEquip.isEnabled = true;
        spriteSelect.gameObject.SetActive(true);
        spriteSelect.transform.localPosition = listSlot[_slotIndex].transform.localPosition;
    }
    public void OnClickEquip()
    {
        MyHeroInfo HeroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();

        long isn = HeroInfo.GetISO8(slotIndex);

        // If the slot's item cannot be found in the inventory, the error is logged and the new
        // item is equipped as if the slot were empty.
        if (isn > 0)
        {
            MyItem equippedItem = Global.me.inventory.GetItem(isn);

            if (equippedItem == null)
            {
                Debug.LogErrorPopup("iso8 equippeItem is null! isn : " + isn);
            }
            else
            {
                parent.ShowWarningPopup(HeroInfo.iso8DeckCurrentNo, slotIndex, isn);
                return;
            }
        }

        MyItem newItem = Global.me.inventory.GetItem(Global.me.TargetItemISN);

        // The item to equip is Global.me.TargetItemISN, chosen elsewhere before this popup opens.
        Global.packetTransfer.UseItemISO8(gameObject, Global.me.TargetItemISN, newItem.itemType, LobbyPreviewManager.PreviewHeroId, HeroInfo.iso8DeckCurrentNo, slotIndex);
    }

    public void OnUseItemOk(string strResult)
    {
        scene.OnEquipIso(strResult);
        Hide();
    }
  
    public override void OnClickCancel()
    {
        Hide();
    }
}
