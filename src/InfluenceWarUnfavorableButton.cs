/*
 * Toggles activeObj once per second, according to whether the player's influence war is flagged as
 * unfavorable. A button handler opens the detail popup.
 */
using UnityEngine;
using System.Collections;

public class InfluenceWarUnfavorableButton : MonoBehaviour
{
	public GameObject activeObj;
	
	/// <summary>
	/// Keeps OnEnable, which runs before Start on first activation, from starting a second polling
	/// loop.
	/// </summary>
	bool isStart = false;
	
	void Start () {
		isStart = true;
		StartCoroutine(UpdateActive());
	}
	
	IEnumerator UpdateActive()
	{
		WaitForSeconds w = new WaitForSeconds(1f);
		while(true)
		{
			activeObj.SetActive(Global.me.influenceWar.IsUnfavorable);
			yield return w;
		}
	}
	
	void OnEnable () {
		if(isStart == true) {
			// Unity stops coroutines when the object is disabled, so polling is restarted on each
			// re-enable after the first.
			StartCoroutine(UpdateActive());
		}
	}
	
	public void OnClickDetail()
	{
		InfluenceWarUnfavorablePopup.Show();
	}
}
