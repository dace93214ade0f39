/// <summary>
/// Gathers tag name strings in one static class so callers share one spelling for each. Because
/// they are static readonly rather than const, they are read at run time instead of being copied
/// into callers.
/// </summary>
public static class Tag{
	public static readonly string Player = "Player";
	public static readonly string Enemy  = "Enemy";
	public static readonly string Monster= "Monster";
	public static readonly string Gimmick= "Gimmick";
	public static readonly string Respawn= "Respawn"; 
	public static readonly string RemoveInDie = "RemoveInDie";
	public static readonly string RemoveInLobby = "RemoveInLobby";
	public static readonly string RemoveInEvolution = "RemoveInEvolution";
	public static readonly string excludeButtonUpdateColor = "excludeButtonUpdateColor";
	public static readonly string DragDropTarget = "DragDropTarget";
}
