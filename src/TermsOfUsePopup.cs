/*
 * Shows a terms popup whose two texts are fetched from the patch server, with bundled text
 * resources as the fallback when a request fails. The OK button is shown only while both toggles
 * are on, and changing the second toggle shows a tooltip with the game title and current date.
 * Closing with both toggles on, on a device registered for remote notifications, waits for a push
 * registration id and posts the push settings. The popup then closes whether that succeeds, fails
 * or times out; otherwise it closes at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TermsOfUsePopup : AbstractPopupUI<TermsOfUsePopup>
{
	public UILabel policy1Label;
	public UILabel policy2Label;
	public UIToggle toggle1;
	public UIToggle toggle2;
	public GameObject tooltip;
	public GameObject btnOk;

	/// <summary>
	/// Last seen value of toggle2, so the tooltip appears only when that toggle actually changes.
	/// </summary>
	bool preToggle2;

	/// <summary>
	/// Cleared while the push check is pending, so repeated close clicks cannot start it again.
	/// </summary>
	bool closeEnable = true;

	void Start ()
	{
		Global.www.Get (PatchSystem.base_url + "text/policy1_v3.txt", gameObject, "OnGetPolicy1", "OnFailPolicy1");
		Global.www.Get (PatchSystem.base_url + "text/policy2_v3.txt", gameObject, "OnGetPolicy2", "OnFailPolicy2");
	
		if (toggle2 != null)
			preToggle2 = toggle2.value;

		btnOk.SetActive (false);
	}

	void OnGetPolicy1 (WWWResult result)
	{
		policy1Label.text = result.text;
	}

	void OnGetPolicy2 (WWWResult result)
	{
		policy2Label.text = result.text;
	}

	void OnFailPolicy1 (WWWResult result)
	{
		var textAsset = Resources.Load ("text/policy1") as TextAsset;
		policy1Label.text = textAsset.text;
	}

	void OnFailPolicy2 (WWWResult result)
	{
		var textAsset = Resources.Load ("text/policy2") as TextAsset;
		policy2Label.text = textAsset.text;
	}

	public void OnToggle ()
	{
		if (preToggle2 != toggle2.value) {
			// The chosen localized string is used as a format template, filled with the game title
			// and today's date.
			string msg = string.Format (Localization.Get (toggle2.value ? "PUSH_TOOLTIP_1" : "PUSH_TOOLTIP_2"), Localization.Get ("GAME_TITLE"), TimeUtil.CurrentTimeYearMonthDay);
			ShowTooltip (msg, 3f);

			preToggle2 = toggle2.value;
		}
		btnOk.SetActive (toggle1.value && toggle2.value);
	}

	public override void OnCancel () {}
	public void Show (OnCloseDelegate d)
	{
		SetOnCloseDelegate(d);
		OnShow(null, string.Empty);
	}

	void ShowTooltip (string text, float duration)
	{
		if (tooltip != null)
			Global.tooltip.Show (text, "", tooltip.transform.position.x, tooltip.transform.position.y, 0f, TextAnchor.MiddleCenter, duration);
	}

	public void OnClickClose ()
	{
		if (!closeEnable)	return;

		// With either toggle off, the click does nothing.
		if (toggle1.value && toggle2.value) {
			if (Plugins.common.IsRegisteredForRemoteNotification ()) {
				closeEnable = false;
				Global.progress.Show ();
				// Stopping first ensures only one polling routine runs.
				StopCoroutine ("CheckPushRid_Routine");
				StartCoroutine ("CheckPushRid_Routine");
			}
			else {
				OnClose();
			}
		}
	}

	IEnumerator CheckPushRid_Routine ()
	{
		// Polls every 0.1 seconds until an id appears or about ten seconds pass, roughly a hundred
		// tries.
		float timeOut = 0;
		while (true) {
			string rid = Plugins.FenretoS.GetPushRegistrationId ();
			if (!string.IsNullOrEmpty (rid)) {
				SetPushAllowState ();
				break;
			}
			else {
				if (timeOut >= 10) {
					SkipPushSetting ();
					break;
				}
				else {
					yield return new WaitForSeconds (0.1f);
					timeOut += 0.1f;
				}
			}
		}
	}

	void SetPushAllowState ()
	{
		string url = string.Empty;
		string json = string.Empty;
		Plugins.FenretoS.allowGamePush = true; //게임 내 알림
		Plugins.FenretoS.allowNoticePush = true; //공지사항
		Plugins.FenretoS.allowNightNoticePush = false; //야간알림
		// A false return means no request was built, so the failure path runs and the popup
		// closes.
		if (Plugins.FenretoS.GetPushSettingUrlForSet (ref url, ref json, true, true, false)) { //마케팅 혜택 수신동의(check api 필수 보내줘야함), 게임 내 알림, 공지사항
			Global.www.PostWithJson (url, json, gameObject, "OnSetPushAllowStateOk", "OnSetPushAllowStateFail", true);
		}
		else {
			OnSetPushAllowStateFail(null);
		}
	}

	public void OnSetPushAllowStateOk(WWWResult result){
		closeEnable = true;
		// A null result, or a response the parser rejects, is handled as a failure.
		if (result != null && Plugins.FenretoS.ParseResultPushAllowState (result.text)) {
			// Marks push settings as initialised; the failure paths leave this preference unset.
			PlayerPrefs.SetInt ("PUSH_INIT", 1); //초기화 플래그
			Global.progress.Hide ();
			OnClose();
		}
		else {
			OnSetPushAllowStateFail(null);
		}
	}

	public void OnSetPushAllowStateFail(WWWResult result){
		SkipPushSetting ();
	}

	/// <summary>
	/// Reached on timeout and on every failure path, so the popup closes even when the push
	/// settings were not saved.
	/// </summary>
	public void SkipPushSetting()
	{
		Global.progress.Hide ();
		OnClose ();
	}
}
