/*
 * List item component that carries its position index, hidden from the inspector.
 */
using UnityEngine;

public class StaticListScrollViewItem : MonoBehaviour 
{
	[HideInInspector]
	public int index;
}
