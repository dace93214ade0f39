using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The friend-making tab: the players whose friend requests wait for an answer (accepted or refused
/// on their rows) and the recommended players (asked on theirs); its alarm shows while a request
/// waits for an answer.
/// </summary>
public class MakeFriendPanel : MonoBehaviour
{
	public GameObject alram;
	public UIReuseScrollView requestScrollView;
	public UIReuseScrollView recommandScrollView;

	List<UserData> requestList = new List<UserData>();
	List<UserData> recommandList = new List<UserData>();
	bool IsStarted = false;

	void Start()
	{
		UpdateList();
		IsStarted = true;
	}

	void OnEnable()
	{
		if (IsStarted)
		{
			UpdateList();
		}
	}

	/// <summary>
	/// One answer (ListReqBuddy) holds both lists, so the recommended players come from what the
	/// requests' answer left in the cache.
	/// </summary>
	public void UpdateList()
	{
		Global.userMgr.GetUserList(USER_STATE.REQUESTED, delegate (List<UserData> requestUsers)
		{
			requestList = requestUsers;
			Global.userMgr.GetUserList(USER_STATE.RECOMMANDED, delegate (List<UserData> recommandUsers)
			{
				recommandList = recommandUsers;
				UpdateUI();
			});
		});
	}

	void UpdateUI()
	{
		requestScrollView.Init(requestList.Count, delegate(UIListItem item, int index) {
			if (Extensions.Valid(requestList, index))
			{
				item.GetContent<FriendRequestScrollItem>().SetData(requestList[index], OnAccept, OnDeny);
			}
		}, null, false);
		recommandScrollView.Init(recommandList.Count, delegate(UIListItem item, int index) {
			if (Extensions.Valid(recommandList, index))
			{
				item.GetContent<FriendRecommandedScrollItem>().SetData(recommandList[index], OnRequest, UpdateList);
			}
		}, null, false);
		UpdateAlram();
	}

	// The accepted player is a friend now, in the cached list the friend list reads.
	void OnAccept(UserData user)
	{
		user.state = USER_STATE.FRIEND;
		requestList.Remove(user);
		UpdateUI();
	}

	void OnDeny(UserData user)
	{
		Global.userMgr.RemoveUser(user);
		requestList.Remove(user);
		UpdateUI();
	}

	void OnRequest(UserData user)
	{
		Global.userMgr.AddRequest(user.userId);
		recommandList.Remove(user);
		UpdateUI();
	}

	public void UpdateAlram()
	{
		alram.SetActive(Global.userMgr.ListUsers.Exists(u => u.state == USER_STATE.REQUESTED));
	}
}
