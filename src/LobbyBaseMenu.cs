using UnityEngine;

/// <summary>
/// The top bar over the lobby screens (UI_LobbyBase): the name of the screen shown, the back
/// button, the player's nick, the chat, VIP and refresh-package buttons and the friend-request
/// alarm. The scene manager keeps it as its topMenu.
/// </summary>
public class LobbyBaseMenu : MonoBehaviour
{
	public UICamera uiCamera;
	public GameObject topMenu;
	public UILabel labelSceneName;
	public UILabel labelNick;
	public UIButton buttonBack;
	public UIButton btnChat;
	public GameObject btnVIP;
	public GameObject btnRefreshPackage;
	public GameObject friendAlarm;

	/// <summary>
	/// Lets the bar take touches, or not (while a panel above it is modal).
	/// </summary>
	public void EnableCollision(bool enable)
	{
		if (uiCamera != null)
			uiCamera.EnableCollision(enable);
	}

	public void ShowTopMenu()
	{
		topMenu.SetActive(true);
	}

	public void HideTopMenu()
	{
		topMenu.SetActive(false);
	}

	public void UpdateUIState()
	{
		UpdateNick();
		UpdatefriendAlarm();
		Global.service.ShowLobbyBaseMenu(this, true);
	}

	/// <summary>
	/// A new screen is shown: its name goes up, and the lobby itself has no back button.
	/// </summary>
	public void OnShowScene(SCENE scene, string append)
	{
		SetSceneName(scene, append);
		buttonBack.gameObject.SetActive(scene != SCENE.Lobby);
	}

	/// <summary>
	/// The name is the text "SCENE_&lt;number&gt;", or "SCENE_&lt;number&gt;_&lt;append&gt;" for a
	/// variant of the screen when there is a text for it.
	/// </summary>
	public void SetSceneName(SCENE scene, string append)
	{
		string key = "SCENE_" + (int)scene;
		if (!string.IsNullOrEmpty(append) && Localization.Exists(key + "_" + append))
			key += "_" + append;
		labelSceneName.text = Localization.Get(key);
	}

	public void UpdateNick()
	{
		labelNick.text = Global.me.nick;
	}

	/// <summary>
	/// The alarm shows while another player waits for an answer to a friend request.
	/// </summary>
	public void UpdatefriendAlarm()
	{
		friendAlarm.SetActive(Global.userMgr.ListUsers.Exists(u => u.state == USER_STATE.REQUESTED));
	}

	public void OnClickBack()
	{
		Global.sceneMgr.SwitchToPrevScene();
	}

	public void OnClickChat()
	{
		ChatPopup.Show();
	}
}
