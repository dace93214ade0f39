using System.Collections.Generic;

/// <summary>
/// One round (wave) of one level of a stage's level script: the mobs it regenerates, in script
/// order, and the boss camera of its boss appearance.
/// </summary>
public class RoundData
{
	public int level;
	public int round;
	public List<MobRegenData> mobRegenList = new List<MobRegenData>();
	public string bossCamPos = string.Empty;
	public string bossCamAni = string.Empty;
}
