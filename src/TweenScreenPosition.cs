using UnityEngine;

/// <summary>
/// Tweens its object between two screen points (pixels), seen through the camera that draws its
/// layer. A tween given no ends stays where its object is.
/// </summary>
public class TweenScreenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Camera Cam { get { return NGUITools.FindCameraForLayer(gameObject.layer); } }

	void Awake()
	{
		if (from == Vector3.zero && to == Vector3.zero && Cam != null)
			from = to = Cam.WorldToScreenPoint(transform.position);
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Camera cam = Cam;
		if (cam != null)
			transform.position = cam.ScreenToWorldPoint(Vector3.Lerp(from, to, factor));
	}
}
