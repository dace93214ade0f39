/*
 * Fills one row of the influence war point list: the point value formatted by the number helper,
 * the stage type name, and an icon texture set from the event's symbol string.
 */
using UnityEngine;

public class InfluenceWarPointSlot : cUIScrollListBase
{
    public UILabel point;
    public UILabel stageTypeName;
    public UITexture icon;
    public void SetData(InfluenceWarPointData data, string symbol)
    {
        point.text = CommonUtil.GetNumFromLanguage(data.point);
        stageTypeName.text = data.stageTypeName;
        CommonUtil.SetTexture(icon, symbol);
    }
}
