/*
 * Maps a key to a hero id and a starting skill id loaded from CSV, and finds the transformation
 * that a hero's skills grant.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformData
{
	public int heroId;

	public int startSkillId;

	public static void LoadCSV(string path, ref Dictionary<int, TransformData> table)
	{
		CSVReadValue stream = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref stream, path))
		{
			return;
		}
		while (!stream.IsEOF())
		{
			TransformData transformData = new TransformData();
			int index = 0;
			int key = stream.GetInt(index);
			transformData.heroId = stream.GetInt(++index);
			transformData.startSkillId = stream.GetInt(++index);
			// Dictionary.Add throws on a repeated key, so each key may appear only once in the
			// file.
			table.Add(key, transformData);
			stream.MoveNext();
		}
	}

	public static TransformData Find(HeroData heroData)
	{
		if (heroData == null)
		{
			return null;
		}
		// Skill ids are scanned until the first 0, and each skill's ability groups likewise, up to
		// three. The first Transform ability found wins, and its first param, cast to int, is the
		// id passed to GetTransformationData.
		int skillCount = heroData.skillIds.Length;
		for (int i = 0; i < skillCount; i++)
		{
			int skillId = heroData.skillIds[i];
			if (skillId == 0)
			{
				break;
			}
			SkillData skillData = Global.db.GetSkillData(skillId, false, false);
			if (!(skillData == null))
			{
				for (int j = 0; j < 3; j++)
				{
					int abilityGroupId = skillData.abilityGroupId[j];
					if (abilityGroupId == 0)
					{
						break;
					}
					AbilityGroupData abilityGroupData = Global.db.GetAbilityGroupData(abilityGroupId);
					if (abilityGroupData != null && abilityGroupData.abilityId == ABILITY.Transform)
					{
						int heroID = (int)abilityGroupData.param[0];
						return Global.db.GetTransformationData(heroID);
					}
				}
			}
		}
		return null;
	}
}
