/*
 * Runs a three-second countdown popup and then starts the next step on its own: a stage, through a
 * start-stage packet, or a chaotic multi action, through SendMessage to a method the caller names.
 * SetCountDown only prepares stage mode and its labels. Show places the ticket and energy badges
 * for the mode and starts the matching routine. OnClickCancel stops the routine and clears the
 * auto-start state.
 */
using UnityEngine;
using System.Collections;

public class AutoStartStageCountDown : PopupBase
{
	public UILabel		lb_sec;
	public UILabel		lb_ticket;
	public UILabel		lb_energy;
	public Transform	ticket;
	public Transform	energy;
	public float		stageX = 180;
	GameObject			eventListener;
	string				methodName;
	long				takenFriendId;
	long				clearticketISN;
	Mode				mode;

	public enum Mode
	{
		Stage,
		ChaoticMulti,
	}

	/// <summary>
	/// Starting and stopping both use this name, so mode must not change while a countdown runs, or
	/// the cancel stops nothing.
	/// </summary>
	string RoutineName
	{
		get
		{
			return (mode == Mode.ChaoticMulti) ? "AutoStartChaoticMultiRoutine" : "AutoStartStageRoutine";
		}
	}

	public int MaxCountDown
	{
		get { return 3; }
	}

	public override void OnCreated()
	{
		if (CommonUtil.IsInLobby()) 
		{
			gameObject.transform.parent = Global.sceneMgr.GetCurrentScene().gameObject.transform;
		}
	}

	public override void Show()
	{
		base.Show();

		energy.gameObject.SetActive(true);
		if (mode == Mode.ChaoticMulti) {
			ticket.SetLocalPositionX(0);
			energy.gameObject.SetActive(false);
		}
		else {
			ticket.SetLocalPositionX(-stageX);
			energy.SetLocalPositionX(stageX);
		}

		StartCoroutine(RoutineName);
	}

	public bool SetCountDown(long _takenFriendId, GameObject _packetListener)
	{
		mode = Mode.Stage;

		lb_energy.text = Global.me.Energy.ToString();
		lb_sec.text = MaxCountDown.ToString();
		eventListener = _packetListener;
		takenFriendId = _takenFriendId;

		// 소탕권 셋팅
		MyItem item	= Global.me.inventory.GetItem(ITEM_TYPE.ConsumableClearTicket);
		if (item != null) 
		{
			lb_ticket.text = item.itemCount.ToString();
			clearticketISN = item.isn;
		} 
		else 
		{
			lb_ticket.text = "0";
			// With no clear ticket item, the packet is sent with ticket serial 0.
			clearticketISN = 0;
		}

		return true;
	}

	IEnumerator AutoStartStageRoutine()
	{
		int sec = MaxCountDown;
		// The label shows 3, 2, 1, one second each. It never shows 0, and the start fires after
		// the third second.
		while (sec > 0)
		{
			lb_sec.text = sec.ToString();
			--sec;
			yield return new WaitForSeconds(1f);
		}

		// 자동으로 시작
		++Global.me.autoStartStage.RunCount;
		Global.me.autoStartStage.On = true;
		// 비워주기
		if (LevelPlayData.summonFriend)
		{
			// A summoned friend's id is cleared before LevelPlayData.Reset and the packet send.
			LevelPlayData.TakenUserId = 0;
		}

		// 데이터 리셋
		LevelPlayData.Reset(false);
		Global.packetTransfer.StartStage(eventListener, takenFriendId, clearticketISN, true);

		Hide();
	}

	public void ShowFromChaoticMulti(GameObject eventListener, string methodName)
	{
		mode = Mode.ChaoticMulti;

		lb_sec.text			= MaxCountDown.ToString();
		this.eventListener	= eventListener;
		this.methodName		= methodName;

		lb_ticket.text		= Global.me.clearTicketCount.ToString();

		Show();
	}

	IEnumerator AutoStartChaoticMultiRoutine()
	{
		int sec = MaxCountDown;
		while (sec > 0)
		{
			lb_sec.text = sec.ToString();
			--sec;
			yield return new WaitForSeconds(1f);
		}

		eventListener.SendMessage(methodName);

		Hide();
	}

	/// <summary>
	/// OnClick Method
	/// 
	/// 설정에서의 OFF
	/// </summary>
	public override void OnClickCancel()
	{
		Global.me.autoStartStage.Reset();
		StopCoroutine(RoutineName);
		Hide();
	}
}
