/*
 * Keeps a table from tutorial step number to the TutorialComponent that presents that step.
 * Components register their steps through Add, which hides them and, if the step is already
 * current, schedules StepStart 0.1 seconds later. OnStepStart can first set up a lazily created
 * child component for back-button or popup steps, then records the step and activates and starts
 * its component. OnStepEnd clears the current step, hides and ends the component, and unregisters
 * and clears that child component again.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialComponentManager : MonoBehaviour {
	private Dictionary<int, TutorialComponent> eventTable = new Dictionary<int, TutorialComponent>();
	private TutorialComponent etcEvent;
	private int currentStep;

	private int prescene;
	/// <summary>
	/// Builds a child "backEvent" object on first access; its new component starts with an empty
	/// stepList, so no step is registered for it until OnStepStart adds one.
	/// </summary>
	private TutorialComponent EtcEvent {
		get {
			if(etcEvent == null) {
				GameObject go = new GameObject("backEvent");
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
				etcEvent = go.AddComponent<TutorialComponent>();				
			}
			return etcEvent;
		}
	}

	public void Clear() {
		currentStep = 0;
		eventTable.Clear();

		// Dropping the reference makes the next EtcEvent access build a new component.
		if(etcEvent != null) {
			Destroy(etcEvent);
			etcEvent = null;
		}
	}

	public void Add(TutorialComponent evt) {
		foreach(int step in evt.stepList) {
			Add(step, evt);
		}
	}

	public void Add(int step, TutorialComponent evt) {
		// Only the last component registered for a step is kept.
		if(eventTable.ContainsKey(step)) {
			eventTable.Remove(step);
		}

		eventTable.Add(step, evt);
		eventTable[step].gameObject.SetActive(false);

		// 현재 스텝이 튜토리얼 스텝이었으면 즉시 실행한다.
		if(currentStep == step && evt != etcEvent) {
			Invoke("StepStart", 0.1f);
		}
	}

	public void StepStart() {
		// Looks up the step recorded in currentStep when the Invoke fires; a null result starts
		// nothing.
		TutorialData data = Global.db.GetTutorialData(currentStep);
		if(data != null) {
			OnStepStart(data);
		}
	}
	
	public void Remove(TutorialComponent evt) {
		foreach(int step in evt.stepList) {
			Remove(step, evt);
		}
	}
	
	/// <summary>
	/// Removes whatever is registered for the step, whichever component evt is.
	/// </summary>
	public void Remove(int step, TutorialComponent evt) {
		if(eventTable.ContainsKey(step)) {
			eventTable.Remove(step);
		}
	}

	void OnBackClick() {
		Global.sceneMgr.SwitchToPrevScene(prescene, true);
		Global.audioMgr.PlaySFX("ui_click", 0f, false);
	}

	void OnStepStart(TutorialData data) {

		// A prescene step guides the back button: the arrow points at it, its parent is cut out,
		// and ending the step calls OnBackClick to return to that scene.
		if (data.prescene > 0) {

			 prescene = data.prescene;

			GameObject go = Global.sceneMgr.GetBackButton();
			if(go != null) {
				EtcEvent.Clear();
				EtcEvent.onEnd.Add(new EventDelegate(this, "OnBackClick"));
				EtcEvent.arrowTarget = go.transform;
				if(go.transform.parent != null) {
					EtcEvent.cutoutTarget = go.transform.parent.gameObject;
				}
			}

			// The step is registered even when no back button is found.
			EtcEvent.stepList.Add(data.step);

			Add(data.step, EtcEvent);

		}else if(data.popup != 0) {	// 팝업예외처리 추가(튜토리얼 진행 중 팝업창이 뜰 경우 Invoke가 계속 증가하면서 튜토리얼 진행이 안되는 버그가 발생하여 예외처리 추가하였습니다.)

			EtcEvent.Clear();

			// Only popup value 1 points at the popup's Yes button and clicks it when the step
			// ends; other nonzero values register a cleared component.
			if(data.popup == 1) {
				EtcEvent.arrowTarget = Global.popup.btnYes.transform;						
				EtcEvent.onClickTarget = EtcEvent.arrowTarget.gameObject;
			}
			
			EtcEvent.stepList.Add(data.step);						
			
			Add(data.step, EtcEvent);
		}

		currentStep = data.step;

		if(eventTable.ContainsKey(data.step)) {	
			eventTable[data.step].gameObject.SetActive(true);
			eventTable[data.step].OnStepStart(data);			
		}
	}
	
	void OnStepEnd(TutorialData data) {
		// Reset before the component's OnStepEnd, which may switch scenes.
		currentStep = 0;
		if(eventTable.ContainsKey(data.step)) {	
			if(eventTable[data.step].gameObject != null) {
				eventTable[data.step].gameObject.SetActive(false);
				eventTable[data.step].OnStepEnd(data);
			}
		}

		// 씬변경 후 클리어 시켜야함
		if(data.prescene > 0 || data.popup != 0) {			
			Remove(EtcEvent);
			EtcEvent.Clear();
		}

	}
}
