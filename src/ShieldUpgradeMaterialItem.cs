/// <summary>
/// Pairs an item id with the quantity an upgrade requires.
/// </summary>
public class ShieldUpgradeMaterialItem 
{
	public int itemId;
	public int itemQty;
	
	public ShieldUpgradeMaterialItem ()
	{
	}
}
