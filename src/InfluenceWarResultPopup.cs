/*
 * Singleton popup that reports a finished influence war: a localized title chosen by the result,
 * the camp preview bound to the war's final info, and the player's final rank and score. Show
 * fills the popup first and then stores the close callback.
 */
using UnityEngine;

public class InfluenceWarResultPopup : AbstractPopupUI<InfluenceWarResultPopup>
{
	public UILabel				title;
	public InfluenceWarPreview	preview;
	public UILabel				rank;
	public UILabel				score;

	public static void Show(InfluenceWarResult influenceWarResult, OnCloseDelegate d)
	{
		instance.Show_(influenceWarResult);
		instance.SetOnCloseDelegate(d);
	}

    private void Show_(InfluenceWarResult influenceWarResult)
	{
		OnShow();
		// The localization key is built by appending the result value to a fixed prefix, so every
		// result value needs a matching key.
		title.text = Localization.Get("FACTION_EVENT_RESULT_" + influenceWarResult.result);
		// Binds the embedded preview to this result's war data instead of the player's current
		// war.
		preview.influenceWar = influenceWarResult.info;
		rank.text = string.Format(Localization.Get("FACTION_EVENT_LAST_RANK"), influenceWarResult.info.rank);
        score.text = string.Format(Localization.Get("FACTION_EVENT_LAST_SCORE"), CommonUtil.GetNumFromLanguage(influenceWarResult.info.score));
	}
}
