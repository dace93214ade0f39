using System.Collections.Generic;

/// <summary>
/// The steps of one ability's step effect, in ascending order of the value they need.
/// </summary>
public class StepEffectAbilityData
{
	public ABILITY ability;
	public List<StepEffectData> steps = new List<StepEffectData>();

	/// <summary>
	/// The highest step whose value the AI has reached, or null below the first.
	/// </summary>
	public StepEffectData GetEffectData(AI ai)
	{
		StepEffectData reached = null;
		foreach (StepEffectData step in steps)
		{
			if (step.GetCurrentValue(ability, ai) < step.value)
				break;
			reached = step;
		}
		return reached;
	}
}
