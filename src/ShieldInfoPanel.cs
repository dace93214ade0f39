/*
 * Scroll list item whose Show toggles its own game object.
 */
using UnityEngine;

public class ShieldInfoPanel : cUIScrollListBase {
	
	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}
	
}
