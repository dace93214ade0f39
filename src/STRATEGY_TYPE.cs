/// <summary>
/// Three strategies: Attack is 0, Defense is 1 and Support is 2.
/// </summary>
public enum STRATEGY_TYPE
{
	Attack,
	Defense,
	Support
}
