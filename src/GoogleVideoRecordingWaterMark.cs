/*
 * Shows the watermark camera and sprite only while capture is active; otherwise only the camera is
 * switched off.
 */
using UnityEngine;

public class GoogleVideoRecordingWaterMark : MonoBehaviour
{
	public GameObject camera;
	public UISprite sprite;
		
	
	public void UpdateWaterMark()
	{
		camera.SetActive(false);
		if (Plugins.GameCenter.IsCapturing())
		{
			camera.SetActive(true);
			sprite.gameObject.SetActive(true);
			
			sprite.spriteName = "GALLENIA";
		}
	}
}
