/*
 * Holds references to a relay goods slot's icon and status overlays.
 */
using UnityEngine;

public class RelayGoodsSlot : MonoBehaviour {
	public UITexture icon;
	public GameObject biometricsBG;
	public GameObject soldOut;
	public GameObject next;
}
