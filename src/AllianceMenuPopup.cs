/*
 * Context menu for one alliance member, placed next to the tapped row. It offers handing over
 * leadership, moving the member between FirstGrade and Member, and removal. Each action asks for
 * confirmation first: OK sends a grade-change request, and cancelling closes the menu. A
 * successful reply closes the menu through ChangeAllianceMemberGradeOk. Update closes it on the
 * back key or on a click that does not land on a button.
 */
using UnityEngine;

public class AllianceMenuPopup : PopupBase
{
	public UILabel name;
	public UILabel changeMemberGradeStatic;
	
	/// <summary>
	/// Set by Show; every action handler reads it, so Show must run before any button is used.
	/// </summary>
	private UserData member;
	
	public void Show(UserData member, Vector3 worldPos)
	{
		Show();
		
		this.member = member;
		name.text = string.Format("{0} {1}", string.Format(Localization.Get("COMMON_LV"), member.ShieldLevel), member.nick);
		gameObject.transform.position = worldPos;
		// The menu first snaps to the row's world position, then moves 100 local units to the
		// right.
		gameObject.transform.SetLocalPositionX(gameObject.transform.localPosition.x + (100f));

		// The label names the grade the member would move to: the ALLIANCE_16 text for a
		// FirstGrade member and ALLIANCE_15 otherwise. This matches the two branches of
		// OnClickChangeGrade.
		if (member.allianceGrade == ALLIANCE_GRADE.FirstGrade)
		{
			changeMemberGradeStatic.text = string.Format(Localization.Get("ALLIANCE_26"), Localization.Get("ALLIANCE_16"));
		}
		else
		{
			changeMemberGradeStatic.text = string.Format(Localization.Get("ALLIANCE_26"), Localization.Get("ALLIANCE_15"));	
		}
	}
	
	public void OnClickDelegateMaster()
	{
		Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_14"), member.nick, Localization.Get("ALLIANCE_14")), 
			() => {
				Global.packetTransfer.ChangeAllianceMemberGrade(gameObject, Global.me.myAlliance.myInfo.id, member.userId, AllianceInfo.ToServerAllianceGrade(ALLIANCE_GRADE.Master));
			},
			() => {
				Hide();
			});
	}
	
	public void OnClickChangeGrade()
	{
		if (member.allianceGrade == ALLIANCE_GRADE.FirstGrade)
		{
			Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_15"), member.nick, Localization.Get("ALLIANCE_16")), 
				() => {
					Global.packetTransfer.ChangeAllianceMemberGrade(gameObject, Global.me.myAlliance.myInfo.id, member.userId, AllianceInfo.ToServerAllianceGrade(ALLIANCE_GRADE.Member));
				},
				() => {
					Hide();
				});
		}
		else
		{
			// Promotion is refused, with only an info popup and no request, once the FirstGrade
			// count has reached ALLIANCE_SENIOR_MAX.
			int count = Global.me.myAlliance.CountGradeMemeber (ALLIANCE_GRADE.FirstGrade);
			if (count >= Global.constant.ALLIANCE_SENIOR_MAX) {
				Global.popup.ShowOk(string.Format (Localization.Get ("ALLIANCE_SYS_17"), Localization.Get("ALLIANCE_15"), Global.constant.ALLIANCE_SENIOR_MAX));
			} else {
				Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_15"), member.nick, Localization.Get("ALLIANCE_15")), 
					() => {
						Global.packetTransfer.ChangeAllianceMemberGrade(gameObject, Global.me.myAlliance.myInfo.id, member.userId, AllianceInfo.ToServerAllianceGrade(ALLIANCE_GRADE.FirstGrade));
					},
					() => {
						Hide();
					});
			}
		}
	}
	
    public void OnClickBanish()
    {
        Global.popup.ShowOkCancel( string.Format(Localization.Get("ALLIANCE_SYS_18"), member.nick  ),
            () => {
					Global.packetTransfer.ChangeAllianceMemberGrade(gameObject, Global.me.myAlliance.myInfo.id, member.userId, -10);
	        },
            () => {
		            Hide();
	        });
    }
	
	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(gameObject))
		{
			Hide();	
		}
		else if(uiCamera.gameObject.activeSelf && uiCamera.IsCollisionEnabled() && Input.GetMouseButtonDown(0))
		{
			if(UICamera.hoveredObject != null)
			{
				UIButton button = UICamera.hoveredObject.GetComponent<UIButton>();
				if(button != null)
				{
					return;
				}
			}
			Hide();
		}
	}
	
	void ChangeAllianceMemberGradeOk()
	{
		Hide();
	}
	
	public override void OnClickCancel()
	{
		Hide();
	}
}
