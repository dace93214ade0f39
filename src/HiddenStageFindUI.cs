/*
 * Singleton notice UI that opens and then closes itself after hiddenTime seconds; Duration exposes
 * that delay to other code.
 */
using UnityEngine;

public class HiddenStageFindUI : AbstractSigletonUI<HiddenStageFindUI>
{
	public float hiddenTime = 5.0f;

	public static float Duration
	{
		get
		{
			return instance.hiddenTime;
		}
	}

	public static void Show(GameObject eventReciver = null, string method = "")
	{
		instance.Show_(eventReciver, method);
	}
	
	void Show_(GameObject eventReciver, string method)
	{
		OnShow(eventReciver, method);
		
		Invoke("OnClose", hiddenTime);
	}
}
