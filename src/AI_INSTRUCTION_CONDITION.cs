/// <summary>
/// Target choice rule of an instruction. DEFAULT (0) and NEAR both pick the nearest target.
/// </summary>
public enum AI_INSTRUCTION_CONDITION
{
	DEFAULT,
	NEAR,
	FAR,
	HPDOWN,
	HPDOWN_10P,
	HPUP,
	RANDOM,
	SYNASTRY,
	ACCUM_DAMAGE,
	SUMMONER_BYPLAYER
}
