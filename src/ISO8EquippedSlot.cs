/*
 * Shows one ISO8 equipment slot: a lock sprite and the unlock level when locked, the item icon
 * when filled, an arrow for equip mode, and a set effect. Init must run before clicks are used,
 * because it sets the index, the lock state and whether an item is present. Clicks reach the panel
 * only for unlocked slots.
 */
using UnityEngine;

public class ISO8EquippedSlot : MonoBehaviour
{
    public UISprite spriteLock;
    public ItemIcon itemIcon;

    public PanelISO8Equipped panel;
    public UILabel labelUnlocklv;
    public UISprite spriteArrow;

    public GameObject effectSet;        // set 효과 표시

    [HideInInspector]
    public int slotIndex;

    /// <summary>
    /// True when the slot's serial number matched an inventory item during Init.
    /// </summary>
    bool isItemInfo;
    bool isUnlock;
    bool isSetISO;

    public bool IsSetISO
    {
        get { return isSetISO; }
        set
        {
            isSetISO = value;
            if (effectSet)
            {
                effectSet.gameObject.SetActive(value);

                // Stopping before playing restarts the particle effect from the start instead of
                // leaving it mid-run.
                ParticleSystem ps = effectSet.gameObject.GetComponent<ParticleSystem>();
                if (ps)
                {
                    ps.Stop();
                    if (value)
                        ps.Play();
                }
            }
        }
    }

    public void Init(int _index, bool isUnlock, long isn)
    {
        this.isUnlock = isUnlock;

        MyItem item = Global.me.inventory.GetItem(isn);

        slotIndex = _index;
        isItemInfo = (item != null);

        if (spriteLock)
            spriteLock.enabled = !isUnlock;

        if (itemIcon != null)
        {
            if (isItemInfo)
                itemIcon.Init(item.Data.Icon, item.Data.Icon_Alpha, item.Data.grade, item.EnchantLv, 0, false, false, true);
            else
                itemIcon.Init();

        }

        if (labelUnlocklv)
        {
            labelUnlocklv.gameObject.SetActive(!isUnlock);
            if (!isUnlock)
                labelUnlocklv.text = string.Format(Localization.Get("COMMON_LV"), Global.db.GetLvUnlockISO8(_index));
        }

        if (spriteArrow)
            spriteArrow.gameObject.SetActive(false);
    }

    public bool IsEquipMode()
    {
        // Equip mode is read from the arrow's visibility, so a slot without an arrow is never in
        // equip mode.
        if (spriteArrow == null)
            return false;

        return spriteArrow.gameObject.activeInHierarchy;
    }

    public void ShowArrow(bool bShow)
    {
        // Locked slots never show the arrow.
        if (!isUnlock)
            return;

        if (spriteArrow)
            spriteArrow.gameObject.SetActive(bShow);
    }
    void OnClick()
    {
        if (panel && isUnlock)
        {
            panel.OnClickSlot(slotIndex, isItemInfo);
        }
    }
}
