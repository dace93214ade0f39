/// <summary>
/// One alliance member's score in the alliance battle, shown on the score bar.
/// </summary>
public class LevelAllianceRecord
{
	public string userNick = string.Empty;
	public int score;
}
