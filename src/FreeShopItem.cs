/// <summary>
/// A goods that is free at intervals; nextFreeTimer counts down to the next free purchase.
/// </summary>
public class FreeShopItem
{
	public int goodsID;
	public TimerData nextFreeTimer = new TimerData();
}
