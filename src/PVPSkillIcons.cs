/*
 * Builds a grid of PVPSkillIcon objects from a prefab, either from a player character's button
 * skills or one skill at a time, and keys each icon by skill id so that UpdateCooltime can reach
 * it. count tracks how many icons have been placed and sets the next grid cell. ResetSkillIcon
 * destroys the child icons and clears the id map and count, so a new set can be built.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPSkillIcons : MonoBehaviour 
{
	public int offset = 39;
	public int maxLineCount;
	public int textureSize;
	public TextAnchor alignment = TextAnchor.UpperRight;
	
	List<PVPSkillIcon> iconList = new List<PVPSkillIcon>();
	Dictionary<int, PVPSkillIcon> skillButtonMapper = new Dictionary<int, PVPSkillIcon>();

	public GameObject prefab;
	int count;
	
	public void setPlayerSkill(int characterId)
	{
		count = 0;
		GameObject characterData = Global.db.GetCharacterPrefab(characterId, CHARACTER_TYPE.Player);
		SkillManager[] skillManagers = characterData.GetComponentsInChildren<SkillManager>(true);
		// Only the first SkillManager found on the character prefab is read. A skill gets an icon
		// only when its animation name contains "skill" and it has a button.
		foreach (SkillInfo skillInfo in skillManagers[0].SkillList)
		{
			if (!skillInfo.aniName.Contains("skill"))
			{
				continue;
			}
			if (!skillInfo.hasButton)
			{
				continue;
			}
			AddIcon(skillInfo.Data);
		}
	}

	public void AddPlayerSkill(SkillData skillData)
	{
		AddIcon(skillData);
	}

	public void ResetSkillIcon()
	{
		foreach (Transform child in transform) 
		{
			GameObject.Destroy(child.gameObject);
		}

		skillButtonMapper.Clear();
		count = 0;
	}

	public void UpdateCooltime(int skillId, float delta)
	{
		// Unknown skill ids are ignored.
		if (skillButtonMapper.ContainsKey(skillId))
		{
			skillButtonMapper[skillId].UpdateCooltime(delta);
		}
	}
	
	void Start() 
	{
	}

	void AddIcon(SkillData skillData)
	{
		// A skill id that already has an icon is skipped and does not advance count.
		if (skillButtonMapper.ContainsKey(skillData.skillId))
		{
			return;
		}

		float xPosition;
		float lineHeight;
		// A maxLineCount of zero or less lays icons out in one row. Otherwise they wrap downward;
		// with maxLineCount 3 and offset 39, the fifth icon (count 4) goes to x 39, y -39.
		if (0 >= maxLineCount)
		{
            xPosition = (float)(count * offset);
			lineHeight = 0f;
		}
		else
		{
            xPosition = (float)((count % maxLineCount) * offset);
            lineHeight = (float)-((count / maxLineCount) * offset);
		}

		GameObject icon = Instantiate(prefab) as GameObject;
		CommonUtil.ChangeLayer(icon, gameObject.layer);
		icon.transform.parent = transform;
		// z = -1 puts the icon slightly in front of its parent.
		icon.transform.localPosition = new Vector3(xPosition, lineHeight, -1);
		icon.transform.localScale = Vector3.one;

		var skillIcon = icon.GetComponent<PVPSkillIcon>();
		skillIcon.SetIcon(skillData.skillIcon, textureSize);
		skillButtonMapper.Add(skillData.skillId, skillIcon);
		iconList.Add(skillIcon);
		count++;
	}
}
