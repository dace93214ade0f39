using LitJson;

/// <summary>
/// One arena opponent in the opponent list.
/// </summary>
public class BattleInfo
{
	public int point;

	/// <summary>
	/// Reads the property the reader stands on.
	/// </summary>
	public void LoadJsonProperty(JsonReader reader)
	{
		if (JsonUtil.IsPropertyName(reader, "point"))
			point = JsonUtil.GetValueInt(reader);
	}
}
