using System.Collections.Generic;

/// <summary>
/// A hero group's step effects, one set of steps an ability.
/// </summary>
public class StepEffectHeroData
{
	public int groupId;
	Dictionary<ABILITY, StepEffectAbilityData> abilityTable = new Dictionary<ABILITY, StepEffectAbilityData>();

	public StepEffectAbilityData GetAbilityData(ABILITY ability)
	{
		StepEffectAbilityData data;
		return abilityTable.TryGetValue(ability, out data) ? data : null;
	}

	/// <summary>
	/// Columns are hero group, ability, condition, value type, value, effect and show-text; each
	/// row is one step, and an ability's steps are kept sorted by value.
	/// </summary>
	public static void LoadCSV(string path, ref Dictionary<int, StepEffectHeroData> table)
	{
		CSVReadValue reader = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref reader, path))
			return;

		while (!reader.IsEOF())
		{
			int i = 0;
			int groupId = reader.GetInt(i);
			ABILITY ability = (ABILITY)reader.GetInt(++i);
			StepEffectData step = new StepEffectData();
			step.condition = (StepEffectCondition)reader.GetInt(++i);
			step.valueType = (StepEffectValueType)reader.GetInt(++i);
			step.value = reader.GetFloat(++i);
			step.effect = reader.GetValue(++i);
			step.showText = reader.GetBool(++i);

			StepEffectHeroData hero;
			if (!table.TryGetValue(groupId, out hero))
			{
				hero = new StepEffectHeroData { groupId = groupId };
				table.Add(groupId, hero);
			}
			StepEffectAbilityData abilityData = hero.GetAbilityData(ability);
			if (abilityData == null)
			{
				abilityData = new StepEffectAbilityData { ability = ability };
				hero.abilityTable.Add(ability, abilityData);
			}
			abilityData.steps.Add(step);
			abilityData.steps.Sort((l, r) => l.value.CompareTo(r.value));
			reader.MoveNext();
		}
	}
}
