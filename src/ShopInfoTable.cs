/// <summary>
/// Shop exposure types and eight shop types, each enum starting at 0.
/// </summary>
public enum SHOP_EXPOSE_TYPE
{
	SHOP,
	SHOP_COMICS_CARD,
	COMICS_CARD,
	SHOP_ISO8_AUTO_CHANGE,
	ISO8_AUTO_CHANGE
}

public enum SHOP_TYPE
{
	LOBBY,
	MEDAL,
	GACHA,
	EVENT_STAGE,
	REFRESH_PACKAGE,
	EVENT_QUEST,
	CHARGE,
	INGAME_CHARGE
}
