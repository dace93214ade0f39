/*
 * Popup for editing the alliance notice. The edited text is mirrored into a label as it changes,
 * and on OK the text is sent to the event target as SetNotice.
 */
using UnityEngine;

public class AllianceNoticePopup : PopupBase
{
	public UIInput input;
	public UILabel text;

	GameObject eventTarget;

	public void Show(GameObject eventTarget, string notice)
	{
		this.eventTarget = eventTarget;
		input.value = null;
		OnInputChanged();
		Show();
	}
	
	public void OnClickOK()
	{
		string s = input.value.Replace(" ", string.Empty);
		// Input made only of spaces counts as empty; it is cleared and the popup stays open.
		if (string.IsNullOrEmpty(s))
		{
			input.value = null;
			OnInputChanged();
			return;
		}
		
		// The ban-word check runs on the text as typed, not the space-stripped copy.
		if (BanWordData.Instance.IsBadName(input.value))
		{
			Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_31"));
			return;
		}
		
		if (eventTarget != null)
		{
			eventTarget.SendMessage("SetNotice", input.value, SendMessageOptions.DontRequireReceiver);
		}
		
		Hide ();		
	}
	
	public void OnInputChanged()
	{
		text.text = input.value;
	}
	
	public override void OnClickCancel()
	{
		Hide();
	}
}
