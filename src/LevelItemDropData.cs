/// <summary>
/// An item dropped in a level: which item and how many.
/// </summary>
public class LevelItemDropData
{
	public int ItemId;
	public int ItemCount;
}
