/// <summary>
/// Kinds of review flag; CHAT is the only one declared.
/// </summary>
public enum REVIEW_FLAG_TYPE
{
	CHAT,
}
