/*
 * Item slot that keeps a running quantity per id and redraws its icon only when the id changes.
 */
using UnityEngine;

public class PickupItemSlot : ItemIcon
{
    public int itemId;
    public int qty;
    public void SetData(int itemId, int qty)
    {
        this.gameObject.SetActive(true);
        // The quantity is a running total: every call adds to it, whether or not the id changes.
        this.qty += qty;

        // A new slot starts with itemId 0, and the list never passes 0, so the first call always
        // takes the full Init path.
        if (this.itemId != itemId)
        {
            ItemData data = Global.db.GetItemData(itemId);
            if(data != null)
            {
                Init(data.Icon, data.Icon_Alpha, 0, 0, this.qty, data.IsHeroMap(), false, true);
            }else
            {
                // When there is no ItemData for the id, the parameterless Init is called and the
                // id is still recorded below.
                Init();
            }
            this.itemId = itemId;
        }
        else
        {
            UpdateCount(this.qty);
        }
    }
}
