/*
 * Context menu for a chat user. Show stores the nick, report text and target position; UpdateUI,
 * deferred to Start on the first opening, looks the user up locally. If the user is not found, it
 * requests both the SNS and the game friend lists, then searches the server by nick. Once a
 * UserData exists, Show lays out only the applicable buttons in a clamped column beside the
 * target. Confirmation popups name the method to run next, such as ReqBuddy or BlockUser.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UserMenu : AbstractSigletonUI_NonDestory<UserMenu>
{
	public int btnHeightGap = 100;
	
	public UILabel labelNick;
	
	public UISprite bg;
	
	public UISprite dir;
	
	public UIButton btnVisit;
	
	public UIButton btnBlock;
	
	public UIButton btnReport;
	
	public UIButton btnRequest;
	
	private int minY;
	
	private int maxY;
	
	private string nick = string.Empty;
	
	private UserData user;
	
	private string reportMsg;
	
	private Vector3 pos;
	
	private UICamera cachedCamera;
	
	/// <summary>
	/// Set when each friend-list reply arrives; OnReceiveUserList continues only after both are
	/// set.
	/// </summary>
	private bool snsfriend;
	
	private bool gamefriend;

	private Vector3 targetPos;

	private Vector3 offsetPos;

	private bool isStart;

	public static void Show(string nick, string reportMsg, GameObject target, Vector3 offset)
	{
		instance.Show_(nick, reportMsg, target, offset);
	}

	private void Awake()
	{
		cachedCamera = gameObject.GetComponentInChildren<UICamera>();
	}

	void Show_(string nick, string reportMsg, GameObject target, Vector3 offset)
	{
		this.reportMsg = reportMsg;
		this.nick = nick;
		targetPos = target.transform.position;
		offsetPos = offset;

		gameObject.SetActive(true);
		// The camera stays off until the user is resolved, so the menu takes no taps before
		// layout.
		cachedCamera.gameObject.SetActive(false);

		// Before Start has run, Start makes the first UpdateUI call.
		if (isStart)
		{
			UpdateUI();
		}
	}
	
	
	private void Start()
	{
		isStart = true;
		UpdateUI();
	}

	void UpdateUI()
	{
		// Places the arrow at the target's world position and reads back its local position, then
		// adds the offset.
		dir.transform.position = targetPos;
		pos = dir.transform.localPosition;
		pos += offsetPos;	
		user = Global.userMgr.FindUserData(CommonUtil.ClientNickToServerNick(nick));
		if (user == null)
		{
			// Both requests are sent together; the lookup repeats only after the later of the two
			// callbacks.
			Global.userMgr.GetSNSUserList(delegate(List<UserData> friendUsers)
			{
        		snsfriend = true;
        		this.OnReceiveUserList(nick);
			});
			
			Global.userMgr.GetUserList(USER_STATE.FRIEND, delegate(List<UserData> friendUsers)
			{
				gamefriend = true;
        		this.OnReceiveUserList(nick);
			});
		}
		else
		{
			this.Show();
		}
	}
	
	private void OnReceiveUserList(string nick)
	{
		if (gamefriend && snsfriend)
		{
			user = Global.userMgr.FindUserData(CommonUtil.ClientNickToServerNick(nick));
			if (user == null)
			{
				// Still unknown after both lists, so the server is searched by nick; SearchUIDOk
				// builds the user from the reply.
				Global.packetTransfer.SearchUID(gameObject, nick);
			}
			else
			{
				this.Show();
			}
		}
	}
	
	private void Show()
	{
		cachedCamera.gameObject.SetActive(true);

		base.OnShow(null, string.Empty);

		Vector2 screenSize = CommonUtil.GetScreenSize(gameObject);
		// Bounds are half the screen height on each side of center, e.g. a 720-high screen gives
		// -360 to 360.
		maxY = (int)(screenSize.y / 2);
		minY = -maxY;
		labelNick.text = string.Format(Localization.Get("COMMON_LV_NICK"), user.ShieldLevel, user.nick);
		// Resets state left from earlier openings: every button is re-enabled and hidden before
		// the visible ones are chosen.
		btnBlock.isEnabled = true;
		btnRequest.isEnabled = true;
		btnRequest.gameObject.SetActive(false);
		btnBlock.gameObject.SetActive(false);
		btnReport.gameObject.SetActive(false);
		btnVisit.gameObject.SetActive(false);
		List<GameObject> list = new List<GameObject>();
		list.Add(labelNick.gameObject);
		// The nick label is always first. Request is added for non-friends, visit in the lobby
		// outside a room, block for users not yet blocked, and report when report text exists.
		if (!this.user.IsFriend)
		{
			list.Add(btnRequest.gameObject);
		}
		if (CommonUtil.IsInLobby() && !Monster.MonsterNetwork.isInRoom) {
			list.Add(btnVisit.gameObject);
		}
		if (!Global.userMgr.IsBlock(this.user.userId))
		{
			list.Add(btnBlock.gameObject);
		}
		if(!string.IsNullOrEmpty(reportMsg))
		{
			list.Add(btnReport.gameObject);
		}
		// The background grows by btnHeightGap per row, e.g. 4 rows with gap 100 give 400.
		bg.height = this.btnHeightGap * list.Count;
		// The arrow is clamped on screen with a 20-unit margin beyond half its height; the
		// background is clamped by half its height and shifted 36 to the right.
		int halfHeight = this.dir.height / 2 + 20;
		this.dir.transform.SetLocalPosition(this.pos.x, Mathf.Clamp(this.pos.y, (float)(this.minY + halfHeight), (float)(this.maxY - halfHeight)));
		halfHeight = this.bg.height / 2;
		this.bg.transform.SetLocalPosition(this.pos.x + 36f, Mathf.Clamp(this.pos.y, (float)(this.minY + halfHeight), (float)(this.maxY - halfHeight)));
		// Rows are centered on zero. Example: 4 rows with gap 100 give topY 150 and rows at 150,
		// 50, -50 and -150.
		int topY = (list.Count - 1) * this.btnHeightGap / 2;
		for (int i = 0; i < list.Count; i++)
		{
			list[i].SetActive(true);
			list[i].transform.SetLocalPositionY((float)(topY - this.btnHeightGap * i));
		}

	}
	
	void SearchUIDOk(string text)
	{
        JsonReader reader = new JsonReader(text);
        long now = JsonUtil.GetValueLong(text, "now");
        user = new UserData();
        // Reads tokens until a null value; each property token goes to LoadJson along with the
        // reply's "now" time.
        while (reader.Read()) {
            if (JsonUtil.IsValueNull(reader)) {
                break;
            }
            if (JsonUtil.IsPropertyToken(reader)) {
                user.LoadJson(reader, now);
            }
        }
		// The found user is registered with the user manager before the menu is shown.
		Global.userMgr.AddFriend(ref this.user);
		this.Show();
	}
	
	public void SearchUIDFail(string errorCode)
	{
		PacketErrorcode.ShowFriendErrorPopup(errorCode, string.Empty, null, string.Empty);
	}
	
	public void OnClickAddFriend()
	{
		if (user != null)
		{
			Global.popup.ShowOkCancel(string.Format(Localization.Get("FRIEND_06"), this.user.nick), gameObject, "ReqBuddy", "");
		}
	}
	
	void ReqBuddy()
	{
		// At the friend limit an error popup shows and no request is sent.
		if (Global.userMgr.IsMax())
		{
			Global.popup.ShowOk(Localization.Get("FRIEND_ERROR_03"), null, "", NGUIText.Alignment.Automatic);
			return;
		}
		Global.packetTransfer.ReqBuddy(gameObject, this.user.userId);
	}
	
	public void ReqBuddyOk(string text)
	{
		long buddyId = JsonUtil.GetValueLong(text, "buddy");
		// Only a reply naming this user marks the request as sent and disables the button; any
		// other id is logged.
		if (buddyId == this.user.userId)
		{
			this.user.state = USER_STATE.REQUEST;
			Global.nmlog.FriendRequest(buddyId);
			btnRequest.isEnabled = false;
		}
		else
		{
			Debug.LogError("not eqqual uid (" + buddyId + " " + this.user.userId + ")", LogFilter.SYSTEM);
		}
	}
	
	public void ReqBuddyFail(string result)
	{
		PacketErrorcode.ShowFriendErrorPopup(result, user.nick, null, string.Empty);
	}
	
	public void OnClickVisit()
	{
		Global.packetTransfer.ViewBuddyInfo(gameObject, user.userId);
		
	}
	
	public void ViewBuddyInfoOK(string text)
	{
		// Closes the menu, switches scene and passes the built UserInfoData to the scene's Show
		// through the current-scene callback.
		OnClose();
		Global.sceneMgr.SwitchScene(SCENE.UserInfo, false);
		UserInfoData userInfo = new UserInfoData(this.user, text);
		Global.sceneMgr.GetCurrentScene(delegate(GameObject scene)
        {
            scene.SendMessage("Show", userInfo);
        });
	}
	
	public void OnClickBlock()
	{
		Global.popup.ShowOkCancel(string.Format(Localization.Get("CHAT_POPUP_BLOCK"), user.nick), gameObject, "BlockUser", "");
	}
	
	void BlockUser()
	{
		// The button is disabled at once so the same user cannot be blocked twice from this menu.
		btnBlock.isEnabled = false;
		Global.userMgr.AddBlockUser(user.userId);
	}
	
	public void OnClickReport()
	{
		// Reporting needs message text; the report button is hidden without it, and this check
		// also covers direct calls.
		if(reportMsg == null || reportMsg == string.Empty)
		{
			return;
		}
		Global.packetTransfer.ReportChat(gameObject, user.userId, user.nick, reportMsg);
	}
	
	void Update()
	{
		// The back key closes the menu. So does a tap outside it, but only when the camera is
		// active with input on, no popup is visible and the tapped object is on a different layer
		// than the menu.
		if (CommonUtil.IsBackKeyPressed(gameObject))
        {
            OnClose();
        }
		else if (this.cachedCamera.IsCollisionEnabled() && Input.GetMouseButtonDown(0) && this.cachedCamera.gameObject.activeSelf && !Global.popup.IsVisible() && UICamera.Raycast(Input.mousePosition) && base.gameObject.layer != UICamera.hoveredObject.layer)
		{	
			OnClose();
		}
	}
}
