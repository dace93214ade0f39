/*
 * Searches the growing guide entries by name. The favorites panel shows at start. Search swaps it
 * for either the result list or the not-found panel. Clicking a result switches to the
 * GrowingGuide scene with that entry's id and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrowingGuideSearchPopup : AbstractPopupUI<GrowingGuideSearchPopup>
{
	public GameObject favorites;
	public GameObject searchNoFound;
	public UIReuseScrollView scrollview;
	public UIInput input;

    /// <summary>
    /// UI를 나타나게 한다.
    /// </summary>
	public static void Show()
	{
		instance.OnShow(null, string.Empty);
	}

	void Start()
	{
		favorites.SetActive(true);
		searchNoFound.SetActive(false);
		scrollview.gameObject.SetActive(false);
	}

	public void Search(string text)
	{
		// Empty input returns early and leaves whichever panel is currently shown.
		if ( string.IsNullOrEmpty(text))
			return;

		List<GrowingGuideData> results = new List<GrowingGuideData>();
		foreach( var _item in Global.db.growingGuideList)
		{
			// Matches case-insensitive substrings, so "sword" finds "Long Sword".
			if ( _item.Name.IndexOf(text, System.StringComparison.OrdinalIgnoreCase) >= 0)
				results.Add(_item);
		}

		favorites.SetActive(false);
		searchNoFound.SetActive(results.Count == 0);
		scrollview.gameObject.SetActive(results.Count != 0);
		// Init runs only when there are results, so the scroll view is never bound with zero items
		// here.
		if ( scrollview.gameObject.activeSelf)
		{
			scrollview.Init(results.Count, (UIListItem item, int index) => 
			                {
				GrowingGuideSearchListItem content = item.GetContent<GrowingGuideSearchListItem>();
				content.SetData(results[index], OnClickGuideItem);
			});
		}
	}

	void OnClickGuideItem(GrowingGuideData data)
	{
		Global.sceneMgr.SwitchSceneWithOption(SCENE.GrowingGuide, data.id);

		OnClose();
	}

	public void OnSumbit()
	{
		// StripSymbols removes NGUI markup symbols from the typed text before searching.
		string text = NGUIText.StripSymbols(input.value);
		Search(text);
	}

	public void OnClickFavorites(int favoriteNo)
	{
		// For example, favoriteNo 3 reads the key "GUIDE_RESEARCH_03", and the localized text
		// becomes the search term.
		string text = Localization.Get(string.Format("GUIDE_RESEARCH_{0:00}", favoriteNo));
		Search(text);
	}

	public void OnClickFavorites01()
	{
		OnClickFavorites(1);
	}

	public void OnClickFavorites02()
	{
		OnClickFavorites(2);
	}

	public void OnClickFavorites03()
	{
		OnClickFavorites(3);
	}

	public void OnClickFavorites04()
	{
		OnClickFavorites(4);
	}

	public void OnClickFavorites05()
	{
		OnClickFavorites(5);
	}
}
