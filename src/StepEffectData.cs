using System.Collections.Generic;

/// <summary>
/// One step of a hero's step effect for an ability: once the condition's value reaches value, the
/// buff shows effect (and, with showText, the value pops up over the hero).
/// </summary>
public class StepEffectData
{
	public StepEffectCondition condition;
	public StepEffectValueType valueType;
	public float value;
	public string effect = string.Empty;
	public bool showText;

	/// <summary>
	/// The condition's current value on the AI for the ability's buffs; a Rate value is taken per
	/// mille of the AI's max HP.
	/// </summary>
	public float GetCurrentValue(ABILITY ability, AI ai)
	{
		List<HitBuffInfo> buffs;
		ai.buffManager.BuffTable.TryGetValue(ability, out buffs);

		float current = 0f;
		switch (condition)
		{
			case StepEffectCondition.TempParam1: current = ai.buffManager.GetBuffParam(buffs, -1); break;
			case StepEffectCondition.TempParam2: current = ai.buffManager.GetBuffParam(buffs, -2); break;
			case StepEffectCondition.StackCount: current = buffs != null ? buffs.Count : 0; break;
			case StepEffectCondition.AccumDamage: current = System.Math.Max(ai.skillManager.AccumDamagePhysic, ai.skillManager.AccumDamageEnergy); break;
			case StepEffectCondition.AccumDamagePhysic: current = ai.skillManager.AccumDamagePhysic; break;
			case StepEffectCondition.AccumDamageEnergy: current = ai.skillManager.AccumDamageEnergy; break;
		}

		if (valueType == StepEffectValueType.Rate)
			current = ai.status.MaxHp > 0 ? current * 1000f / ai.status.MaxHp : 0f;
		return current;
	}
}
