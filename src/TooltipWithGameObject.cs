/*
 * Shows the ui object while this component is pressed and hides it on release or disable, either
 * at once or after waitTime seconds through Unity's Invoke. An optional callback runs with its
 * stored object on each press. Awake adds a UIEventTrigger whose onRelease calls OnRelease.
 */
using UnityEngine;

public class TooltipWithGameObject : MonoBehaviour
{
	public GameObject ui;
	public float waitTime;

	private OnPressCallback onPressCallback;
	private object pressCallBackObj;

	public void SetPressCallBack(OnPressCallback _onPressCallback, object _pressCallBackObj)
	{
		onPressCallback = _onPressCallback;
		pressCallBackObj = _pressCallBackObj;
	}

	public void OnPress()
	{
		if(ui == null) return;
		if(onPressCallback != null) onPressCallback(pressCallBackObj);

		if(waitTime <= 0f)
		{
			ShowTooltip(true);
		}
		else
		{
			// With waitTime 0.5, a press released within 0.5 seconds never shows the tooltip,
			// because OnRelease cancels the pending call.
			Invoke("ShowTooltipOn", waitTime);
		}
	}

	private void OnDisable()
	{
		ShowTooltip(false);
	}

	public void OnRelease()
	{
		if(waitTime > 0f)
		{
			// CancelInvoke with no arguments cancels every pending Invoke on this component, not
			// only ShowTooltipOn.
			CancelInvoke();
		}

		ShowTooltip(false);
	}

	private void ShowTooltip(bool on)
	{
		if(ui != null) ui.SetActive(on);
	}

	private void ShowTooltipOn()
	{
		ShowTooltip(true);
	}

	public delegate void OnPressCallback(object obj);

	private void Awake()
	{
		EventDelegate ed = new EventDelegate(this, "OnRelease");
		UIEventTrigger trigger = gameObject.AddComponent<UIEventTrigger>();
		trigger.onRelease.Add(ed);
	}
}
