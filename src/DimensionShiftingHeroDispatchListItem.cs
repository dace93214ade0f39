/*
 * Shows one dimension-shifting mission row. Init fills the static text from the mission data, then
 * RefreshInfo looks up the player's record for this mission id. RefreshState then activates the
 * panel matching the READY, INPROGRESS, REWARD or COMPLETE state. A result marker shows only in
 * COMPLETE when a record exists; otherwise every result marker is hidden. Clicks are sent by
 * message name to the listener passed to Init.
 */
using UnityEngine;

public class DimensionShiftingHeroDispatchListItem : cUIScrollListBase
{
	public UILabel lbName;
	public UILabel lbHeroCount;
	public UILabel lbInProgress;
	public UISprite spriteSelect;
	public UILabel lbMissionLv;

	public GameObject ObjState_ready;
	/// <summary>
	/// The in-progress panel is the label's parent object, and it is null when the label isn't
	/// assigned.
	/// </summary>
	private GameObject ObjState_inProgress { get { if (lbInProgress) return lbInProgress.gameObject.transform.parent.gameObject; else return null; } }
	public GameObject ObjState_reward;
	public GameObject ObjState_complete;
	public GameObject complete_failed;
	public GameObject complete_success;
	public GameObject complete_hugeSuccess;
	public GameObject complete_none;

	public GameObject ableQuickEnd;

	private int missionId;
	public int MissionId { get { return missionId; } }

	private MyDimensionShiftingMissionInfo missionInfo;

	private GameObject eventListener;

	public void Init(DimensionShiftingMissionData data, bool isSelected, GameObject eventListener)
	{
		if (data == null)
			return;

		// Cleared before RefreshInfo reloads it; a null data argument returns earlier, so every
		// previous value is kept.
		missionInfo = null;
		missionId = data.missionId;
		this.eventListener = eventListener;

		if (lbMissionLv)
			lbMissionLv.text = string.Format(Localization.Get("MACHINE_WARP_LIST_LEVEL"), data.reqHeroLv);

		if (lbName)
			lbName.text = data.Name;

		if (lbHeroCount)
			lbHeroCount.text = data.reqHeroCount.ToString();

		if (spriteSelect)
			spriteSelect.gameObject.SetActive(isSelected);

		if (ableQuickEnd)
			ableQuickEnd.SetActive(data.enableQuickEnd);

		RefreshInfo();

	}

	public void RefreshInfo()
	{
		// May be null when the player has no record for this id; RefreshState passes it to
		// GetMyMissionState as it is.
		missionInfo = Global.me.shieldLabInfo.GetMyMission(missionId);

		RefreshState();
	}

	public void RefreshState()
	{
		DIMENSION_SHIFTING_STATE state = Global.me.shieldLabInfo.GetMyMissionState(missionInfo);

		if (ObjState_ready)
			ObjState_ready.SetActive(state == DIMENSION_SHIFTING_STATE.READY);

		if (ObjState_inProgress)
			ObjState_inProgress.SetActive(state == DIMENSION_SHIFTING_STATE.INPROGRESS);

		if (ObjState_reward)
			ObjState_reward.SetActive(state == DIMENSION_SHIFTING_STATE.REWARD);

		if (ObjState_complete)
			ObjState_complete.SetActive(state == DIMENSION_SHIFTING_STATE.COMPLETE);
		// For example, COMPLETE with HUGE_SUCCESS shows only complete_hugeSuccess; complete_none
		// is hidden in both branches.
		if (state == DIMENSION_SHIFTING_STATE.COMPLETE && missionInfo != null)
		{
			if (complete_failed)
				complete_failed.SetActive(missionInfo.completeResult == DIMENSION_SHIFTING_RESULT.FAILED);

			if (complete_success)
				complete_success.SetActive(missionInfo.completeResult == DIMENSION_SHIFTING_RESULT.SUCCESS);

			if (complete_hugeSuccess)
				complete_hugeSuccess.SetActive(missionInfo.completeResult == DIMENSION_SHIFTING_RESULT.HUGE_SUCCESS);

			if (complete_none)
				complete_none.SetActive(false);
		}
		else
		{
			if (complete_failed)
				complete_failed.SetActive(false);

			if (complete_success)
				complete_success.SetActive(false);

			if (complete_hugeSuccess)
				complete_hugeSuccess.SetActive(false);

			if (complete_none)
				complete_none.SetActive(false);
		}

	}

	public void OnClick()
	{
		// Sent through SendMessage, so the listener needs a method named OnClickMissionItem that
		// takes the id; with a null listener the click is dropped.
		if (eventListener != null)
			eventListener.SendMessage("OnClickMissionItem", missionId);
	}

	public void SelectMission(bool bSelect)
	{
		if (spriteSelect)
			spriteSelect.gameObject.SetActive(bSelect);
	}
}
