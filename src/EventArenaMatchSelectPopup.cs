/*
 * Lists up to two open event arenas, one per slot. Start collects open arenas in list order and
 * runs once per component, so the slots are not refreshed when the popup is shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventArenaMatchSelectPopup : AbstractPopupUI<EventArenaMatchSelectPopup>
{
    public EventArenaMatchSelectSlot slotA;
    public EventArenaMatchSelectSlot slotB;

    public static void Show()
    {
        instance.Show_();
    }

    public static void Close()
    {
        instance.OnClose();
    }

    void Show_()
    {
        OnShow();
    }

    void Start()
    {
        var openList = new List<EventArenaData>();
        foreach (EventArenaData eventArenaData in Global.me.eventArena.eventArenaList)
        {
            if (eventArenaData.IsOpen())
            {
                openList.Add(eventArenaData);
            }
        }

        // With no open arenas both slots are hidden. A third open arena, or any after it, is not
        // shown.
        if (openList.Count >= 1)
        {
            slotA.SetData(openList[0]);
        }
        else
        {
            slotA.gameObject.SetActive(false);
        }

        if (openList.Count >= 2)
        {
            slotB.SetData(openList[1]);
        }
        else
        {
            slotB.gameObject.SetActive(false);
        }
    }
}
