using UnityEngine;

/// <summary>
/// Asks for a nick: the first one (tutorial), or a new one for a nick change item (isn). The
/// server takes it with a SetNick request; then the nick is the player's, the item is used up,
/// and onOk runs. Cancelling runs onCancel.
/// </summary>
public class NickNameInputPopup : PopupBase
{
	public UIInput input;

	OnDelegate onOk;
	OnDelegate onCancel;
	long isn;
	string nick;

	public void Show(OnDelegate onOk, OnDelegate onCancel, long isn = 0)
	{
		this.onOk = onOk;
		this.onCancel = onCancel;
		this.isn = isn;
		input.value = string.Empty;
		base.Show();
	}

	public void OnClickOk()
	{
		nick = input.value.Trim();
		if (string.IsNullOrEmpty(nick))
			return;
		string request = "SetNick?nick=" + CryptUtil.Base64Encode(nick);
		if (isn > 0)
			request += "&isn=" + isn;
		Global.www.Get(request, gameObject, "SetNickOk", "SetNickFail");
	}

	void SetNickOk(string text)
	{
		string oldNick = Global.me.nick;
		Global.me.nick = nick;
		if (isn > 0)
		{
			MyItem item = Global.me.inventory.GetItem(isn);
			Global.nmlog.NicknameChangeUse(isn, item != null ? item.itemId : 0, oldNick, nick);
			Global.me.inventory.RemoveItem(isn, 1);
		}
		Hide();
		if (onOk != null)
			onOk();
	}

	/// <summary>
	/// The web layer shows why; the popup stays for another try.
	/// </summary>
	void SetNickFail(string text)
	{
	}

	public override void OnClickCancel()
	{
		Hide();
		if (onCancel != null)
			onCancel();
	}
}
