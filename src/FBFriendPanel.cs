/*
 * Variant of the friend panel that lists the player's social-network friends instead of in-game
 * friends, reusing the base panel's sorting and give-all logic. Start shows or hides the invite
 * buttons for the current service type and listens for the friend-list-received event to reload.
 * It then runs the base Start, which performs the first load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class FBFriendPanel : GameFriendPanel 
{
	public GameObject inviteFB;
	public GameObject inviteQQ;
	public GameObject inviteWeChat;

	protected override void Start() 
	{
		// Other service types leave all three invite buttons as they are set in the scene.
		switch (Global.service.GetType()) {
		case Service.TYPE.CN_COSDK:
		case Service.TYPE.CN_XIAOMI:
			inviteFB.SetActive(false);
			inviteQQ.SetActive(false);
			inviteWeChat.SetActive(false);
			break;
		case Service.TYPE.CN_MSDK:
			inviteFB.SetActive(false);
			// With MSDK exactly one of the QQ and WeChat invite buttons is shown, chosen by
			// whether QQ is connected.
			inviteQQ.SetActive(Global.service.IsQQConnected());
			inviteWeChat.SetActive(!Global.service.IsQQConnected());
			break;
		}
		Global.Event.addEventListener( CUSTOM_EVENT.FB_FRIENDLIST_RECEIVED, gameObject, "UpdateList", 9999999 );
		base.Start();
	}

	protected override void UpdateList()
	{
		userList.Clear();
		allGiveBtn.isEnabled = false;
		Global.userMgr.GetSNSUserList(delegate (List<UserData> friendUsers)
		{
			userList.AddRange(friendUsers);
			UpdateUI();
		});
	}

	protected override void UpdateUI()
	{
		// Sorting runs before AddMissionInfo, so the inserted mission row stays at the top.
		Sort();
		if (Global.service.IsFacebookUsable()) {
			AddMissionInfo();
		}
		scrollView.Init(userList.Count, delegate(UIListItem item, int index) {
			GameFriendScrollItem content = item.GetContent<GameFriendScrollItem>();
			if (index < userList.Count) { 
				content.SetData(userList[index], null, delegate(string text) {
				});
			}
		}, null, false);
		CancelInvoke();
		UpdateAllGive();
	}
		
	public override void GiveBuddyPointAll()
	{
		// Builds a comma-separated list of the ids of friends whose give timer allows a gift, for
		// example "12,40"; with no such friend an empty string is sent.
		StringBuilder s = new StringBuilder();
		for (int i = 0; i < userList.Count; i++) {
			UserData user = userList[i];
			if (user.nextGivenTimer.CheckRemainTime()) {
				if (s.Length != 0) s.Append(",");
				s.Append(user.userId.ToString());
			}
		}
		Global.packetTransfer.GiveSNSBuddyPoint(gameObject, s.ToString());
	}

	private void AddMissionInfo()
	{
		// Inserts at most one extra row, for the first type-26 mission in table order that the
		// player has not completed; its userId holds the mission key.
		var dic = Global.db.missionTable.GetEnumerator();
		while (dic.MoveNext()) {
			if (dic.Current.Value.acheieveType == 26) {
				MyMission mission = Global.me.FindMission(dic.Current.Key);
				if (mission != null && mission.status == MISSION_STATUS.COMPLETE) {
					continue;
				}
				UserData data = new UserData();
				data.userId = dic.Current.Key;
				userList.Insert(0, data);
				break;
			}
		}
	}

}
