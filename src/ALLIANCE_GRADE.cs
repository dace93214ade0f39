/// <summary>
/// Ranks in ascending order, so the member list sorts by grade (Master highest).
/// </summary>
public enum ALLIANCE_GRADE
{
	Guest,
	Member,
	FirstGrade,
	Master,
}
