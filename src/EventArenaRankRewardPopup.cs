/*
 * Shows pending event arena rank rewards one entry at a time. Start moves the entries out of
 * rankRewardList_ into a local list and clears the source. ShowCurrent turns the current entry's
 * raw rewards into RewardData and fills the labels and icons. OnClickClose advances to the next
 * entry and closes the popup after the last one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventArenaRankRewardPopup : AbstractPopupUI<EventArenaRankRewardPopup>
{
    public UILabel titleLable;
    public UILabel rankLabel;
    public UILabel scoreLabel;
    public ItemIcon[] icons;
    public Tooltip[] tooltips;
    public Transform iconRoot;
    public float iconCellWidth;
    public GameObject panel;

    public static void ShowList(GameObject obj, string method)
    {
        instance.OnShow(obj, method);
    }

    void Show(RewardData[] rewards, int rank, int point, string title)
    {
        // Switching the panel off and on makes it run its enable handling again for each entry.
        panel.SetActive(false);
        panel.SetActive(true);
        
        popupSound = "ui_result-02";

        rankLabel.text = string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_END_RANK"), rank);
        scoreLabel.text = string.Format(Localization.Get("EVENTARENA_POPUP_REWARD_END_POINT"), CommonUtil.GetNumFromLanguage(point));

        // Centers the used icons by shifting the root half the width of the unused cells. Example:
        // 5 icons, 2 rewards and a width of 100 give x = 150. Rewards beyond the icon count are
        // not shown.
        iconRoot.SetLocalPositionX((icons.Length - rewards.Length) * iconCellWidth * 0.5f);
        for (int i = 0; i < icons.Length; ++i)
        {
            if (i < rewards.Length)
            {
                icons[i].gameObject.SetActive(true);
                icons[i].Init(rewards[i]);
                tooltips[i].SetData(rewards[i].name, string.Empty);
            }
            else
            {
                icons[i].gameObject.SetActive(false);
            }
        }

        // A non-empty event title is appended after a hyphen.
        if (string.IsNullOrEmpty(title) == false)
        {
            titleLable.text = string.Format("{0}-{1}", Localization.Get("EVENTARENA_POPUP_TITLE_REWARD"), title);
        }
        else
        {
            titleLable.text = Localization.Get("EVENTARENA_POPUP_TITLE_REWARD");
        }
    }

    int currentIdx = 0;
    List<EventArenaRankRewardData> list = new List<EventArenaRankRewardData>();
    void ShowCurrent()
    {
        if( !list.Valid(currentIdx) )
        {
            return;
        }

        var eventArenaRankRewardData = list[currentIdx];

        var rewards = new List<RewardData>();

        // A null reward list gives an empty array, which hides every icon.
        if (eventArenaRankRewardData.getReward != null)
        {
            foreach (var r in eventArenaRankRewardData.getReward)
            {
                var rewardData = new RewardData();
                rewardData.type = (REWARD_TYPE)r.rType;
                rewardData.value = r.rValue;
                rewardData.qty = r.rQTY;
                rewards.Add(rewardData);
            }
        }

        Show(rewards.ToArray(), eventArenaRankRewardData.rank, eventArenaRankRewardData.score, eventArenaRankRewardData.eventTitle);
    }

    void Start()
    {
        // Clearing the source after copying stops these rewards from being shown again.
        list.AddRange(Global.me.eventArena.rankRewardList_);
        Global.me.eventArena.rankRewardList_.Clear();
        currentIdx = 0;
        ShowCurrent();
    }

    public void OnClickClose()
    {
        // Each close advances one entry. After the last entry the popup closes.
        currentIdx++;
        if (currentIdx < list.Count)
        {
            ShowCurrent();
        }
        else
        {
            OnClose();
        }
    }
}
