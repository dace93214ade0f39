/*
 * Sizes a quad so it fills a camera's view at a set distance, and sets its background texture.
 * Create instantiates the prefab, and Init attaches it to a camera and runs the first Resize.
 * Update reruns Resize whenever the screen size, field of view or projection differs from the
 * values Resize cached last time.
 */
using UnityEngine;

public class FullscreenQuad : MonoBehaviour {
	public MeshRenderer meshRender;
	public enum Style
	{
		Both,
		BasedOnHeight,
		FillKeppingRatio
	}
	public GameObject fade;
	public Style style = Style.FillKeppingRatio;
	public float aspectRatio = 1.33f;
	private float distance = 15.0f;
	private int oldWith;
	private int oldHeight;
	private float oldFov;
	private bool  oldOrtho;
	private float oldOrthoSize;
	private Camera targetCam;
	
	/// <summary>
	/// Loads the quad prefab and instantiates it under parent. Init overwrites the local z of 15 if
	/// it is called later.
	/// </summary>
	static public FullscreenQuad Create( Transform parent )
	{	
		GameObject go = AssetBundleLoader.Load<GameObject>("ui/FullscreenQuad.prefab");
    	GameObject newGO = Instantiate(go) as GameObject;
    	newGO.transform.parent = parent;
		newGO.transform.localPosition = new Vector3( 0.0f, 0.0f, 15 );
		newGO.transform.localScale = Vector3.one;
    	return newGO.GetComponent<FullscreenQuad>();
	}
	
	public void SetTexture(string bgName)
	{
		if (string.IsNullOrEmpty(bgName))
		{
			meshRender.gameObject.SetActive(false);
		} else {
			meshRender.gameObject.SetActive(true);
			meshRender.material.mainTexture = AssetBundleLoader.Load<Texture>("ui/bg/" + bgName);
		}
	}

	public void Init( Camera cam, float distance )
	{	
		targetCam = cam;
		
		// With no camera nothing is parented and targetCam stays null, so Update never resizes.
		if( targetCam == null )
			return;
		
		this.distance = distance;
		transform.parent = targetCam.transform;
		transform.localPosition = new Vector3( 0.0f, 0.0f, distance );
		transform.localRotation = Quaternion.identity;
		
		Resize();
		FadeBG(false);
	}
	
	public void FadeBG(bool on)
	{
		fade.SetActive(on);
	}
	
	void Update()
	{
		//check resize
		if( targetCam == null )
			return;
		
		if( oldWith != Screen.width ||
		    oldHeight != Screen.height ||
		    targetCam.fieldOfView != oldFov ||
		    targetCam.orthographic != oldOrtho ||
		    targetCam.orthographicSize != oldOrthoSize ) {
			
			Resize();
		}
	}
		
	float GetTargetCameraHeight()
	{
		if( targetCam == null )
			return 0.0f;
		
		if( targetCam.orthographic == true ) {
			return targetCam.orthographicSize * 2.0f;
		}
		else {
			// Perspective view height at the quad's distance is 2·d·tan(fov/2), so distance 15 and
			// 60° give about 17.32 units.
			return this.distance * Mathf.Tan( targetCam.fieldOfView * 0.5f * Mathf.Deg2Rad ) * 2.0f;
		}
	}
	
	void Resize()
	{
		float height = GetTargetCameraHeight();

		if( style == Style.Both ){
			float aspect = (float)Screen.width / (float)Screen.height;
			float width = height * aspect;			
			gameObject.transform.localScale = new Vector3( width, height, 1.0f );			
		}
		else if( style == Style.BasedOnHeight ){
			gameObject.transform.localScale = new Vector3( height, height, 1.0f );
		}
		else {
			// Fills the screen width and takes the height from aspectRatio. At 1920x1080 with
			// height 17.32, width is about 30.79 and height 30.79/1.33 ≈ 23.15, so the quad can
			// extend past the view vertically.
			float aspect = (float)Screen.width / (float)Screen.height;
			float width = height * aspect;
			gameObject.transform.localScale = new Vector3( width, width / aspectRatio, 1.0f );
		}
		// Orthographic cameras divide the scale by the parent's world scale so the quad's world
		// size matches the view. A zero axis leaves the scale as computed rather than dividing by
		// zero.
		if( targetCam.orthographic == true ) {
			if (this.transform.parent.lossyScale.x != 0)
			{
				if (this.transform.parent.lossyScale.y != 0)
				{
					this.transform.localScale = new Vector3(this.transform.localScale.x / this.transform.parent.lossyScale.x,
											this.transform.localScale.y / this.transform.parent.lossyScale.y,
											this.transform.localScale.z);
				}
			}
		}
		
		// Update compares against these cached values, so they must be refreshed at the end of
		// every Resize.
		oldWith = Screen.width;
		oldHeight = Screen.height;
		oldFov = targetCam.fieldOfView;
		oldOrtho = targetCam.orthographic;
		oldOrthoSize = targetCam.orthographicSize;
	}
}
