/*
 * A single shield-level row of the skill tree. Null data hides the row. Otherwise the row is
 * labelled with the shield level and shows case2 when a second skill id exists, else case1. Only
 * the shown case is initialised.
 */
using System.Text;
using UnityEngine;

public class SkillTreeItem : MonoBehaviour
{
	public UILabel lvLabel;

	public SkillTreeCase case1;

	public SkillTreeCase case2;

	public UISprite learnSkillSprite;

	public void Init(SceneShieldLevel scene, ShieldSkillTreeData skillTreeData)
	{
		if (skillTreeData == null)
		{
			base.gameObject.SetActive(false);
			return;
		}
		base.gameObject.SetActive(true);
		StringBuilder stringBuilder = new StringBuilder();
		this.lvLabel.text = stringBuilder.Append(string.Format(Localization.Get("COMMON_LV"), skillTreeData.shieldLevel)).ToString();
		// Any nonzero skillId2 counts as a second skill here.
		bool hasSecondSkill = skillTreeData.skillId2 != 0;
		this.case1.gameObject.SetActive(!hasSecondSkill);
		this.case2.gameObject.SetActive(hasSecondSkill);
		if (hasSecondSkill)
		{
			this.case2.Init(scene, ref skillTreeData);
		}
		else
		{
			this.case1.Init(scene, ref skillTreeData);
		}
	}

	public void UpdateState()
	{
	}
}
