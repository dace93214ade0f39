// Stand-in for the Kochava analytics SDK: sends nothing, it only logs the events.
using UnityEngine;

public class Kochava : MonoBehaviour
{
	public bool Initialize(string iosAppId, string androidAppId, bool useCustomReceipt)
	{
		Debug.Log("[Kochava] Initialize " + iosAppId + " " + androidAppId + " customReceipt=" + useCustomReceipt);
		return true;
	}

	public static void FireEvent(string eventName, string eventData)
	{
		Debug.Log("[Kochava] FireEvent " + eventName + " " + eventData);
	}
}
