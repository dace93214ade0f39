/*
 * Drives the guide quest button. Start registers two named event listeners and starts a coroutine
 * that, once per second, refreshes the button's visibility, alarm and title. The alarm lights when
 * a quest is complete with its reward unclaimed, or when no quest is in progress. The
 * guideQuestInfo panel is shown or hidden by the open event, by clicks, and once when the
 * coroutine starts, for cases where it should have been forced open.
 */
using UnityEngine;
using System.Collections;

public class GuideQuestButton : MonoBehaviour
{
    public GameObject activeObject;
    public GameObject alarm;
    public GuideQuestInfoPopup guideQuestInfo;
    public UILabel title;

    private bool isStart;

    private void Start()
    {
        // Both listeners call methods on this object by name when their events fire.
        Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "Refresh", 9999999);

        Global.Event.addEventListener(CUSTOM_EVENT.GUIDE_QUEST_OPEN, gameObject, "RefreshShowGuideQuestPopup", 9999999);
        // Unity stops coroutines when the object is deactivated, so OnEnable restarts the loop,
        // but only after Start has run once.
        isStart = true;

        StartCoroutine("UpdateRefresh");
    }

    IEnumerator UpdateRefresh()
    {
        // 강제로 열었어야 할 상황에서 RefreshShowGuideQuestPopup()를 타지 못했을 경우
        OnEnableShowGuideQuestPopup();

        WaitForSeconds w = new WaitForSeconds(1f);

        while (true)
        {
            Refresh();

            yield return w;
        }
    }

    void OnEnable()
    {
        if (isStart)
            StartCoroutine("UpdateRefresh");
    }

    void Refresh()
    {
        bool isEnableGuideQuest = Global.me.enableGuideQuest();
        activeObject.SetActive(Global.me.enableGuideQuest());
        if (isEnableGuideQuest)
        {
            GuideQuest guideQuest = Global.me.guideQuest;
            // The alarm lights for a completed quest whose reward has not been claimed, or when no
            // quest is in progress.
            alarm.SetActive((guideQuest.IsComplete() && !guideQuest.gainReward) || !guideQuest.IsProgressQuest());
        }
        else
        {
            alarm.SetActive(false);
        }

        // The title label is optional and is refreshed even when guide quests are disabled.
        if (title)
        {
            title.text = Global.me.guideQuest.typeButtonName;
        }
    }

    public void RefreshShowGuideQuestPopup()
    {
        if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.START_HIDDEN_STAGE) || Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HIDDEN_STAGE))
        {
            // 히든 스테이지로 가는 튜토리얼 중이면 가이드 퀘스트 팝업 띄워주지 않음
            guideQuestInfo.Hide();
        }
        else
        {
            OnClickGuideQuest();
        }
    }

    public void OnClickGuideQuest()
    {
        if (!Global.me.enableGuideQuest())
        {
            UpdateRefresh();
            return;
        }

        // With a quest in progress, the click toggles the info panel. Otherwise the click opens
        // the full popup, and when that popup closes the info panel is shown if a quest is now in
        // progress.
        if (Global.me.guideQuest.IsProgressQuest())
            if (guideQuestInfo.gameObject.activeSelf)
            {
                guideQuestInfo.Hide();
            }
            else
            {
                guideQuestInfo.Show();
            }
        else
        {
            Global.GetPrefab<GuideQuestPopup>().ShowWithCloseDelegate(() =>
            {
                if (Global.me.guideQuest.IsProgressQuest())
                    guideQuestInfo.Show();
            });
        }
    }

    void OnEnableShowGuideQuestPopup()
    {
        // The panel opens by force only when guide quests are enabled and no tutorial is playing,
        // and only if the quest is complete or the open flag is set. The panel is hidden when
        // quests are disabled or a tutorial is playing.
        if (Global.me.enableGuideQuest() && !Global.Tutorial.IsPlaying())
        {
            // 강제로 열리는 팝업
            if (Global.me.guideQuest.IsComplete() || Global.me.isOpenGuideQuestPopup)
            {
                guideQuestInfo.Show();
            }
        }
        else
        {
            guideQuestInfo.Hide();
        }
    }
}
