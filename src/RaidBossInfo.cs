/*
 * Shows a raid stage's boss. It looks up the stage's mob to set the portrait, synastry sprite,
 * name and class, then initialises the stage ability icons. Each widget reference is optional and
 * skipped when unassigned. A missing mob entry leaves the mob widgets as they were, but the
 * ability icons are still initialised.
 */
using UnityEngine;

public class RaidBossInfo : MonoBehaviour
{
	public UITexture characterTexture;

	public UISprite synastry;

	public UILabel classLabel;

	public UILabel lbName;

	public StageAbilityIconList stageAbiiltys;

	//---------------------------------------------
	public void SetData(RaidData.Stage stage)
	{
		if (stage == null) return;

		MobData mobData = Global.db.GetMobData(stage.mobId);

		if (mobData != null)
		{
			if (characterTexture != null)
				CommonUtil.SetCharacterTexture(characterTexture, mobData.prefabName, false, true);

			if (synastry != null)
				CommonUtil.SetSynastrySprite(synastry, mobData);

			if (lbName != null)
				lbName.text = mobData.Name;

			if (classLabel != null)
				classLabel.text = mobData.ClassTypeName;
		}

		if (stageAbiiltys != null) stageAbiiltys.Init(stage.stageId);
	}

	public bool Show( bool on )
	{
		this.gameObject.SetActive(on);

		// Returns the requested visibility unchanged.
		return on;
	}
	//---------------------------------------------
}
