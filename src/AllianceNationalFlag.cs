/*
 * A country-flag row in the flag picker. It shows the sprite for its code, reports clicks to its
 * event target and toggles a selection marker.
 */
using UnityEngine;

public class AllianceNationalFlag : cUIScrollListBase
{
	public UISprite flag;
	public GameObject selected;
	
	GameObject eventTarget;
	[HideInInspector] public string countryCode;
	
	public void SetData(string countryCode, GameObject eventTarget)
	{
		this.countryCode = countryCode;
		this.eventTarget = eventTarget;
		// Sprite names are the code in upper case after a prefix, so "no" becomes "Lang_NO".
		flag.spriteName = "Lang_" + countryCode.ToUpper();
	}

	public void OnClick()
	{
		if (eventTarget != null)
		{
			eventTarget.SendMessage("SelectCountryCode", countryCode);
		}
	}

	public void SetSelected(bool on)
	{
		selected.SetActive(on);
	}
	
	/// <summary>
	/// Selection state lives only in the marker's active flag.
	/// </summary>
	public bool IsSelected()
	{
		return selected.activeSelf;
	}
}
