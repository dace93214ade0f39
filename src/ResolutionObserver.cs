using UnityEngine;

public class ResolutionObserver : MonoBehaviour {

	int lastWidth;
	int lastHeight;

	// Use this for initialization
	void Start () 
	{
		// Seeding with the current size keeps the first frame from firing a change event.
		lastWidth = Screen.width;
		lastHeight = Screen.height;
	}
	
	// Update is called once per frame
	void Update () 
	{
		int width = Screen.width;
		int height = Screen.height;

		// One event per change, whichever dimension moved; listeners must read Screen themselves.
		if(lastWidth != width || lastHeight != height)
		{
			lastWidth = width;
			lastHeight = height;

			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.RESOLUTION_CHANGED));
		}
	}
}
