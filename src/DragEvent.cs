/*
 * Passes drag deltas and drag end on to another object through SendMessage under configurable
 * method names. Empty names fall back to the defaults, and a receiver that lacks the method causes
 * no error.
 */
using UnityEngine;

public class DragEvent : MonoBehaviour {
	
	public GameObject target;
	public string methodName = "OnDrag";
	public string methodNameEnd = "OnDragEnd";
	
	void OnDrag(Vector2 delta)
	{		
		if(target)
		{
			if(methodName == string.Empty || string.IsNullOrEmpty(methodName))
				methodName = "OnDrag";
			
			target.SendMessage(methodName, delta, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnDragEnd()
	{
		if(target)
		{
			if(methodNameEnd == string.Empty || string.IsNullOrEmpty(methodNameEnd))
				methodNameEnd = "OnDragEnd";
			
			target.SendMessage(methodNameEnd, SendMessageOptions.DontRequireReceiver);
		}
	}
}
