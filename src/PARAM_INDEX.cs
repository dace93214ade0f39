/// <summary>
/// Which buff parameter BuffManager.GetBuffParam sums (it takes the index as an int): 1 and 2 pick
/// Param1 and Param2.
/// </summary>
public static class PARAM_INDEX
{
	public const int _1 = 1;
	public const int _2 = 2;
}
