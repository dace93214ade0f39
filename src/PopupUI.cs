using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The common message popup behind Global.popup: a title and a message with OK, or with OK and
/// Cancel. A button's choice runs its PopupDelegate, or sends its method name to the event
/// receiver (to the popup itself when no receiver takes it, as for "LoadTitle" and "Quit").
/// </summary>
public class PopupUI : PopupBase
{
	public delegate void PopupDelegate();

	public UILabel labelTitle;
	public UILabel labelMsg;
	public UILabel labelYes;
	public UILabel labelNo;
	public UIButton btnYes;
	public UIButton btnNo;

	PopupDelegate okDelegate;
	PopupDelegate cancelDelegate;
	PopupDelegate updateDelegate;
	GameObject eventReceiver;
	string okMethod;
	string cancelMethod;

	/// <summary>
	/// Heroes from shown reward lists, waiting for ShowNextHeroReward. Static, because the popup is
	/// rebuilt in every scene while the hero result scene comes and goes.
	/// </summary>
	static readonly List<int> waitingHeroIds = new List<int>();

	protected override void Awake()
	{
		base.Awake();
		EventDelegate.Set(btnYes.onClick, OnClickOk);
		EventDelegate.Set(btnNo.onClick, OnClickCancel);
	}

	public void ShowOk(string msg, PopupDelegate ok)
	{
		Open(null, msg, null, null, false, NGUIText.Alignment.Automatic);
		okDelegate = ok;
	}

	public void ShowOk(string msg, GameObject target = null, string okMethodName = "", NGUIText.Alignment alignment = NGUIText.Alignment.Automatic)
	{
		Open(null, msg, null, null, false, alignment);
		SetReceiver(target, okMethodName, null);
	}

	public void ShowOk(string title, string msg, GameObject target = null, string okMethodName = "")
	{
		Open(title, msg, null, null, false, NGUIText.Alignment.Automatic);
		SetReceiver(target, okMethodName, null);
	}

	/// <summary>update runs every frame while the popup is up, e.g. to refresh a remaining time.</summary>
	public void ShowOkCancel(string msg, PopupDelegate ok, PopupDelegate cancel = null, PopupDelegate update = null)
	{
		Open(null, msg, null, null, true, NGUIText.Alignment.Automatic);
		okDelegate = ok;
		cancelDelegate = cancel;
		updateDelegate = update;
	}

	public void ShowOkCancel(string msg, GameObject target = null, string okMethodName = "", string cancelMethodName = "")
	{
		Open(null, msg, null, null, true, NGUIText.Alignment.Automatic);
		SetReceiver(target, okMethodName, cancelMethodName);
	}

	public void ShowOkCancel(string msg, string okText, string cancelText, GameObject target, string okMethodName, string cancelMethodName = "")
	{
		Open(null, msg, okText, cancelText, true, NGUIText.Alignment.Automatic);
		SetReceiver(target, okMethodName, cancelMethodName);
	}

	public void ShowOkCancel(string title, string msg, string okText, string cancelText, GameObject target, string okMethodName, string cancelMethodName)
	{
		Open(title, msg, okText, cancelText, true, NGUIText.Alignment.Automatic);
		SetReceiver(target, okMethodName, cancelMethodName);
	}

	/// <summary>Error texts are ERROR4 followed by the raw error.</summary>
	public void ShowError4(string error)
	{
		ShowOk(Localization.Get("ERROR4") + error);
	}

	public void ShowUnderMaintenance()
	{
		ShowOk(Localization.Get("NOTICE_MAINTENANCE") + "\n" + ServerInfo.MaintenanceTime, gameObject, "Quit");
	}

	public void ShowMultiLimitLevelGrade()
	{
		ShowOk(string.Format(Localization.Get("MULTI_LIMIT_LEVEL_GRADE"), Global.constant.MultiLimitLevel, Global.constant.MultiLimitGrade));
	}

	/// <summary>
	/// The rewards are listed in the reward list popup; closing it sends okMethodName to target.
	/// Heroes among them wait for ShowNextHeroReward.
	/// </summary>
	public void ShowRewardListOk(List<RewardData> rewards, GameObject target, string okMethodName = "", string title = null, string msg = null)
	{
		foreach (RewardData reward in rewards)
		{
			if (reward.IsHero() && reward.value != 0)
				waitingHeroIds.Add(reward.value);
		}

		ItemRewardListPopup.Show(title ?? Localization.Get("LB_POPUP"), msg ?? string.Empty, rewards, () => Send(target, okMethodName));
	}

	/// <summary>Opens the hero result scene for the first waiting hero, if any.</summary>
	public void ShowNextHeroReward()
	{
		if (waitingHeroIds.Count == 0)
			return;

		LobbyPreviewManager.PreviewHeroId = waitingHeroIds[0];
		waitingHeroIds.RemoveAt(0);
		Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
		Global.sceneMgr.GetCurrentScene((scene) => scene.SendMessage("Show", SceneHeroResult.RESULT.GotHero));
	}

	public void SetMsgText(string msg)
	{
		labelMsg.text = msg;
	}

	public GameObject GetOKButton()
	{
		return btnYes.gameObject;
	}

	public void OnClickOk()
	{
		Choose(okDelegate, okMethod);
	}

	public override void OnClickCancel()
	{
		Choose(cancelDelegate, cancelMethod);
	}

	// Targets of the method names that no caller's receiver defines.
	public void LoadTitle() { Application.LoadLevel("title"); }
	public void Quit() { Plugins.common.Quit(); }
	public void MoveToInventory() { Global.sceneMgr.SwitchScene(SCENE.Inventory); }

	void Open(string title, string msg, string okText, string cancelText, bool withCancel, NGUIText.Alignment alignment)
	{
		okDelegate = cancelDelegate = updateDelegate = null;
		SetReceiver(null, null, null);

		labelTitle.text = title ?? Localization.Get("LB_POPUP");
		labelMsg.text = msg;
		labelMsg.alignment = alignment;
		labelYes.text = okText ?? Localization.Get("BTN_OK");
		labelNo.text = cancelText ?? Localization.Get("BTN_CANCEL");
		btnNo.gameObject.SetActive(withCancel);

		Show();
	}

	void SetReceiver(GameObject target, string okMethodName, string cancelMethodName)
	{
		eventReceiver = target;
		okMethod = okMethodName;
		cancelMethod = cancelMethodName;
	}

	/// <summary>
	/// Hides first, so that a callback may open the popup again with a new message.
	/// </summary>
	void Choose(PopupDelegate callback, string method)
	{
		GameObject target = eventReceiver;
		Hide();
		okDelegate = cancelDelegate = updateDelegate = null;
		SetReceiver(null, null, null);

		if (callback != null)
			callback();
		Send(target, method);
	}

	void Send(GameObject target, string method)
	{
		if (string.IsNullOrEmpty(method))
			return;

		if (target == null || !HasMethod(target, method))
			target = gameObject;
		target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	static bool HasMethod(GameObject target, string method)
	{
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
		{
			if (mb.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null)
				return true;
		}
		return false;
	}

	void LateUpdate()
	{
		if (updateDelegate != null)
			updateDelegate();
	}
}
