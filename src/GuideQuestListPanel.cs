/*
 * Lists guide quest missions in a reusable scroll view and scrolls to the current quest. The
 * category is the growth guide list when the guide quest is a growth one. Start waits one frame,
 * updates the panel anchors and builds the list. Show rebuilds the list only once Start has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GuideQuestListPanel : MonoBehaviour
{
    public UIReuseScrollView scrollView;

    bool isStart;

    private GuideQuest guideQuestData
    {
        get { return Global.me.guideQuest; }
    }

    List<MissionData> missionList = new List<MissionData>();    

    IEnumerator Start()
    {
        // Waits one frame before updating the anchors and filling the list.
        yield return null;
        scrollView.panel.UpdateAnchors();
        UpdateUI();
        
        isStart = true;
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
        if (isStart)
        {
            UpdateUI();
        }
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #region network
    void UpdateUI()
    {
        UpdateList();
    }
    #endregion

    #region ui control
    public void UpdateList()
    {
        missionList.Clear();
        MISSION_CATEGORY category = MISSION_CATEGORY.GUIDE_QUEST;
        if (guideQuestData.isGrow)
            category = MISSION_CATEGORY.GUIDE_GROW_QUEST;
        Global.db.GetCategoryMissionList(ref missionList, category, -1, true);

        // The scroll view fills each visible row with the mission definition and the player's
        // progress for it. A row's callback rebuilds the whole list.
        scrollView.Init(missionList.Count, delegate(UIListItem item, int index)
        {
            var content = item.GetContent<MissionScrollItem>();
            if (content != null && index < missionList.Count)
            {
                content.GuideQuestSetData(missionList[index], Global.me.FindMission(missionList[index].id), () =>
                {
                    UpdateList();
                });
            }
        });

		// Finds the index of the current quest. If no mission matches, focusIndex ends equal to
		// missionList.Count; with 5 missions and no match it is 5.
		int focusIndex = 0;
        for (; focusIndex < missionList.Count; ++focusIndex)
        {
            if (missionList[focusIndex].id == guideQuestData.curQuestId)
            {
                break;
            }
        }
		scrollView.MoveByIndex(focusIndex, 0f);
    }
    #endregion
}
