/*
 * Works out a growing-guide id from an item or from a stage type, and hides the button when no
 * guide matches (id 0). A click opens the growing guide scene with the stored id.
 */
using UnityEngine;

public class GrowingGuideButton : MonoBehaviour
{
    public int id;

    public void SetItem(int itemId)
    {
        id = GetIDFromItemID(itemId);
        gameObject.SetActive(id != 0);
    }

    /// <summary>
    /// Lookup order: an exact item id match comes first, then a match on item type, where every
    /// ISO-8 item counts as IsoStart. An item id of 0, an unknown item or no match at all gives 0.
    /// </summary>
    int GetIDFromItemID(int itemId)
    {
        if (itemId == 0) return 0;

        GrowingGuideData guideData = Global.db.growingGuideList.Find(d => d.itemId == itemId);
        if (guideData != null) return guideData.id;

        ItemData item = Global.db.GetItemData(itemId);
        if (item == null) return 0;

        ITEM_TYPE itemType = ITEM_TYPE.None;

        if (item.IsISO8Type())
        {
            itemType = ITEM_TYPE.IsoStart;
        }
        else
        {
            itemType = item.itemType;
        }

        guideData = Global.db.growingGuideList.Find(d => d.itemType == itemType);
        if (guideData != null) return guideData.id;

        return 0;
    }

    public void SetStageType(STAGE_TYPE stageType)
    {
        id = GetIDFromStageType(stageType);
        gameObject.SetActive(id != 0);
    }

    int GetIDFromStageType(STAGE_TYPE stageType)
    {
        // Each listed stage type has a fixed guide id. Any other stage type gives 0, which hides
        // the button.
        switch (stageType)
        {
            case STAGE_TYPE.Normal: return 1005001;
            case STAGE_TYPE.DailyMission: return 1005003;
            case STAGE_TYPE.VillainSiege: return 1005004;
            case STAGE_TYPE.SpecialMission: return 1005002;
            case STAGE_TYPE.Raid: return 1005005;
        }

        return 0;
    }

    public void OnClick()
    {
        Global.sceneMgr.SwitchSceneWithOption(SCENE.GrowingGuide, id, false);
    }
}
