/*
 * Holds references to one set slot's texture, check mark and set effect.
 */
using UnityEngine;


public class ISOSetSlot : MonoBehaviour
{
	public UITexture texISO;
	public GameObject objCheck;
	public GameObject effectSet;
}
