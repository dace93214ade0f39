/*
 * Hides the pause button in the tutorial and the tutorial reward stage. A click pauses the game
 * unless the screen is fading or time is already stopped.
 */
using UnityEngine;

public class ClickPause : MonoBehaviour 
{
	void Start()
	{
		if (LevelPlayData.IsTutorial() || LevelPlayData.StageIndex == Global.constant.TutorialRewardStage)
		{
			gameObject.SetActive(false);
		}
	}
	void OnClick()
	{
		if (LevelUIManager.IsFading()) return;
		if (TimerManager.GetTimeScale() <= 0) return;
		
		LevelUIManager.Instance.PauseGame(true);
	}
}
