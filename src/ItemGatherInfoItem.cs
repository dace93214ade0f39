/*
 * One row in a list of stages where an item can be gathered. SetData fills the stage names and
 * lock state, plus a daily play counter and a hero-map counter where they apply; a stageId of 0
 * hides the row. Clicking an unlocked row sends OnClickItemGatherInfo, with the stage id, to the
 * event target.
 */
using UnityEngine;

public class ItemGatherInfoItem : cUIScrollListBase
{
    public UILabel stageName;
    public UILabel stageChapter;
    public UILabel playableCount;

    /// <summary>
    /// 영웅맵 카운트
    /// </summary>
    public UILabel lbHeroMapCount;

    /// <summary>
    /// Its active state doubles as the lock flag that OnClick reads.
    /// </summary>
    public GameObject lockImage;

    [HideInInspector]
    public int stageId;
    private GameObject eventTarget;

    public void SetData(ItemGatherData.Stage stage, GameObject eventTarget, bool isHeroMap)
    {
        this.stageId = stage.stageId;
        this.eventTarget = eventTarget;

        if (stageId != 0)
        {
            gameObject.SetActive(true);
            stageChapter.text = stage.Data.ChapterName + " " + stage.Data.Name;
            stageName.text = Localization.Get("ITEM_CHANCE_" + stage.descTextNo);
            var isLocked = !Global.me.stagePlayInfo.IsStageOpened(stageId);
            lockImage.SetActive(isLocked);
            // Both counters take isLocked and stay hidden on a locked stage.
            UpdatePlayableCount(ref stage, ref isLocked);

            // 영웅맵
            if (isHeroMap)
            {
                UpdateHeroMapCount(ref stage, ref isLocked);
            }
            else
            {
                if (lbHeroMapCount) lbHeroMapCount.gameObject.SetActive(false);
            }
        }
        else
        {
            // The lock image is also set, so OnClick ignores the empty row.
            lockImage.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (lockImage.activeSelf)
        {
            return;
        }

        if (eventTarget != null && stageId != 0)
        {
            // DontRequireReceiver stops Unity from reporting an error when the target has no such
            // method.
            eventTarget.SendMessage("OnClickItemGatherInfo", stageId, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void UpdatePlayableCount(ref ItemGatherData.Stage stage, ref bool isLocked)
    {
        var showPlayableCount = false;
        int totalCount;
        int remainCount;

        if (stage.Data.stageType == STAGE_TYPE.DailyMission)
        {
            // A ticket count of int.MaxValue hides the counter; otherwise the remaining weekly
            // tickets are shown against STAGE_WEEKLY_ENTRANCE_LIMIT.
            showPlayableCount = (!isLocked && Global.me.stagePlayInfo.WeeklyDungeonTicketCount != int.MaxValue);
            totalCount = Global.constant.STAGE_WEEKLY_ENTRANCE_LIMIT;
            remainCount = Global.me.stagePlayInfo.WeeklyDungeonTicketCount;
        }
        else if (stage.Data.stageType == STAGE_TYPE.SpecialMission)
        {
            var data = Global.db.GetStageData(stageId, false);
            var param = Global.me.specialMission.GetAttainmentByChapter(data.chapter);
            // Hidden during hot time or when the chapter has no attainment data; otherwise the
            // shared special mission ticket count is shown.
            showPlayableCount = (!isLocked && param != null && !param.IsHotTime);
            totalCount = Global.constant.SpecialMissionCount;
            remainCount = Global.me.specialMission.TicketCount;
        }
        else
        {
            var playCount = Global.me.stagePlayInfo.GetTodayStagePlayCount(stageId);
            // Other stages show a counter only when the daily limit is positive; for example, a
            // limit of 5 with 5 plays today shows 0/5.
            showPlayableCount = (!isLocked && stage.Data.dailyPlayCount > 0);
            totalCount = stage.Data.dailyPlayCount;
            remainCount = stage.Data.dailyPlayCount - playCount;
        }

        if (playableCount)
        {
            playableCount.gameObject.SetActive(showPlayableCount);

            if (showPlayableCount)
            {
                playableCount.text = string.Format("{0}/{1}", remainCount, totalCount);

                // A remaining count of zero or below turns the label grey, and any positive
                // remainder shows green.
                if (remainCount <= 0)
                {
                    playableCount.color = Color.grey;
                }
                else
                {
                    playableCount.color = Color.green;
                }
            }
        }
    }

    /// <summary>
    /// 영웅맵카운트 업데이트
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="isLocked"></param>
    private void UpdateHeroMapCount(ref ItemGatherData.Stage stage, ref bool isLocked)
    {
        var canCheckCounter = false;
        // The total is the stage's daily hero-map reward limit, and the remaining count comes from
        // today's play info.
        var totalCount = stage.Data.dailyRewardHeroMapLimit;
        var remainCount = Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount(stage.stageId);

        if (stage.Data.stageType == STAGE_TYPE.SpecialMission)
        {
            var param = Global.me.specialMission.GetAttainmentByChapter(stage.Data.chapter);
            canCheckCounter = (!isLocked && param != null && !param.IsHotTime);
        }
        else
        {
            canCheckCounter = !isLocked;
        }

        // The counter also stays hidden when the stage has no daily hero-map limit, whatever the
        // lock and hot-time checks gave.
        canCheckCounter = canCheckCounter && stage.Data.isDailyRewardHeroMapLimit;

        if (lbHeroMapCount)
        {
            lbHeroMapCount.gameObject.SetActive(canCheckCounter);

            if (canCheckCounter)
            {
                lbHeroMapCount.text = string.Format("{0}/{1}", remainCount, totalCount);

                // Uses the same colouring as the play counter: grey once nothing remains, as in
                // 0/3, and green otherwise.
                if (remainCount <= 0)
                {
                    lbHeroMapCount.color = Color.grey;
                }
                else
                {
                    lbHeroMapCount.color = Color.green;
                }
            }
        }
    }
}
