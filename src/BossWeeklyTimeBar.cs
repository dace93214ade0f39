/*
 * Shows the weekly ranking time left as a fraction of a week (604800 seconds); starts hidden.
 */
using UnityEngine;

public class BossWeeklyTimeBar : MonoBehaviour
{
	public UISlider slider;

	void Awake()
	{
		NGUITools.SetActive(gameObject, false);
	}

	void Update()
	{
		int currentRemainTime = Global.timerManager.UpdateWeeklyRankTimer();

		slider.value = ((float)currentRemainTime / 604800.0f);
	}
}
