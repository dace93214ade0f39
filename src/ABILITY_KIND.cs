/// <summary>
/// Role of an ability. The raid assist filter maps combo index i to kind i + 1, so Max (4) is the
/// "all kinds" entry.
/// </summary>
public enum ABILITY_KIND
{
	Attack = 1,
	Defence,
	CC,
	Max
}
