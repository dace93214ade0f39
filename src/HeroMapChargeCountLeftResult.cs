/// <summary>
/// Pairs a stage id with how many resets it has left.
/// </summary>
public struct HeroMapChargeCountLeftResult
{
	public int stageId;

	public int leftResetForStage;
}
