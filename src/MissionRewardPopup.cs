/// <summary>
/// Shows what a mission (or a ranking) paid: one reward in the item reward popup, several in the
/// reward list popup.
/// </summary>
public static class MissionRewardPopup
{
	public static void Show(AchievementRewardResult result)
	{
		if (result == null || result.rewards == null || result.rewards.Count == 0)
			return;
		if (result.rewards.Count == 1)
			ItemRewardPopup.Show(Localization.Get("LB_POPUP"), result.rewards[0], string.Empty);
		else
			Global.popup.ShowRewardListOk(result.rewards, null, string.Empty);
	}

	/// <summary>
	/// The reward of a ranking row; titleKey is the text key of the title.
	/// </summary>
	public static void Show(string titleKey, ArenaRankRewardData reward, string desc)
	{
		ItemRewardPopup.Show(Localization.Get(titleKey), new RewardData(reward.type, reward.qty, reward.value), desc);
	}
}
