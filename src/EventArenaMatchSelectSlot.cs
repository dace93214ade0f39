/*
 * Shows one event arena's title, hero conditions, rank, score, cost and countdown, and handles
 * entering that arena. SetData stores the arena and starts a coroutine that runs once per second,
 * advancing the end timer and refreshing the remaining-time label. OnClickEnter uses the same
 * stored arena.
 */
using System;
using System.Collections;
using UnityEngine;

public class EventArenaMatchSelectSlot : MonoBehaviour
{
    public UIButton enterButton;
    public UILabel titleLabel;
    public UILabel remainLabel;
    public UILabel rankLabel;
    public UILabel scoreLabel;

    public UIReuseScrollView heroConditionScrollview;
    public GameObject noHeroCondition;

    public GameObject realTimeUI;

    public GameObject costRoot;
    public GameObject noCostRoot;
    public UILabel remainTicketLabel;

    EventArenaData eventArenaData;

    public void SetData(EventArenaData eventArenaData)
    {
        this.eventArenaData = eventArenaData;

        titleLabel.text = eventArenaData.title;

        var conditionList = eventArenaData.joinCondition.heroConditionList;
        // Slots are filled by index as the scroll view needs them. Each slot's check mark is
        // hidden.
        heroConditionScrollview.Init(conditionList.Count, delegate(UIListItem item, int index)
        {
            var slot = item.GetContent<HeroConditionSlot>();
            slot.SetData(conditionList[index]);
            slot.check.gameObject.SetActive(false);
        });
        noHeroCondition.SetActive(conditionList.Count == 0);

        InitRemainLabel();

        var myEventArenaRankData = Global.me.eventArena.GetMyRank(eventArenaData.eventNo);
        // When there is no rank record, a default object is used so the labels still receive text.
        if(myEventArenaRankData == null)
        {
            myEventArenaRankData = new MyEventArenaRankData();
        }
        rankLabel.text = myEventArenaRankData.GetRankString(true);
        scoreLabel.text = myEventArenaRankData.GetPointString();

        var isRealtime = eventArenaData.IsRealtime();
        realTimeUI.SetActive(isRealtime);

        // costRoot and noCostRoot are exclusive. The ticket count is shown only when entry is not
        // unlimited.
        var isInfinity = Global.me.eventArena.IsInfinity(isRealtime);
        costRoot.SetActive(!isInfinity);
        noCostRoot.SetActive(isInfinity);

        if (costRoot.activeSelf)
        {
            remainTicketLabel.text = Global.me.eventArena.GetRemainTicketString(isRealtime);
        }
    }

    void InitRemainLabel()
    {
        // Stopping before starting keeps repeated SetData calls from running two countdowns at
        // once.
        this.StopCoroutine("UpdateRemainLabel_Routine");
        this.StartCoroutine("UpdateRemainLabel_Routine");
    }

    IEnumerator UpdateRemainLabel_Routine()
    {
        WaitForSeconds w = new WaitForSeconds(1f);
        while (true)
        {
            eventArenaData.endTime_.Elapse();

            // Once the arena closes, the button is disabled. Nothing in this code turns it back
            // on.
            if (eventArenaData.IsOpen() == false && enterButton.isEnabled == true)
            {
                enterButton.isEnabled = false;
            }

            int time = (int)eventArenaData.endTime_.remainSecond;
            remainLabel.text = string.Format(Localization.Get("POPUP_EVENTARENA_SELECT_TIME"), TimerManager.GetRemainTimeString(time, true));
            yield return w;
        }
    }

    public void OnClickEnter()
    {
        if (Global.me.eventArena.Enter(eventArenaData))
        {
            EventArenaMatchSelectPopup.Close();
            Global.sceneMgr.SwitchScene(SCENE.EventArenaEnemyList, false);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("LB_W0200003"));
            // A refused entry shows a message and disables the button.
            enterButton.isEnabled = false;
        }
    }
}
