/*
 * Inspector settings for a grid list: item prefab, slot size, and column and row counts.
 */
using UnityEngine;

public class StaticListScrollView : MonoBehaviour 
{
	public GameObject prefabListItem;

	public int slotWidth;
	public int slotHeight;

	public int columnCount;
	public int rowCount;
}
