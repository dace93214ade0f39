/*
 * Maps tutorial step numbers to the TutorialEvent that handles them. Events register for their
 * steps and are deactivated until their step starts. OnStepStart activates and starts the event
 * for a step, and OnStepEnd deactivates and ends it. For steps that carry a previous-scene number
 * or a popup code, it fills a generated helper event ("backEvent") on the fly, and removes and
 * clears it again when that step ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialEventManager : MonoBehaviour
{
    Dictionary<int, TutorialEvent> eventTable = new Dictionary<int, TutorialEvent>();
    TutorialEvent etcEvent = null;
    /// <summary>
    /// Created on first use as a child with an identity local transform.
    /// </summary>
    TutorialEvent EtcEvent
    {
        get
        {
            if (etcEvent == null)
            {
                GameObject obj = new GameObject("backEvent");
				obj.transform.parent = this.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;

                etcEvent = obj.AddComponent<TutorialEvent>();
            }
            return etcEvent;
        }
    }
    int currentStep = 0;
    int prescene = 0;

    public void Clear()
    {
        currentStep = 0;

		eventTable.Clear();
        if (etcEvent != null)
        {
            // Only the component is destroyed. The "backEvent" object stays, and the next access
            // creates a fresh object.
            Destroy(etcEvent);
            etcEvent = null;
        }
    }
    public void Add(TutorialEvent evt)
    {
        foreach(int step in evt.stepList)
        {
            Add(step, evt);
        }
    }

    public void Add(int step, TutorialEvent evt)
    {
        // The latest registration for a step replaces any earlier one.
        if (eventTable.ContainsKey(step))
        {
            eventTable.Remove(step);
        }
        eventTable.Add(step, evt);

        eventTable[step].gameObject.SetActive(false);

        // An event that registers for the step already in progress gets that step restarted after
        // 0.1 s.
        if (currentStep == step)
        {
            Invoke("StepStart", 0.1f);
        }
    }

    public void StepStart()
    {
        // Does nothing if the UI has no data for the current step.
        TutorialData data = Global.Tutorial.UI.GetData(currentStep);
        if (data != null) OnStepStart(data);
    }

    public void Remove(TutorialEvent evt)
    {
        foreach (int step in evt.stepList) Remove(step, evt);
    }

    public void Remove(int step, TutorialEvent evt)
    {
        // Removes whatever entry is stored for the step, whichever event it maps to.
        if (eventTable.ContainsKey(step)) eventTable.Remove(step);
    }
    

    void OnBackClick()
    {
        Global.sceneMgr.SwitchToPrevScene(prescene);
        Global.audioMgr.PlaySFX("ui_click");
    }

    void OnStepStart(TutorialData data)
    {
        // A previous-scene number takes priority over a popup code.
        if (data.prescene > 0)
        {
            prescene = data.prescene;

            GameObject backButton = Global.sceneMgr.GetBackButton();
            if (backButton != null)
            {
                // The back-button arrow and cutout are set only when a back button exists, but the
                // step is registered either way.
                EtcEvent.Clear();
                EtcEvent.onEnd.Add(new EventDelegate(this, "OnBackClick"));
                EtcEvent.arrowTarget = backButton.transform;
                EtcEvent.cutoutTarget = backButton.transform.parent.gameObject; 
            }

            EtcEvent.stepList.Add(data.step);
            Add(data.step, EtcEvent);
        }
        else if (data.popup != 0)
        {
            EtcEvent.Clear();
            switch (data.popup)
            {
                // Popup code 1 points the arrow at the popup's yes button and makes that button
                // receive the simulated click when the step ends.
                case 1:
                    EtcEvent.arrowTarget = Global.popup.btnYes.transform;
                    EtcEvent.onClickTarget = EtcEvent.arrowTarget.gameObject;
                    break;
            }
            EtcEvent.stepList.Add(data.step);
            Add(data.step, EtcEvent);
        }

        // currentStep is set after the helper is added, so Add schedules a restart only when this
        // same step was already current.
        currentStep = data.step;
        if (eventTable.ContainsKey(data.step))
        {
            eventTable[data.step].gameObject.SetActive(true);
            eventTable[data.step].OnStepStart(data);
        }
    }

    void OnStepEnd(TutorialData data)
    {
        currentStep = 0;
        // The event object is checked before it is deactivated and ended.
        if (eventTable.ContainsKey(data.step) && eventTable[data.step].gameObject != null)
        {
            eventTable[data.step].gameObject.SetActive(false);
            eventTable[data.step].OnStepEnd(data);
        }

        // The helper is removed from every step it registered for and cleared, ready for the next
        // such step.
        if (data.prescene > 0 || data.popup != 0)
        {
            Remove(EtcEvent);
            EtcEvent.Clear();
        }
    }
}
