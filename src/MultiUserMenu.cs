/*
 * Context menu for another player in a multiplayer room. It is placed at a target object's
 * position and offers a friend request and, for the master client only, a kick. Show_ stores the
 * nick and id that every later callback relies on. A friend request goes through a confirm popup
 * that calls ReqBuddy by name, and the server reply arrives in ReqBuddyOk or ReqBuddyFail. A kick
 * registers this object as a network listener until the kick event arrives, then closes the menu.
 */
using UnityEngine;
using Monster;

public class MultiUserMenu : AbstractSigletonUI<MultiUserMenu> {
	public Transform root;
	public UILabel labelNick;
	public UIButton btnRequest;
	public UIButton btnKick;

    private UICamera cachedCamera = null;

	private string nick_;
	private long userid_;

	public static void Close(){
		if (IsOpen()) {
			instance.OnClose();		
		}
	}

	/// <summary>
	/// Closes only when the open menu belongs to this user id, so an event about a different player
	/// leaves it open.
	/// </summary>
	public static void Close(ulong userid){
		if (IsOpen () && instance.userid_ == (long)userid) {
			instance.OnClose ();
		}
	}

	public static void Show(string nick, long userid, GameObject target){
		instance.Show_ (nick, userid, target);
	}

    void Awake()
    {
        cachedCamera = gameObject.GetComponentInChildren<UICamera>();
    }

    void Show_(string nick, long userid, GameObject target){
		OnShow ();

		nick_ = nick;
		userid_ = userid;

        root.position = target.transform.position;
		labelNick.text = nick;
		// Only the master client can press kick; for everyone else the button is disabled.
		btnKick.isEnabled = MonsterNetwork.isMasterClient;
		btnRequest.isEnabled = Global.userMgr.IsEnableRequest (userid);
	}

	public void OnClickAddFriend(){
		Global.popup.ShowOkCancel (string.Format(Localization.Get("FRIEND_06"), nick_), gameObject, "ReqBuddy");
	}

	/// <summary>
	/// Called by name from the OK/Cancel popup. The friend-limit check runs before any packet is
	/// sent.
	/// </summary>
	void ReqBuddy(){
		if (Global.userMgr.IsMax ()) {
			Global.popup.ShowOk (Localization.Get("FRIEND_ERROR_03"));
			return;
		}
		Global.packetTransfer.ReqBuddy (gameObject, userid_);
	}

	public void ReqBuddyOk(string text){
		long userid = JsonUtil.GetValueLong (text, "buddy");
		// A reply naming a user other than the one currently shown is ignored and leaves the
		// request button as it is.
		if (userid == userid_) {
			Global.userMgr.AddRequest (userid);

            Global.nmlog.FriendRequest(userid);
			btnRequest.isEnabled = false;
		}
	}

	public void ReqBuddyFail(string result){
		PacketErrorcode.ShowFriendErrorPopup (result, nick_);
	}

	/// <summary>
	/// The progress indicator and the listener registration stay in place until
	/// OnMonsterNet_KickRoomMember removes both.
	/// </summary>
	public void OnClickKick(){
		Global.progress.Show ();
		MonsterNetwork.instance.AddEventListener (gameObject);
		MonsterNetwork.Kick ((ulong)userid_);
	}

	public void OnMonsterNet_KickRoomMember(Monster.NetworkPlayer player){
		MonsterNetwork.instance.RemoveEventListener (gameObject);
		Global.progress.Hide ();
		OnClose ();
	}

	void Update(){
		if(CommonUtil.IsBackKeyPressed(gameObject))
		{
			OnClose();
		}
        else
        {
            // A left click that the UI raycast lands on an object in another layer closes the
            // menu. A click on this menu's layer, or one the raycast misses, leaves it open.
            if (cachedCamera.IsCollisionEnabled() && Input.GetMouseButtonDown(0))
            {
                if (!cachedCamera.gameObject.activeSelf)
                    return;

                if (UICamera.Raycast(Input.mousePosition))
                {
                    if (gameObject.layer != UICamera.hoveredObject.layer)
                    {
                        OnClose();
                    }
                }
            }
        }
	}
}
