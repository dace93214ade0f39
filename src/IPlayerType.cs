/// <summary>
/// Player kinds that an IPlayer reports through GetPlayerType; Me is 0.
/// </summary>
public enum IPlayerType
{
	Me,
	User,
	Enemy,
	Pve
}
