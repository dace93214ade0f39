/// <summary>
/// The reward of one score band of the alliance battle: reaching scoreMin earns rewardData, and
/// scoreMax is where the next band starts.
/// </summary>
public class LevelAllianceReward
{
	public int scoreMin;
	public int scoreMax;
	public RewardData rewardData;
}
