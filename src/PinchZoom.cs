using UnityEngine;

public class PinchZoom : MonoBehaviour {
	/// <summary>
	/// NaN until Start records the camera's initial size; OnEnable restores it only after Start has
	/// run.
	/// </summary>
	float orthoOrigin = float.NaN;
	
	public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.
	
	public float orthoMin;
	public float orthoMax;
	
	private bool bStarted = false;
	
	void Start()
	{
		bStarted = true;
		orthoOrigin = camera.orthographicSize;
		
		// A zero orthoMax defaults to the starting size, so pinching can only zoom in, down to 0.2
		// units less.
		if(orthoMax == 0)
		{
			orthoMax = camera.orthographicSize;
		}
		
		if(orthoMin == 0)
		{
			orthoMin = orthoMax - 0.2f;
		}
	}
	
	void OnEnable()
	{
		if(bStarted == true)
		{
			camera.orthographicSize = orthoOrigin;
		}
	}
	
	void Update()
	{				
		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			
			// If the camera is orthographic...
			if (camera.isOrthoGraphic)
			{
				// ... change the orthographic size based on the change in distance between the touches.
				camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				camera.orthographicSize = Mathf.Min(camera.orthographicSize, orthoMax);
				// The 0.1 floor keeps the size positive even if orthoMin is set to zero or below.
				camera.orthographicSize = Mathf.Max(Mathf.Max(camera.orthographicSize, orthoMin), 0.1f);
			}
			else
			{
				// Otherwise change the field of view based on the change in distance between the touches.
				camera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
				
				// Clamp the field of view to make sure it's between 0 and 180.
				camera.fieldOfView = Mathf.Clamp(camera.fieldOfView, 0.1f, 179.9f);
			}
		}
	}
}
