/// <summary>
/// Announces a newly gained raid term ability and clears the ability set's new flag on opening;
/// with no ability it closes at once.
/// </summary>
public class RaidRewardPopup : PopupBase
{
	public UILabel lbAbiityDesc;

	public void ShowPopup(TermAbilityByGroupId newAbil)
	{
		base.Show();

		Global.me.termAbilityRaid.SetOffNewFlag();

		if (newAbil != null)
		{
			lbAbiityDesc.text = newAbil.Desc;
		}
		else
		{
			Close();
		}
	}

	public void OnClickOk()
	{
		Close();
	}
}
