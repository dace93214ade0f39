/*
 * Runs the onClick delegates on click, or on press changes when useClick is off. At Start, it
 * gives a widget with no collider a 2D box collider that resizes with it.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnClickComponent : MonoBehaviour 
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool useClick = true;
	private void Start()
	{
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		if(widget != null)
		{
			BoxCollider box = gameObject.GetComponent<BoxCollider>();
			if(box == null)
			{
				BoxCollider2D box2d = gameObject.GetComponent<BoxCollider2D>();
				if(box2d == null)
				{
					box2d = gameObject.AddComponent<BoxCollider2D>();
					NGUITools.UpdateWidgetCollider(box2d,false);
					widget.autoResizeBoxCollider = true;
				}
			}
		}
	}
	void OnClick()
	{
		if(onClick != null && useClick)
			EventDelegate.Execute(onClick);
	}
	void OnPress(bool pressed)
	{
		// OnPress is not filtered by pressed, so with useClick off the delegates run on both press
		// and release.
		if(onClick != null && !useClick)
			EventDelegate.Execute(onClick);
	}
}
