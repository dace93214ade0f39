/*
 * Asks the player to confirm replacing an equipped ISO8 item. Show draws both items with their
 * icons, names and ability descriptions. It stores the new item's type and the deck and slot
 * numbers. OnClickEquip opens a second confirmation, which calls DoEquip by name to send the equip
 * request. Cancelling tells the scene the equip was abandoned.
 */
using System.Text;
using UnityEngine;

public class ISO8EquipWarningPopup : PopupBase
{
    public ItemIcon oldItemIcon;
    public UILabel labelOldItemName;
    public UILabel oldItemAbilName;
    public UILabel oldItemAbilValue;
    public ItemIcon newItemIcon;
    public UILabel labelNewItemName;
    public UILabel newItemAbilName;
    public UILabel newItemAbilValue;

    public SceneIso8 scene;

    ITEM_TYPE itemType;
    private int slotIndex;
    /// <summary>
    /// The deck number is 1-based and is replaced by every call to Show before it is sent.
    /// </summary>
    int deckNo = 1;

    public void Show(int deckNo, int _slotIndex, MyItem equippedItem, MyItem newItem, ISO8Popup _parent)
    {
        base.Show();

        itemType = newItem.itemType;
        slotIndex = _slotIndex;
        this.deckNo = deckNo;

        oldItemIcon.Init(equippedItem.Data.Icon, equippedItem.Data.Icon_Alpha, equippedItem.Data.grade,
                         equippedItem.EnchantLv, 0, false, false, true);
        labelOldItemName.text = equippedItem.Name;

        StringBuilder oldItemAbilitySb = new StringBuilder();
        StringBuilder oldItemAbilitySubSb = new StringBuilder();
        // Ability.GetDesc fills two builders, one for ability names and one for values, which go
        // into the two matching labels.
        Ability.GetDesc(equippedItem.Abilities, ref oldItemAbilitySb, ref oldItemAbilitySubSb);
        oldItemAbilName.text = oldItemAbilitySb.ToString();
        oldItemAbilValue.text = oldItemAbilitySubSb.ToString();

        newItemIcon.Init(newItem.Data.Icon, newItem.Data.Icon_Alpha, newItem.Data.grade,
                         newItem.EnchantLv, 0, false, false, true);
        labelNewItemName.text = newItem.Name;

        StringBuilder newItemAbilitySb = new StringBuilder();
        StringBuilder newItemAbilitySubSb = new StringBuilder();
        Ability.GetDesc(newItem.Abilities, ref newItemAbilitySb, ref newItemAbilitySubSb);
        newItemAbilName.text = newItemAbilitySb.ToString();
        newItemAbilValue.text = newItemAbilitySubSb.ToString();
    }

    public void OnClickEquip()
    {
        Global.popup.ShowOkCancel(Localization.Get("ISO8_06"), gameObject, "DoEquip");
    }

    void DoEquip()
    {
        // The equip goes to the previewed hero and the stored deck and slot, replacing the item
        // currently in that slot.
        Global.packetTransfer.UseItemISO8(gameObject, Global.me.TargetItemISN, itemType, LobbyPreviewManager.PreviewHeroId, deckNo, slotIndex);
    }

    public void OnUseItemOk(string strResult)
    {
        scene.OnEquipIso(strResult);
        Hide();
    }
  
    public override void OnClickCancel()
    {
        // OnClickEquip(false) lets the scene leave equip mode when the player backs out.
        if (scene != null)
            scene.OnClickEquip(false);

        Hide();
    }
}
