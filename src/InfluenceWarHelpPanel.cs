/*
 * Lists the point entries of the current influence war event in a reusable scroll view, dropping
 * entries with zero points or another event id, and shows each with the event's point symbol. The
 * list is rebuilt on Start and on every later enable.
 */
using UnityEngine;
using System.Collections.Generic;
public class InfluenceWarHelpPanel : MonoBehaviour
{
    public UIReuseScrollView pointScrollview;

    bool isStart = false;
    void Start()
    {
        isStart = true;
        UpdateUI();
    }

    void OnEnable()
    {
        // The flag skips the first OnEnable, which runs before Start, so the list isn't built
        // twice on first show.
        if (isStart)
        {
            UpdateUI();
        }
    }

    void UpdateUI()
    {
        // Copied so RemoveAll leaves the shared table intact.
        List<InfluenceWarPointData> influenceWarPointList = new List<InfluenceWarPointData>(Global.db.influenceWarPointTable);
        influenceWarPointList.RemoveAll(d => d.point == 0);
        influenceWarPointList.RemoveAll(d => d.eventId != Global.me.influenceWar.id);
        var influenceWar = Global.me.influenceWar.data;
        string symbol = string.Empty;
        if (influenceWar != null)
        {
            // Stays empty when the event has no data.
            symbol = influenceWar.pointSymbool;
        }
        pointScrollview.Init(influenceWarPointList.Count, (item, idx) =>
        {
            InfluenceWarPointSlot slot = item.GetContent<InfluenceWarPointSlot>();
            slot.SetData(influenceWarPointList[idx], symbol);
        }, null, false);
    }
}
