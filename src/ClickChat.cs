/*
 * Hides the chat button in the tutorial, the tutorial reward stage, or when the chat server is
 * inactive. A click opens chat unless the screen is fading.
 */
using UnityEngine;

public class ClickChat : MonoBehaviour
{
	void Awake()
	{
		if (LevelPlayData.IsTutorial() || LevelPlayData.StageIndex == Global.constant.TutorialRewardStage || !ServerInfo.ChatServerActive)
		{
			gameObject.SetActive(false);
		}
	}

	void OnClick()
	{
		if (LevelUIManager.IsFading()) return;

		ChatPopup.Show();
	}
}
