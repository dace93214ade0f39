/*
 * Collects picked-up items into a fixed set of slots, keeping one slot per item id and adding the
 * quantity to a slot that already holds that id.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupItemList : MonoBehaviour
{
    public List<PickupItemSlot> listIcon;

    public void Add(int itemId, int qty)
    {
        if (itemId == 0)
            return;

        this.gameObject.SetActive(true);

        // The first slot that is either inactive or already holds this id takes the item. For
        // example, with slots [id 5, inactive], Add(5, 2) adds 2 to the first slot and Add(7, 1)
        // fills the second. When all slots are active and none match, the item is not shown.
        for (int i = 0, count = listIcon.Count; i < count; ++i)
        {
            if (listIcon[i].gameObject.activeSelf == false || listIcon[i].itemId == itemId)
            {
                listIcon[i].SetData(itemId, qty);
                break;
            }
        }
    }
}
