/*
 * Shows the latest chat line briefly in the lobby. SetMessage starts a ten-second countdown that
 * Update runs down to Hide, and lobby enable and disable calls show or hide the preview while time
 * remains.
 */
using UnityEngine;

public class ChatPreview : MonoBehaviour
{
	public static readonly float HIDE_TIME = 10f;
	
	public ChatItemSystem chatListItem;		
	
	float hideTimeout = 0f;
	
	public void OnEnableLobby()
	{
		if (0f < this.hideTimeout)
		{
			gameObject.SetActive(true);
		}		
	}
	
	public void OnDisableLobby()
	{
		gameObject.SetActive(false);
	}
	
	public void SetMessage(ChatData data, Color color)
	{
		// Outside the lobby the message and timer are still set, so OnEnableLobby can reveal it
		// later.
		if (Global.sceneMgr.IsCurrentScene(SCENE.Lobby))
		{
			gameObject.SetActive(true);
		}
		this.hideTimeout = HIDE_TIME;
		chatListItem.SetMessage(data, color, 0f);
		chatListItem.GrayScaleWhenDisabled = false;
	}
	
	
	void Update()
	{
		// Counts down only while positive; reaching zero calls Hide, which resets the timer to
		// zero.
		if (0f < this.hideTimeout)
		{
			this.hideTimeout -= Time.deltaTime;
			if (this.hideTimeout <= 0f)
			{
				Hide();
			}
		}
	}
	
	public void Hide()
	{
		hideTimeout = 0f;
		this.chatListItem.Reset();
		gameObject.SetActive(false);
	}

}
