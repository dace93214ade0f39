/*
 * Fills one arena reward row: the reward icon, a rank caption whose colors and text depend on the
 * reward's rank type, a selection marker and an optional play-count progress bar.
 */
using UnityEngine;

public class ArenaRewardListItem : cUIScrollListBase
{
	public UILabel rankLabel = null;
	public ItemIcon itemIcon = null;
	public GameObject selected = null;
	public UIProgressBar progressBar = null;
	public UILabel progressLabel = null;

	public void SetData(ArenaRankRewardData data, bool isSelected = false, int playCount = 0)
	{
		if (itemIcon != null) {
			itemIcon.Init(data);
		}

		switch (data.rank_type)
		{
		case (int)PVP.Reward.Rank:
			rankLabel.gradientTop		= new Color(0.90f, 0.90f, 0.62f);
			rankLabel.gradientBottom	= new Color(0.84f, 0.65f, 0.19f);
			// A band covering a single rank shows one rank. Otherwise both ends are formatted: min
			// 4 and max 10 give the rank text for 4, a tilde, then the rank text for 10.
			if (data.min == data.max) {
				rankLabel.text = string.Format(Localization.Get("LB_PVP_REWARD_RANK"), data.min);
			} else {
				rankLabel.text = string.Format("{0}~{1}", string.Format(Localization.Get("LB_PVP_REWARD_RANK"), data.min), string.Format(Localization.Get("LB_PVP_REWARD_RANK"), data.max));
			}
			break;
		case (int)PVP.Reward.Ratio:
			rankLabel.gradientTop		= new Color(0.97f, 0.55f, 0.96f);
			rankLabel.gradientBottom	= new Color(0.52f, 0.16f, 0.66f);
			rankLabel.text = string.Format("{0}%~{1}%", Mathf.FloorToInt(CommonUtil.GetPermillage(data.min)), Mathf.FloorToInt(CommonUtil.GetPermillage(data.max)));
			break;
		case (int)PVP.Reward.Join:
			rankLabel.gradientTop		= new Color(0.27f, 0.25f, 0.96f);
			rankLabel.gradientBottom	= new Color(0.42f, 0.36f, 0.66f);
			// Participation rows show only max, which the progress bar below also uses as its full
			// value.
			rankLabel.text = string.Format(Localization.Get("PVP_REWARD_1"), data.max);
			break;
		}

		if (selected != null) {
			selected.SetActive(isSelected);
		}

		if (progressBar != null) {
			progressBar.gameObject.SetActive(true);
			// playCount is capped at max. So 7 plays against a max of 5 fill the bar to 1 and read
			// 5 / 5, while 2 plays read 2 / 5 at 0.4.
			playCount = Mathf.Min(playCount, data.max);
			progressBar.value = (float)playCount / (float)data.max;
			if (progressLabel != null) {
				progressLabel.text = string.Format("{0} / {1}", Mathf.Min(playCount, data.max), data.max);
			}
		}
	}
}
