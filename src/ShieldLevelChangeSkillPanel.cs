/*
 * Shows a shield skill's name, description and icon in a popup and refreshes the owning scene's
 * skill info on confirm or cancel.
 */
using UnityEngine;

public class ShieldLevelChangeSkillPanel : PopupBase {
	public SceneShieldLevel	scene;

	public UILabel	lbTitle;
	public UITexture texSkillIcon;
	public UILabel	lbDesc;
	public UILabel	lbAbility;

	// Use this for initialization
	new void Awake () {
		// Hiding Awake with new replaces the base method, so the base version must be called
		// explicitly here.
		base.Awake ();
	}

	public void Show(int skillId, int treeId, int tick) {
		base.Show ();
		ShieldSkillData skillData = Global.db.GetShieldSkillData (skillId);

		if (skillData == null) {
			// If the skill id is unknown the popup stays shown with whatever text it held before.
			return;
		}

		lbTitle.text = skillData.Name;

		if (lbAbility != null) {
			lbAbility.text = skillData.Desc;
		}

		CommonUtil.SetExtendTexture (texSkillIcon, skillData.SkillIcon, skillData.AlphaIcon, false);

		lbDesc.text = Localization.Get ("LB_SHIELD_CHANGESKILL");
	}


	public void OnClickOk() {
	}

	public void OnAddShieldSkillOk()
	{
		Hide ();
		// Both closing paths call UpdateSkillInfo with false.
		scene.UpdateSkillInfo (false);
	}

	public override void OnClickCancel() {
		base.OnClickCancel ();
		scene.UpdateSkillInfo (false);
	}
}
