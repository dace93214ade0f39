/*
 * Friends tab for the Facebook channel. UpdateConnectState shows the login view only when Facebook
 * is usable but not connected; otherwise it shows the friend list. Invites go to Facebook, QQ or
 * WeChat, tried in that order depending on which service is usable or connected.
 */
using UnityEngine;


public class FriendListFB : ConfigUIAccountPanel
{
	public GameObject login;
	public GameObject friendList;
	
	void Start()
	{
		// Only the channel state event triggers UpdateConnectState here; because Awake is
		// overridden with an empty body, the base class Awake does not run.
		Global.Event.addEventListener( CUSTOM_EVENT.CHANNEL_STATE_CHANGED, gameObject, "UpdateConnectState", 9999999 );
	}
	
	protected override void Awake()
	{
		
	}

	protected override void UpdateConnectState() 
	{
	if (Global.service.IsFacebookUsable()) {
			if (!Plugins.FenretoS.isFacebookConnected) {
				login.SetActive(true);
				friendList.SetActive(false);
			}
			else {
				login.SetActive(false);
				friendList.SetActive(true);
			}
		} else {
			login.SetActive(false);
			friendList.SetActive(true);
		}
	}
	
	public override void OnClickFacebook() 
	{
		ShowProgress(true);
		// The plugin reports the connection result back to this game object.
		Plugins.FenretoS.ConnectToChannel(PluginsFenretoS.Channel.Facebook, this.gameObject);
	}

	public void OnClickFBInvite() 
	{
		// Facebook invites show the progress indicator, which OnInviteFacebookFriends hides; the
		// QQ and WeChat paths log any exception instead of letting it propagate.
		if (Global.service.IsFacebookUsable()) {
			Global.progress.Show();
			Plugins.FenretoS.InviteFacebookFriends(Localization.Get("FB_INVITE_TITLE"), string.Format(Localization.Get("FB_INVITE_MESSAGE"), Global.me.friendData.nickName), this.gameObject);
		} else if (Global.service.IsQQConnected()) {
			try {
				Plugins.FenretoS.InviteQQFriends(Localization.Get("QQ_INVITE_TITLE"), string.Format(Localization.Get("QQ_INVITE_MESSAGE"), Global.me.friendData.nickName), ServerInfo.MarketURL, PatchSystem.base_url + "image/invite.png", this.gameObject);
			}
			catch (System.Exception e) {
				Debug.LogException(e);
			}
		} else {
			// The WeChat invite sends the "invite" texture from Resources, encoded as PNG; nothing
			// is sent if the texture is missing.
			Texture2D tex = Resources.Load("invite", typeof(Texture2D)) as Texture2D;
			if (tex != null) {
				try {
					byte[] bytes = tex.EncodeToPNG();
					Plugins.FenretoS.InviteWeChatFriends(Localization.Get("WECHAT_INVITE_TITLE"), string.Format(Localization.Get("WECHAT_INVITE_MESSAGE"), Global.me.friendData.nickName), bytes, bytes.Length, this.gameObject);
				}
				catch (System.Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
	
	void OnInviteFacebookFriends(bool success)
	{
		// The progress is hidden only when Facebook is usable, matching the branch that showed it.
		if (Global.service.IsFacebookUsable()) {
			Global.progress.Hide();
			if (success)
				Global.popup.ShowOk(Localization.Get("FB_INVITE_RESULT"), (GameObject)null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
}
