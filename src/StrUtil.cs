public static class StrUtil
{
	/// <summary>
	/// Joins the three parts end to end, e.g. ("ui/character/", "hero_01", ".png").
	/// </summary>
	public static string EndCat(string head, string body, string tail)
	{
		return string.Concat(head, body, tail);
	}
}
