/*
 * Popup that lets the user pick a country code from a scroll list of flags. The list is "NO"
 * followed by every language code the localization module returns. A flag click calls
 * SelectCountryCode through SendMessage, and OK or Select All sends SetCountryCode to the event
 * target before hiding.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceNationalFlagPopup : PopupBase
{
	public UIReuseScrollView scrollView;
	public GameObject selectAllButton;

	GameObject eventTarget;
	string selectedCountryCode;

	public void Show(string countryCode, GameObject eventTarget, bool showSelectAllButton = false)
	{
		this.eventTarget = eventTarget;
		// With no code, the popup falls back to "NO", which is also the first entry in the list.
		if (string.IsNullOrEmpty(countryCode))
		{
			countryCode = "NO";
		}

		selectAllButton.SetActive (showSelectAllButton);
		InitList(countryCode);
		Show();
	}
	
	public void OnClickOK()
	{
		if (eventTarget != null)
		{
			eventTarget.SendMessage("SetCountryCode", GetCountryCode(), SendMessageOptions.DontRequireReceiver);
		}
		
		Hide ();		
	}
	
	public override void OnClickCancel()
	{
		Hide();
	}

	public void OnClickSelectAll()
	{
		if (eventTarget != null)
		{
			eventTarget.SendMessage("SetCountryCode", "all", SendMessageOptions.DontRequireReceiver);
		}
		Hide ();
	}

	void InitList(string countryCode)
	{
		selectedCountryCode = countryCode;
		// The list is built only once; a later Show only changes which flag is preselected.
		if (scrollView.init)
		{
			SelectCountryCode(countryCode);
			return;
		}
		
		List<string> languageCodeList = new List<string>();
		languageCodeList.Add("NO");
		// The loop asks for codes by index until an empty one comes back, so the number of
		// languages is not fixed here.
		for (int i = 0;; ++i)
		{
			string languageCode = LocalizationModule.GetLanguageCode(i);
			if (string.IsNullOrEmpty(languageCode))
			{
				break;
			}
			languageCodeList.Add(languageCode);
		}
		
		scrollView.Init(languageCodeList.Count, delegate(UIListItem item, int index) {
			if (languageCodeList.Valid(index))
			{
				AllianceNationalFlag content = item.GetContent<AllianceNationalFlag>();
				content.SetData(languageCodeList[index], gameObject);
				// Rows are recycled, so each rebuilt row sets its marker from selectedCountryCode
				// rather than keeping an old state.
				if (selectedCountryCode.Equals(content.countryCode))
				{
					content.SetSelected(true);
				}
				else
				{
					content.SetSelected(false);
				}
			}
		});
	}
	
	/// <summary>
	/// Receives flag clicks and marks only the matching built row. It also updates
	/// selectedCountryCode so that rows built later agree.
	/// </summary>
	void SelectCountryCode(string countryCode)
	{
		selectedCountryCode = countryCode;
		List<UIListItem> items = scrollView.mList;
		for (int i = 0, max = items.Count; i < max; ++i)
		{
			AllianceNationalFlag content = items[i].GetContent<AllianceNationalFlag>();
			if (countryCode.Equals(content.countryCode))
			{
				content.SetSelected(true);
			}
			else
			{
				content.SetSelected(false);
			}
		}
	}
	
	string GetCountryCode()
	{
		List<UIListItem> items = scrollView.mList;
		for (int i = 0, max = items.Count; i < max; ++i)
		{
			AllianceNationalFlag content = items[i].GetContent<AllianceNationalFlag>();
			if (content.IsSelected())
			{
				return content.countryCode;
			}
		}
		// Falls back to the last chosen code when the selected row is not currently built.
		return selectedCountryCode;
	}
}
