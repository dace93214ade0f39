/*
 * Shows one special-mission chapter as a scroll-list entry. SetData loads the chapter's mission
 * data and stage data, hides every status object, and then turns on the hot-time, maxed or
 * in-progress indicator from the chapter's attainment point. While hot time runs, UpdateTime
 * rewrites the remaining-time label once a second by rescheduling itself with Invoke, and
 * LateUpdate shows the hot-time particles only where the parent UIPanel reports them visible.
 * Applying goes through a confirm popup and a packet request. EnterSpecialMissionHotTimeOk
 * dispatches SPECIALMISSION_CHANGED, which every item receives in ChangedSpecialmission and uses
 * to rebuild itself when the chapter matches.
 */
using UnityEngine;

public class SpecialMissionScrollItem : cUIScrollListBase
{
	public GameObject progress;
	public GameObject achive;
	public GameObject applying;
	public GameObject stageNow;
	public UITexture bg;
	public UILabel title;
	public UISlider attainmentSlide;
	public UILabel attainmentLabel;
	public UILabel remainLabel;
	public ParticleSystem hotTimeEff;
	
	/// <summary>
	/// Act number taken from the stage data in SetData and sent with the hot-time request in
	/// OnClickApply; it is 0 when no stage data was found.
	/// </summary>
	int					stageAct = 0;
	int					chapter = 0;
	SpecialMissionData	data = null;

	/// <summary>
	/// Nearest UIPanel above the parent, found in SetData; LateUpdate does nothing until it is set.
	/// </summary>
	UIPanel				uiPanel = null;
	public ParticleSystem[] panelClipCheckList;

	void Start()
	{
		// Every item registers for the same event, so one dispatch reaches all items and
		// ChangedSpecialmission filters by chapter.
		Global.Event.addEventListener(CUSTOM_EVENT.SPECIALMISSION_CHANGED, gameObject, "ChangedSpecialmission", 9999999);
	}

	public void SetData(int chapter)
	{
		uiPanel = NGUITools.FindInParents<UIPanel>(gameObject.transform.parent);
		this.chapter = chapter;
		data = Global.me.specialMission.Get(chapter);
		StageData stageData = Global.db.GetStageData(chapter, STAGE_TYPE.SpecialMission);
		// 열리지 않은 스테이지
		if(stageData == null) {
			// A chapter without its own stage data borrows chapter 1's stage data for its act,
			// background and open check, while the title still comes from this chapter's mission
			// data.
			stageData = Global.db.GetStageData(1, STAGE_TYPE.SpecialMission);
		}

		this.stageAct = stageData != null ? stageData.stageAct : 0;
		
		bool stageIsOpened = Global.me.stagePlayInfo.IsStageOpened(stageData.stageId);

		// Used only to decide whether the stageNow marker is shown.
		bool stageIsComplete = Global.me.stagePlayInfo.IsChapterClearOnce (stageData.chapter, stageData.stageType);

		// The third argument is true exactly when the stage is not open.
		ImagePackManager.Instance.SetTexture(bg, stageData, !stageIsOpened);

		if(title != null)
			title.text = data.Name;
		
		// 초기화
		if(progress != null)
			progress.SetActive(false);
		if(achive != null)
			achive.SetActive(false);
		if(applying != null)
			applying.SetActive(false);
		if(stageNow != null)
			stageNow.SetActive(false);

		// Locked chapters stop here with every status object hidden and UpdateTime not called, so
		// the remain label keeps whatever text it had before.
		if (stageIsOpened == false) {
			return;
		}
		
		var point = Global.me.specialMission.GetAttainmentByChapter(chapter);
		if(point != null)
		{
			bool hottimeOn = point.IsHotTime;
			// Precedence is hot time first, then maxed attainment, then the progress bar, so at
			// most one of the three objects is shown.
			if(hottimeOn)
			{
				if(applying != null)
					applying.SetActive(true);
			}
			else
			{
				if(point.IsAttainmentMax)
				{
					if(achive != null)
						achive.SetActive(true);
				}
				else
				{
					if(progress != null)
					{
						progress.SetActive(true);
						AttainmentPoint.RefreshProgress(point, attainmentSlide, attainmentLabel);
					}
				}
			}

			if (stageNow != null) {
				// The current-stage marker needs an attainment point, no hot time and a chapter
				// never cleared once.
				stageNow.SetActive(!hottimeOn && !stageIsComplete);
			}
		}

		if(remainLabel != null)
			UpdateTime();
	}
	
	void UpdateTime()
	{
		// Cancelling first keeps repeated SetData calls from stacking several one-second loops.
		CancelInvoke("UpdateTime");
		
		if(remainLabel != null)
		{
			var point = Global.me.specialMission.GetAttainmentByChapter(chapter);
			if(point != null && point.IsHotTime)
			{
				remainLabel.text = string.Format(Localization.Get("SPECIALMISSION_03"), point.HotTimeRemain);
				
				// Reschedules itself each second while hot time lasts; once it ends the label is
				// cleared and no new call is queued.
				Invoke("UpdateTime", 1f);
			}
			else
				remainLabel.text = string.Empty;
		}
	}
	
	void LateUpdate()
	{
		if(uiPanel != null && panelClipCheckList != null && panelClipCheckList.Length > 0)
		{
			var point = Global.me.specialMission.GetAttainmentByChapter(chapter);
			bool hottimeOn = point != null && point.IsHotTime;
			
			for(int i=0; i<panelClipCheckList.Length; ++i)
				if(hottimeOn)
					panelClipCheckList[i].gameObject.SetActive(uiPanel.IsVisible(panelClipCheckList[i].transform.position));
				else
					panelClipCheckList[i].gameObject.SetActive(false);
		}
	}
	
	public void OnClick()
	{
		Global.GetPrefab<SpecialMissionSelectPopup>().Show(chapter);
	}

	public void OnClickApply ()
	{
		// The act name fills the confirm text; the request is sent only from the OK delegate.
		string actName = SpecialMission.GetActName(stageAct);

		Global.popup.ShowOkCancel(
			string.Format(Localization.Get("SPECIALMISSION_07"), actName),
			delegate(){
				Global.packetTransfer.EnterSpecialMissionHotTime(gameObject, stageAct);
				return;
			},
			null,
			null
		);
	}

	public void EnterSpecialMissionHotTimeOk ()
	{
		CustomEventObj obj = new CustomEventObj(CUSTOM_EVENT.SPECIALMISSION_CHANGED);
		// The chapter argument lets the other items skip their rebuild.
		obj.arguments["chapter"] = chapter;
		Global.Event.dispatchEvent(obj);

		if (hotTimeEff != null) {
			hotTimeEff.Play();
		}
	}

	void ChangedSpecialmission(CustomEventObj obj)
	{
		bool valid = true;

		// An event with no chapter argument rebuilds every item; one with a different chapter
		// rebuilds nothing here.
		if (obj.arguments.Contains ("chapter") && ((int)obj.arguments["chapter"]) != chapter) {
			valid = false;
		}

		// The hot-time effect plays on a hottimeon argument even when the chapter does not match.
		if(obj.arguments.Contains("hottimeon") && hotTimeEff != null) {
			hotTimeEff.Play();
		}

		if (valid) {
			SetData(chapter);
		}
	}
}
