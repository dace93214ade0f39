using UnityEngine;

/// <summary>
/// Offered when the arena entries are used up: refills them. The reply goes to the screen that
/// opened the panel (OnRechargeArenaOk), which closes it.
/// </summary>
public class PvpJoinCountResetPanel : MonoBehaviour
{
	GameObject scene;

	public void Show(GameObject scene)
	{
		this.scene = scene;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClickOk()
	{
		Global.www.Get("RechargeArena", scene, "OnRechargeArenaOk");
	}

	public void OnClickCancel()
	{
		Hide();
	}
}
