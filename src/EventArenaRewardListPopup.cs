/*
 * Shows the event arena reward table for the player's current reward group, split into rank
 * rewards and win-count rewards in two scroll views. A toggle picks which one is visible. InitList
 * runs once, from Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventArenaRewardListPopup : AbstractPopupUI<EventArenaRewardListPopup>
{
    public UIReuseScrollView rankScrollView;
    public UIReuseScrollView winCountScrollView;
    public GameObject rankRoot;
    public GameObject winCountRoot;
    public UIToggle rankToggle;

    public static void Show()
    {
        instance.Show_();
    }

    void Show_()
    {
        OnShow();
    }

    void Start()
    {
        InitList();
    }

    void InitList()
    {
        var rankList = new List<EventArenaRewardData>();
        var winList = new List<EventArenaRewardData>();

        foreach (var eventArenaRewardData in Global.db.eventArenaRewardTable)
        {
            // Rows from other reward groups are skipped.
            if (eventArenaRewardData.groupId != Global.me.eventArena.rewardGroupId)
            {
                continue;
            }

            // Rank and Rate rows share one list. Any other rankType goes into neither list.
            if (eventArenaRewardData.rankType == EVENTARENA_REWARD_RANK_TYPE.Rank ||
                eventArenaRewardData.rankType == EVENTARENA_REWARD_RANK_TYPE.Rate)
            {
                rankList.Add(eventArenaRewardData);
            }
            else if(eventArenaRewardData.rankType == EVENTARENA_REWARD_RANK_TYPE.WinCount)
            {
                winList.Add(eventArenaRewardData);
            }
        }

        rankScrollView.Init(rankList.Count, delegate(UIListItem item, int index)
        {
            var slot = item.GetContent<RankRewardSlot>();
            slot.SetData(rankList[index].name, rankList[index].rewards);
        });

        winCountScrollView.Init(winList.Count, delegate(UIListItem item, int index)
        {
            var slot = item.GetContent<EventArenaWinCountRewardSlot>();
            slot.SetData(winList[index]);
        });
    }

    void UpdateList()
    {
        // Runs only when the toggle changes. Until then, both roots keep the visibility they were
        // set up with.
        rankRoot.SetActive(rankToggle.value);
        winCountRoot.SetActive(!rankToggle.value);
    }

    public void OnValueChanged()
    {
        UpdateList();
    }
}
