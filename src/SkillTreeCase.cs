/*
 * Passes one tree row's skills to its buttons, skillId1 to buttonList[0] and skillId2 to
 * buttonList[1]. An id of 0 or less is skipped, as is any slot the array lacks. Slot numbers 0 and
 * 1 are handed on so a button can report which one was clicked.
 */
using UnityEngine;

public class SkillTreeCase : MonoBehaviour
{
	public SkillTreeButton[] buttonList;

	public bool IsLearnAbleSkill(ref ShieldSkillTreeData skillTreeData)
	{
		return true;
	}

	public void Init(SceneShieldLevel scene, ref ShieldSkillTreeData skillTreeData)
	{
		bool isLearnAble = this.IsLearnAbleSkill(ref skillTreeData);
		if (skillTreeData.skillId1 > 0 && this.buttonList.Length > 0)
		{
			this.buttonList[0].Init(scene, skillTreeData.shieldLevel, skillTreeData.skillId1, isLearnAble, skillTreeData.treeId, 0);
		}
		if (skillTreeData.skillId2 > 0 && this.buttonList.Length > 1)
		{
			this.buttonList[1].Init(scene, skillTreeData.shieldLevel, skillTreeData.skillId2, isLearnAble, skillTreeData.treeId, 1);
		}
	}

	public void UpdateState(ref ShieldSkillTreeData skillTreeData)
	{
		bool isLearnAble = this.IsLearnAbleSkill(ref skillTreeData);
		if (skillTreeData.skillId1 > 0 && this.buttonList.Length > 0)
		{
			this.buttonList[0].UpdateState(isLearnAble);
		}
		if (skillTreeData.skillId2 > 0 && this.buttonList.Length > 1)
		{
			this.buttonList[1].UpdateState(isLearnAble);
		}
	}
}
