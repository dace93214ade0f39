/*
 * One row of the alliance search list: SetData fills flag, name, level, master, member count and
 * the auto-join marker, then sets the join button's state. The join button is disabled when no
 * alliance is set or when the row's alliance is the player's pending join target. Joining passes
 * the row's GameObject, and JoinAllianceOk then disables the button.
 */
using UnityEngine;

public class AllianceListItem : cUIScrollListBase
{
	public UISprite nationalFlag;

	public UILabel allianceName;

	public UILabel allianceLevel;

	public UILabel masterName;

	public UILabel autoJoinLabel;

	public UILabel memberNum;

	public UIButton joinButton;

	public UIButton infoButton;

	private AllianceInfo alliance;

	private AllianceSearchPanel allianceSearchPanel;

	public void SetData(AllianceInfo alliance, AllianceSearchPanel allianceSearchPanel)
	{
		this.alliance = alliance;
		this.allianceSearchPanel = allianceSearchPanel;
		this.nationalFlag.spriteName = alliance.NationalFlagSprite;
		this.allianceName.text = alliance.name;
		this.allianceLevel.text = string.Format(Localization.Get("COMMON_LV"), alliance.level);
		this.masterName.text = alliance.masterName;
		// Shows current over max members, for example 12 and 30 give "12 / 30".
		this.memberNum.text = string.Format("{0} / {1}", alliance.currentNum, alliance.maxNum);
		this.autoJoinLabel.gameObject.SetActive(alliance.autoJoin);
		this.UpdateJoinButtonEnable();
	}

	public void UpdateJoinButtonEnable()
	{
		// Disables the button for a row whose id equals allianceIdToJoin, preventing a second
		// request to the same alliance.
		if (this.alliance != null && this.alliance.id != Global.me.myAlliance.allianceIdToJoin)
		{
			this.joinButton.Enable();
		}
		else
		{
			this.joinButton.Disable();
		}
	}

	public void OnClickShowAlliance()
	{
		Global.packetTransfer.ShowAlliance(null, this.alliance.id);
	}

	public void OnClickJoin()
	{
		Global.me.myAlliance.Join(this.alliance, base.gameObject);
		// During the tutorial the owning panel is told the join step has ended, provided a panel
		// was passed to SetData.
		if (Global.Tutorial.IsPlaying() && this.allianceSearchPanel != null)
		{
			this.allianceSearchPanel.SendMessage("OnTutorialStep2End");
		}
	}

	private void JoinAllianceOk(AllianceInfo alliance)
	{
		this.joinButton.Disable();
	}
}
