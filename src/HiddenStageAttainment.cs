/*
 * Shows the active hidden stage's attainment as a slider and percent label, with a countdown
 * label. The countdown is refreshed every second until it runs out. Setup hides the panel unless a
 * stage and a user-type hidden stage are both found.
 */
using UnityEngine;

public class HiddenStageAttainment : MonoBehaviour
{
	public GameObject progress;
	public UILabel percent;
	public UISlider slider;
	public UILabel remainLabel;

	private int stageId_ = 0;
	private MyHiddenStageData hiddenStageData = null;

	private readonly float INCREASE_TIME = 5.0f;

	void UpdateTime()
	{
		// Removes any pending call first, so repeated setup calls never stack several one-second
		// loops.
		CancelInvoke("UpdateTime");

		hiddenStageData.timer.Elapse();
		if(hiddenStageData.timer.remainSecondInt > 0)
		{
			remainLabel.text = string.Format(Localization.Get( "SPECIALMISSION_03" ), TimerManager.GetRemainTimeString(hiddenStageData.timer.remainSecondInt, true));
			Invoke("UpdateTime", 1.0f);
		}
		else
		{
			remainLabel.text = string.Empty;
		}
	}

	void UpdateGage()
	{
		float sliderValue = 0.0f;

		int max = Global.constant.HiddenStageAttainment;
		int attainment = hiddenStageData.attainment;

		if(max != 0)
		{
			// For example, attainment 30 of max 120 gives 0.25, which shows as "25.0".
			sliderValue = (float)attainment / (float)max;
		}
		else
		{
			Debug.LogError("max is null", LogFilter.SYSTEM);
		}

		slider.value = sliderValue;

		// A zero value prints a plain 0 instead of the one-decimal form.
		if(sliderValue == 0.0f)
		{
			percent.text = string.Format(Localization.Get("FACTION_SHARE_PERCENT"), 0);
		}
		else
		{
			percent.text = string.Format(Localization.Get("FACTION_SHARE_PERCENT"), (string.Format("{0:F1}", (slider.value * 100.0f))));
		}
	}

	public void HiddenStageSetData( int _stageId )
	{
		stageId_ = _stageId;

		StageData stageData = Global.db.GetStageData( _stageId, false );
		hiddenStageData = Global.me.hiddenStage.GetActive();

		if(stageData == null || hiddenStageData == null)
		{
			gameObject.SetActive(false);
			return;
		}

		// Only hidden stages of type ByUser show this panel.
		if(hiddenStageData.type != MyHiddenStageData.Type.ByUser)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);
		progress.SetActive(true);

		UpdateTime();
		UpdateGage();
	}
}
