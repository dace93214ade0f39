/*
 * Fills one alliance war ranking row from an AllianceInfo and keeps the alliance, so a click can
 * request that alliance's details by its id.
 */
using UnityEngine;

public class AllianceWarRankSlot : cUIScrollListBase
{
	public UISprite national;
	public UILabel allianceName;
	public UILabel rank;
	public UILabel score;
	public GameObject my;
	public GameObject trophy;
	public UILabel trophyLabel;

	private AllianceInfo alliance;

	public void SetData(AllianceInfo alliance)
	{
		this.alliance = alliance;

		national.spriteName = alliance.NationalFlagSprite;
		allianceName.text = alliance.name;
		rank.text = string.Format(Localization.Get("ALLIANCEWAR_RANK"), alliance.warRank);
		score.text = string.Format(Localization.Get("ALLIANCEWAR_POINT"), CommonUtil.GetNumFromLanguage(alliance.warScore));
		// The marker is shown when this row is the player's own alliance.
		if (my)
			my.SetActive(Global.me.myAlliance.myAllianceId == alliance.id);

		if(trophy)
		{
			trophy.SetActive(alliance.warTropy > 0);

			// The count label is written only when the trophy is shown, that is, for a trophy
			// count above zero.
			if(trophy.activeSelf)
			{
				trophyLabel.text = alliance.warTropy.ToString();
			}
		}
	}

	public void OnClickShowAlliance()
	{
		Global.packetTransfer.ShowAlliance(null, alliance.id);
	}
}
