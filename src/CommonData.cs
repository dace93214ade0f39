/*
 * Holds prices and cooldown values as static defaults, and overwrites any of them found in a JSON
 * stream from the server. Unknown property names are skipped, and absent ones keep their defaults.
 */
using UnityEngine;

public class CommonData : MonoBehaviour {
	
	public static int oneshotItemCoin = 400;
	public static int randomItemCoin = 1000;
	public static int rewardRetryCash = 10;
	public static int friendpointCooltime = 24 * 60 * 60;
	private static int randomLevelupCash1 = 100;
	private static int randomLevelupCash2 = 100;
	private static int randomLevelupCash3 = 100;
	
	public static void ParseData(LitJson.JsonReader reader)
	{
		// Reading stops at the first array-end token or at the end of the reader, whichever comes
		// first.
		while(reader.Read()) 
		{
			if (JsonUtil.IsArrayEndToken(reader) ) 
			{
				break;
			}
			if (JsonUtil.IsPropertyToken(reader))
			{
				if(JsonUtil.IsPropertyName(reader, "oneshotItemCoin"))
					oneshotItemCoin = JsonUtil.GetValueInt(reader);
				else if(JsonUtil.IsPropertyName(reader, "randomItemCoin"))
					randomItemCoin = JsonUtil.GetValueInt(reader);
				else if(JsonUtil.IsPropertyName(reader, "rewardRetryCash"))
					rewardRetryCash = JsonUtil.GetValueInt(reader);
				else if(JsonUtil.IsPropertyName(reader, "friendpointCooltime"))
					friendpointCooltime = JsonUtil.GetValueInt(reader);
				else if(JsonUtil.IsPropertyName(reader, "randomLevelupCash1"))
					randomLevelupCash1 = JsonUtil.GetValueInt(reader);
				else if(JsonUtil.IsPropertyName(reader, "randomLevelupCash2"))
					randomLevelupCash2 = JsonUtil.GetValueInt(reader);
				else if(JsonUtil.IsPropertyName(reader, "randomLevelupCash3"))
					randomLevelupCash3 = JsonUtil.GetValueInt(reader);
			}
		}
	}
	
	/// <summary>
	/// Picks one of three tiers. Level 10 or below, including zero and negative levels, uses tier
	/// 1. Level 11–20, for example 15, uses tier 2. Level 21 and above uses tier 3.
	/// </summary>
	public static int GetRandomLevelUpCash(int level)
	{
		if (level <= 10)
		{
			return randomLevelupCash1;
		}
		else if (level <= 20)
		{
			return randomLevelupCash2;
		}
		return randomLevelupCash3;
	}
	
}
