using UnityEngine;

/// <summary>
/// The friend-making tab (recommended players and requests); its alarm shows while a request
/// waits for an answer.
/// </summary>
public class MakeFriendPanel : MonoBehaviour
{
	public GameObject alram;

	public void UpdateAlram()
	{
		alram.SetActive(Global.userMgr.ListUsers.Exists(u => u.state == USER_STATE.REQUESTED));
	}
}
