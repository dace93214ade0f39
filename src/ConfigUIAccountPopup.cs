/*
 * A yes/cancel popup that stores a receiver object and two method names, then on a button press
 * calls the chosen name on the receiver with SendMessage. Show must run before the buttons are
 * used, since it stores the receiver and the names. ProcessMethod also acts directly on the names
 * Quit and LoadTitle; because it returns false, the name is still sent to the receiver afterwards.
 */
using UnityEngine;

public class ConfigUIAccountPopup : PopupBase
{
	public GameObject	btnClose;
	public GameObject	btnYes;

	public UILabel 		labelMsg;

	GameObject eventReceiver;
	string yesMethodName;
	string cancelMethodName;

	public void Show(string msg, string yesText, GameObject eventReceiver = null, string yesMethodName = "", string cancelMethodName = "")
	{
		base.Show();

		SetButtonLabel(btnYes, yesText);

		this.eventReceiver = eventReceiver;
		this.yesMethodName = yesMethodName;
		this.cancelMethodName = cancelMethodName;

		SetLabel(msg);
	}

	void SetLabel(string msg)
	{
		labelMsg.text = msg;
	}

	void SetButtonLabel(GameObject obj, string msg)
	{
		UILabel label = obj.GetComponentInChildren<UILabel>();
		if (null != label)
		{
			label.text = msg;
		}
	}

	/// <summary>
	/// Unlike cancel, yes does not hide the popup here.
	/// </summary>
	public void OnClickYes()
	{
		// 특수 메소드 처리
		if(ProcessMethod(yesMethodName) == true) return;

		// DontRequireReceiver makes a missing method a silent no-op.
		if(null != eventReceiver) eventReceiver.SendMessage(yesMethodName, SendMessageOptions.DontRequireReceiver);
	}

	public override void OnClickCancel()
	{
		Hide();

		// 특수 메소드 처리
		if(ProcessMethod(cancelMethodName) == true) return;
		
		if(null != eventReceiver) eventReceiver.SendMessage(cancelMethodName, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 특수 메소드 처리
	/// </summary>
	/// <param name="methodName">Method name.</param>
	bool ProcessMethod(string methodName)
	{
		if("Quit" == methodName) { 
			// 어플 종료
			Plugins.common.Quit();
		}
		else if("LoadTitle" == methodName) {
			LevelLoader.LoadTitleLevel();
		}

		return false;
	}
}
