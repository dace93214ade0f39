/*
 * Show passes the hero, and the given user or else Global.me, to Show_, which computes the hero's
 * final status through StatusData.GetHeroStatus and fills label rows in order with SetRow. Rows
 * left unfilled are then hidden; statLabels and valueLabels pair by index.
 */
using UnityEngine;

/// <summary>
/// All the battle stats of a hero, the player's own or (with user) another player's.
/// </summary>
public class MoreInfoPopup : AbstractPopupUI<MoreInfoPopup>
{
	public UILabel nameLabel;
	public UILabel[] statLabels = new UILabel[0];
	public UILabel[] valueLabels = new UILabel[0];

	public static void Show(MyHeroInfo heroInfo, UserInfoData user)
	{
		instance.Show_(heroInfo, user != null ? (IPlayer)user : Global.me);
	}

	void Show_(MyHeroInfo heroInfo, IPlayer player)
	{
		OnShow();
		nameLabel.text = heroInfo.Name;

		StatusData status = null;
		StatusData.GetHeroStatus(ref status, heroInfo, player, CHARACTER_TYPE.Player);
		// If no status comes back, no row is changed.
		if (status == null)
			return;
		int row = 0;
		SetRow(ref row, "STAT_HP", status.FinalHp.ToString());
		SetRow(ref row, "STAT_PHYSICAL_POWER", status.FinalAtkPhysic.ToString());
		SetRow(ref row, "STAT_ENERGY_POWER", status.FinalAtkEnergy.ToString());
		SetRow(ref row, "STAT_DEFENSE_POWER", status.FinalDefPhysic.ToString());
		SetRow(ref row, "STAT_ENERGY_DEF_POWER", status.FinalDefEnergy.ToString());
		// FinalCritical is a fraction: 0.25 shows as "25%".
		SetRow(ref row, "STAT_CRITICAL", string.Format("{0:0.#}%", status.FinalCritical * 100));
		// valueLabels must be at least as long as statLabels here.
		for (; row < statLabels.Length; row++)
		{
			statLabels[row].gameObject.SetActive(false);
			valueLabels[row].gameObject.SetActive(false);
		}
	}

	void SetRow(ref int row, string key, string value)
	{
		// Once either array runs out, row stops advancing.
		if (row >= statLabels.Length || row >= valueLabels.Length)
			return;
		statLabels[row].gameObject.SetActive(true);
		valueLabels[row].gameObject.SetActive(true);
		statLabels[row].text = Localization.Get(key);
		valueLabels[row].text = value;
		row++;
	}

	public void OnClickClose()
	{
		OnClose();
	}
}
