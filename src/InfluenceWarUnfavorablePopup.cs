/*
 * Lists the disadvantages of the player's camp. Every slot is cleared first, then a point entry
 * and a headcount entry are filled in that order, each only when its flag is set.
 */
using UnityEngine;

public class InfluenceWarUnfavorablePopup : AbstractPopupUI<InfluenceWarUnfavorablePopup>
{
    public UILabel[] titleList;
    public UILabel[] descList;

    public static void Show()
    {
        instance.OnShow();
    }

    void Start()
    {
        for (int i = 0; i < titleList.Length; ++i)
        {
            titleList[i].text = string.Empty;
            descList[i].text = string.Empty;
        }
        // idx packs the shown entries to the front, so a lone headcount entry uses slot 0; both
        // arrays need two slots when both flags apply.
        int idx = 0;
        var inf = Global.me.influenceWar;
        // 포인트 열세
        if (inf.isPointUnfavorable)
        {
            titleList[idx].text = Localization.Get("FACTION_GUIDE_POINTRATE01_TITLE");
            // The ratio is scaled to a percentage, so 0.2 shows as 20.
            descList[idx].text = string.Format(Localization.Get("POINTRATE01_SUB"), inf.pointUnfavorable * 100f);
            ++idx;
        }
        // 인원 열세
        if (inf.isUserUnfavorable)
        {
            titleList[idx].text = Localization.Get("FACTION_GUIDE_POINTRATE02_TITLE");
            descList[idx].text = string.Format(Localization.Get("POINTRATE02_SUB"), inf.userUnfavorable * 100f);
            ++idx;
        }
    }
}
