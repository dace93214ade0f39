/// <summary>
/// Scroll-list row showing one term ability's description and remaining-time text, as filled by
/// RaidRewardListPopup. The time text is written only when SetData is called.
/// </summary>
public class RaidRewardPopupListItem : cUIScrollListBase
{
	//---------------------------------------------
	public UILabel lbAbilityDesc;

	public UILabel lbRemainTime;

	//---------------------------------------------
	public void SetData(TermAbilityByGroupId data)
	{	
		lbAbilityDesc.text = data.Desc;

		lbRemainTime.text  = data.RemainTimeString;
	}
	//---------------------------------------------
}
