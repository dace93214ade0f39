/*
 * A button that toggles the player's auto-start-stage setting and shows imgOn while it is on. It
 * moves itself when control options change: under bottomAnchor for the virtual pad, or back to its
 * original parent and position otherwise. Start records the original parent and position before
 * the first OnControlsChanged call, so the restore branch has values to use.
 */
using UnityEngine;

public class AutoStartStageToggle : MonoBehaviour
{
	public GameObject imgOn;
	
	public Transform bottomAnchor;
	private Transform origParent;
	private Vector3 origPos = Vector3.zero;

	private float delay;
	
	void SetAutoState(bool on)
	{
		imgOn.SetActive(on);
	}
	
	void Start()
	{
		origPos = transform.localPosition;
		origParent = transform.parent;
		
		Global.Event.addEventListener(CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, gameObject, "OnControlsChanged");
		
		OnControlsChanged();

		SetAutoState(Global.me.autoStartStage.On);
	}
	
	public void OnControlsChanged()
	{
		if (ConfigUI.IsVPad)
		{
			transform.parent = bottomAnchor;
			transform.SetLocalPositionX(-162);
		}
		else
		{
			transform.parent = origParent;
			transform.localPosition = origPos;
		}
	}
	
	void Update()
	{
		// delay counts down each frame; OnClick ignores clicks until it reaches zero, which spaces
		// toggles at least 0.5 s apart.
		if (delay > 0)
		{
			delay -= Time.deltaTime;
		}
	}
	
	public void OnClick()
	{
		// Clicks are ignored while level controls are disabled (except in the tutorial) and while
		// time is paused.
		if (LevelManager.Instance != null && !LevelManager.Instance.isControlEnabled() && !LevelPlayData.IsTutorial())
		{
			return;
		}
		
		if (TimerManager.GetTimeScale() <= 0)
		{
			return;
		}

		if (delay <= 0)
		{
			delay = 0.5f;
			
			Global.me.autoStartStage.Toggle_OnOff();

			SetAutoState(Global.me.autoStartStage.On);
			
			// Turning the setting off shows an explanatory tooltip above the button; turning it on
			// hides any open tooltip.
			if (!Global.me.autoStartStage.On)
			{
				ShowTooltip(Localization.Get("MSG_RELAY_STAGE_4"));
			}
			else
			{
				Global.tooltip.Hide();
			}
		}
	}
	
	public void ShowTooltip(string msg)
	{
		Global.tooltip.Show(msg, string.Empty, transform.position.x, transform.position.y, 60, TextAnchor.UpperCenter, 5, 0, null, 22);
	}
}
