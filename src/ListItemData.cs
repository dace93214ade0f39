/*
 * Serializable pair of a button and the sprite it targets, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ListItemData 
{
	public UIButton button;
	public UISprite targetSprite;
}
