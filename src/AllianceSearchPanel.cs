/*
 * Alliance search and recommendation panel. allianceList caches the last recommended list or
 * search result, and each reply replaces it and rebuilds the scroll view. The first Show sets the
 * country filter to the current language and requests recommendations; later Shows only rebuild
 * from the cache. A country picked in the flag popup comes back through SetCountryCode.
 */
using UnityEngine;

public class AllianceSearchPanel : MonoBehaviour
{
	public UIInput searchName;
	public UIReuseScrollView scrollView;
	public UIButton refreshButton;
	public UIButton waitingAllianceButton;
	public AllianceNationalFlagPopup nationalFlagPopup;
	public GameObject searchCountryOption;
	public UISprite countryFlag;
	
	/////////////////////////
	// private variables
	/////////////////////////
	private System.Collections.Generic.List<AllianceInfo> allianceList = null;
	private string countryCode;
	
	public string CountryCode
	{
		get
		{
			return countryCode;
		}
		// Setting the code also updates the flag sprite.
		set
		{
			countryCode = value;
			countryFlag.spriteName = AllianceInfo.GetNationalFlagSprite(countryCode);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		
		scrollView.RemoveAll();
		searchCountryOption.SetActive(Global.service.IsMultiLanguageEnable());
		
		// A null list means no reply has arrived yet, which is the only case where Show makes a
		// request.
		if (allianceList == null)
		{
			CountryCode = LocalizationModule.GetLanguageCode();
			OnClickRefresh();
		}
		else
		{
			InitList();
		}
		EnableRefreshButton();
		UpdateUI();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClickSearch()
	{
		string name = searchName.value;
		// Null, empty or whitespace-only names send no request.
		if (string.IsNullOrEmpty(name))
		{
			return;	
		}
		
		name = name.Trim();
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		
		Global.packetTransfer.SearchAlliance(gameObject, name);
	}

	public void OnClickRefresh()
	{
		refreshButton.Disable();
		// The refresh button is disabled and re-enabled three seconds later through Invoke, which
		// limits how often recommendations can be requested.
		Invoke("EnableRefreshButton", 3f);

		searchName.value = null;
		Global.packetTransfer.GetRecommendAllianceList(gameObject, countryCode);
	}

	public void OnClickWaitingAlliance()
	{
		Global.packetTransfer.ShowAlliance(null, Global.me.myAlliance.allianceIdToJoin);
	}
	
	void ShowAllianceInfo(AllianceInfo alliance)
	{
		if (alliance == null)
		{
			Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_35"));
		}
		else
		{
			Global.sceneMgr.SendMessageToCurrentScene("ShowAllianceInfo", alliance);
		}
	}

	public void SearchAllianceOk(AllianceResult result)
	{
		if (result.alliance == null)
		{
			Global.popup.ShowOk(string.Format(Localization.Get("ALLIANCE_SYS_35"), searchName.value));
		}
		else
		{
			// A found alliance replaces the whole cached list with that single entry. The search
			// box is cleared whether or not anything was found.
			if (allianceList == null)
			{
				allianceList = new System.Collections.Generic.List<AllianceInfo>();
			}
			else
			{
				allianceList.Clear();
			}
			
			allianceList.Add(result.alliance);
			InitList();
		}
		
		searchName.value = string.Empty;
	}
	
	void GetRecommendAllianceListOk(RefreshAllianceListResult result)
	{
		// The reply list is taken as is; a null list leaves the scroll view empty.
		allianceList = result.list;
		InitList();
	}

	void EnableRefreshButton()
	{
		refreshButton.Enable();
	}
	
	void InitList()
	{
		scrollView.RemoveAll();
		
		if (allianceList == null)
			return;
		
		scrollView.Init(allianceList.Count, delegate(UIListItem item, int index) {
			if (allianceList.Valid(index))
			{
				AllianceListItem content = item.GetContent<AllianceListItem>();
				content.SetData(allianceList[index], this);
			}
		});
	}
    
    public void UpdateUI()
    {
		// Only rows that are currently built are updated. The waiting-alliance button is shown
		// only while a pending join id is set, that is, nonzero.
		for (int i = 0, max = scrollView.mList.Count; i < max; ++i)
        {
            UIListItem each = scrollView.mList[i];
            if (each == null)
                continue;
            
            AllianceListItem itemScript = each.GetContent<AllianceListItem>();
            itemScript.UpdateJoinButtonEnable();
        }
        
        waitingAllianceButton.gameObject.SetActive(Global.me.myAlliance.allianceIdToJoin != 0);
    }

	public void OnClickNationalFlag()
	{
		nationalFlagPopup.Show(LocalizationModule.GetLanguageCode(), gameObject, true);
	}
	
	/// <summary>
	/// Receives the flag popup's choice, which can be "all". It changes only the filter and flag;
	/// the list is not reloaded until the next refresh.
	/// </summary>
	void SetCountryCode(string countryCode)
	{
		CountryCode = countryCode;
	}
	
	/// <summary>
	/// Points the tutorial tooltip, arrow and cutout at the first row's join button, then disables
	/// the info buttons on all built rows. If the first row has no item or join button, the method
	/// returns early and the info buttons stay enabled.
	/// </summary>
	public void OnTutorialStep1Select(TutorialComponent evt)
	{
	    System.Collections.Generic.List<UIListItem> list = scrollView.mList;
        if (list.Count > 0)
        {
            AllianceListItem item = list[0].GetContent<AllianceListItem>();
            if (item == null)
            {
                return;
            }
            
            UIButton button = item.joinButton;
            if (button == null)
            {
                return;
            }
            
            evt.tooltipWidget = item.autoJoinLabel;
            evt.arrowTarget = button.transform;
            evt.cutoutTarget = button.gameObject;
        }
		
		for (int i = 0; i < list.Count; i++)
		{
			AllianceListItem item = list[i].GetContent<AllianceListItem>();
			item.infoButton.Disable();
		}
	}

	/// <summary>
	/// Re-enables the info buttons disabled in step 1 before moving the tutorial on.
	/// </summary>
	public void OnTutorialStep2End()
	{
		System.Collections.Generic.List<UIListItem> list = scrollView.mList;
		for (int i = 0; i < list.Count; i++)
		{
			AllianceListItem item = list[i].GetContent<AllianceListItem>();
			item.infoButton.Enable();
		}
		
		Global.Tutorial.UI.Next();
	}
}
