/*
 * Opens the chat popup on click unless the game time scale is zero or below.
 */
using UnityEngine;

public class ClickOpenChatList : MonoBehaviour
{
	public void OnClick()
	{
		if (0 >= TimerManager.GetTimeScale())
		{
			return;
		}

		ChatPopup.Show();
	}
}
