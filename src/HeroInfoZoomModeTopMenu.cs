/*
 * Static helpers find the first top-menu component under a given object, inactive ones included,
 * and show, hide or retitle it; they do nothing when none is found. The back button leaves zoom
 * mode through the scene manager and then hides the menu. Each time the menu is enabled, its
 * tooltip appears only if a PlayerPrefs flag has not yet been set.
 */
using UnityEngine;

public class HeroInfoZoomModeTopMenu : MonoBehaviour
{
	public UILabel labelTitle;
	public GameObject tooltipRoot;

	public static HeroInfoZoomModeTopMenu FindTopMenu(GameObject go)
	{
		HeroInfoZoomModeTopMenu[] components = go.GetComponentsInChildren<HeroInfoZoomModeTopMenu>(true);
		if (components.Length > 0)
			return components[0];

		return null;
	}

	public static void SetActive(GameObject go, bool active)
	{
		HeroInfoZoomModeTopMenu topMenu = FindTopMenu(go);
		if (topMenu != null)
			topMenu.gameObject.SetActive(active);
	}

	public static void SetTitle(GameObject go, string title)
	{
		HeroInfoZoomModeTopMenu topMenu = FindTopMenu(go);
		if (topMenu != null)
			topMenu.SetTitle(title);
	}

	public void SetTitle(string title)
	{
		this.labelTitle.text = title;
	}

	public void OnBackButtonClicked()
	{
		Global.sceneMgr.DispatchEvent_LeaveZoomMode();
		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		if (tooltipRoot != null)
		{
			int firstOpen = PlayerPrefs.GetInt("HERO_ZOOM_TOOLTIP_SHOWN", 0);
			if (firstOpen == 0)
			{
				PlayerPrefs.SetInt("HERO_ZOOM_TOOLTIP_SHOWN", 1);
				tooltipRoot.SetActive(true);
			}
			else
				tooltipRoot.SetActive(false);
		}
	}
}
