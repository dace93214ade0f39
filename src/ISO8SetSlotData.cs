using UnityEngine;

/// <summary>
/// Holds one set slot: an item type, NULL by default, and a long isn, 0 by default.
/// </summary>
public class ISO8SetSlotData {

    public ITEM_TYPE itemType = ITEM_TYPE.NULL;
    public long isn = 0;

    public ISO8SetSlotData()
    {
    }

    public ISO8SetSlotData(ITEM_TYPE _itemType, long _isn)
    {
        this.itemType = _itemType;
        this.isn = _isn;
    }
}
