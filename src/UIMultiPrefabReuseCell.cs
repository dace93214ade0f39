/*
 * Tags a spawned cell with its item index and the prefab pool it returns to.
 */
using UnityEngine;

public class UIMultiPrefabReuseCell : MonoBehaviour {
	public int index { get; set; }
	public int prefabIndex { get; set; }
}
