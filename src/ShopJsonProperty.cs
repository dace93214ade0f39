/// <summary>
/// Holds JSON property names for shop entries as static readonly strings, each equal to its own
/// field name, so code can refer to a key through a field. Because they are readonly fields and not
/// const, the values are read at run time rather than copied into code that uses them. The keys
/// cover bonus, goods, price and sale values, free purchase and its timer, billing keys, sorting,
/// category, and VIP requirement and visibility.
/// </summary>
public static class ShopJsonProperty
{
	public static readonly string bonusType = "bonusType";
	public static readonly string bonusVal = "bonusVal";
	public static readonly string bonusQty = "bonusQty";
	public static readonly string billIOS = "billIOS";
	public static readonly string billAOS = "billAOS";
	public static readonly string goodsType = "goodsType";
	public static readonly string goodsVal = "goodsVal";
	public static readonly string goodsQty = "goodsQty";
	public static readonly string priceType = "priceType";
	public static readonly string price = "price";
	public static readonly string priceSale = "priceSale";
	public static readonly string freeBuy = "freeBuy";
	public static readonly string freeBuyTimer = "freeBuyTimer";
	public static readonly string id = "id";
	public static readonly string icon = "icon";
	public static readonly string streak = "streak";
	public static readonly string suggest = "suggest";
	public static readonly string sellType = "sellType";
	public static readonly string sort = "sort";
	public static readonly string cate = "cate";
	public static readonly string commuterID = "commuterID";
	public static readonly string dbq = "dbq";
	public static readonly string lbc = "lbc";
	public static readonly string reqVipGrade = "reqVipGrade";
	public static readonly string visible = "visible";
	public static readonly string visibleVipGrade = "visibleVipGrade";
}
