/*
 * Drives a pair of on/off toggles and a 0–1 slider as one control, and can grey out and disable
 * every child button together. While disabled, pressing the control shows a localized tooltip, and
 * Update keeps that tooltip following the control's position until release. Enable and OnPress
 * share the disableTooltipShown flag that Update reads.
 */
using UnityEngine;

public class CheckButtonGroup : MonoBehaviour {
	
	public UIToggle on;
	public UIToggle off;
	public UISlider slider;
	
	public string disableTooltipKey;
	
	public Color enableColor = Color.white;
	
	private bool isEnabled_ = true;
	
	private bool disableTooltipShown = false;
	
	/// <summary>
	/// Assigns value on the chosen toggle but calls SetState on the other. SetOn_NoChangeNotify
	/// calls SetState on both toggles instead.
	/// </summary>
	public void On()
	{
		on.value = true;
		off.SetState( false );
	}
	
	public void Off()
	{
		off.value = true;
		on.SetState( false );
	}
	
	public void SetOn(bool on)
	{
		if( on )
			On();
		else
			Off();
	}
	
	public void SetOn_NoChangeNotify(bool on)
	{
		this.on.SetState( on );
		off.SetState( !on );
	}
	
	public bool IsOn()
	{
		return on.value;
	}
	
	public void SetValue( float value )
	{
		slider.value = Mathf.Clamp( value, 0f, 1f );
	}
	
	public float GetValue()
	{
		return slider.value;
	}
	
	/// <summary>
	/// Steps by 0.1 and clamps, so 0.95 becomes 1 and 0.05 minus a step becomes 0.
	/// </summary>
	public void OnPressPlus()
	{
		slider.value = Mathf.Clamp( slider.value + 0.1f, 0f, 1f );
	}
	
	public void OnPressMinus()
	{
		slider.value = Mathf.Clamp( slider.value - 0.1f, 0f, 1f );
	}
	
	/// <summary>
	/// Also clears disableTooltipShown, so Update stops moving a tooltip that was open.
	/// GetComponentsInChildren(true) includes inactive children, so hidden parts also get the new
	/// state and colour.
	/// </summary>
	public void Enable( bool enable )
	{
		isEnabled_ = enable;
		disableTooltipShown = false;
		
		UIButton[] uiButtons = gameObject.GetComponentsInChildren<UIButton>(true);
		for( int i=0; i<uiButtons.Length; ++i )
			uiButtons[i].isEnabled = enable;
		
		UIWidget[] uiWidgets = gameObject.GetComponentsInChildren<UIWidget>(true);
		for( int i=0; i<uiWidgets.Length; ++i )
		{
			// Widgets directly under either toggle always use white when enabled. Other labels use
			// enableColor, and everything else uses white. All of them turn gray when disabled.
			if( uiWidgets[i].gameObject.transform.parent == on.gameObject.transform || uiWidgets[i].gameObject.transform.parent == off.gameObject.transform )
				uiWidgets[i].color = enable ? Color.white : Color.gray;
			else if( uiWidgets[i].GetComponent<UILabel>() != null )
				uiWidgets[i].color = enable ? enableColor : Color.gray;
			else
				uiWidgets[i].color = enable ? Color.white : Color.gray;
		}
	}
	
	public bool IsEnabled()
	{
		return isEnabled_;
	}
	
	void OnPress(bool isPressed)
	{
		// The tooltip is only for the disabled state, and only when a localization key is set.
		if( isEnabled_ )
			return;
		
		if( string.IsNullOrEmpty( disableTooltipKey ) )
			return;
		
		if( isPressed )
		{
			Global.tooltip.Show( Localization.Get( disableTooltipKey ), string.Empty, transform.position.x, transform.position.y, 20, TextAnchor.UpperCenter, 0f, 0, null, 22 );
			disableTooltipShown = true;
		}
		else
		{
			Global.tooltip.Hide();
			disableTooltipShown = false;
		}
	}
	
	void Update()
	{
		if (disableTooltipShown)
			Global.tooltip.SetPosition(transform.position.x, transform.position.y, 20, TextAnchor.UpperCenter);
	}
}
