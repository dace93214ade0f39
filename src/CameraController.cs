/*
 * Switches rendering between the scene's main camera and cameras inside a character when that
 * character starts an animation whose name contains "_cam". OnAnimationStart copies the main
 * camera's culling mask, clear flags, background colour and depth onto the character's cameras. It
 * then enables the first of them, disables the main camera and hides the HUD camera. OnMainCamera,
 * reached directly, through Reset or through a later animation of the recorded object, reverses
 * these steps. Static fields hold the cached main camera, the current character camera, the
 * playing flag and the object whose next non-camera animation restores the main view.
 */
using UnityEngine;
using guid = System.Int64;

public class CameraController
{	
	private static UnityEngine.Camera mainCamera_ = null;
	
	/// <summary>
	/// Caches Camera.main and falls back to the player target camera when there is none; the cached
	/// value is reused until it compares equal to null or ClearMainCamera clears it.
	/// </summary>
	private static UnityEngine.Camera mainCamera
	{
		get
		{
			if (mainCamera_ == null)
			{
				mainCamera_ = UnityEngine.Camera.main;
				
				if (mainCamera_ == null && PlayerTargetCamera.Instance != null)
				{
					mainCamera_ = PlayerTargetCamera.Instance.GetCamera();
				}
			}
			
			return mainCamera_;
		}
		
	}
	
	private static UnityEngine.Camera characterCamera_ ;	
	
	/// <summary>
	/// While the main camera is disabled this returns the character camera, which is null if no
	/// camera animation has run since the last ClearMainCamera.
	/// </summary>
	public static UnityEngine.Camera ActiveCamera
	{
		get
		{
			if(mainCamera == null)
			{
				return null;
			}
			
			if (mainCamera.enabled)
			{
				return mainCamera;
			}
			else
			{
				return characterCamera_;
			}
		}
	}
	
	public static void ClearMainCamera()
	{
		characterCamera_ = null;
		mainCamera_      = null;
	}
	
	public static void EnableCamera(GameObject obj, bool enable)
	{		
		if (null == obj)
			return;
		
		UnityEngine.Camera camera = obj.GetComponentInChildren<UnityEngine.Camera>();
		
		if (camera == null)
			return;
		
		camera.enabled								 = enable;
		// Each toggle also resets the camera's local rotation to a fixed yaw of -90 degrees.
		camera.transform.localRotation               = UnityEngine.Quaternion.Euler(0, -90, 0);
	}
	
	/// <summary>
	/// In tournament PvP only in-game "succ" animations may switch cameras; in every other mode
	/// switching depends only on whether the game is in stage mode.
	/// </summary>
	public static bool IsEnable(string aniName)
	{
		if (LevelPlayData.IsTournamentPvp())
		{
			return CameraController.IsSuccessAnimation(aniName);
		}
		return LevelPlayData.IsStageGameMode();
	}
	
	private static bool isPlaying = false;
	private static GameObject targetObject;
	
	public static void OnAnimationStart(GameObject obj, string aniName)
	{
		if (obj == null)
			return;
		
		if (string.IsNullOrEmpty(aniName))
			return;
		
		if (false == IsEnable(aniName))
			return;
		
		if (aniName.Contains("_cam"))
		{
			UnityEngine.Camera[] cams = obj.GetComponentsInChildren<UnityEngine.Camera>(true);

			if (cams != null && mainCamera != null)
			{
                for (int i = 0, count = cams.Length; i < count; ++i)
                {
                    UnityEngine.Camera cam = cams[i];
                    cam.cullingMask = CameraController.mainCamera.cullingMask;
                    cam.clearFlags = CameraController.mainCamera.clearFlags;
                    cam.backgroundColor = CameraController.mainCamera.backgroundColor;
                    cam.depth = CameraController.mainCamera.depth;
                    // Only the first camera found is enabled, tagged MainCamera and remembered;
                    // the others only receive the copied settings.
                    if (0 == i)
                    {
                        cam.enabled = true;
                        cam.tag = "MainCamera";
                        characterCamera_ = cam;
                    }
                }

				mainCamera.enabled = false;
				
				// Success animations record no target, so no later animation of this object
				// restores the main camera; Reset or OnMainCamera has to do it.
				if (!CameraController.IsSuccessAnimation(aniName))//skill camera
				{
					isPlaying = true;
                    targetObject = obj;
				}
				
				ShowUI(false);
			}
		}
		else if (isPlaying == true && obj == targetObject)
		{
			// A later animation without "_cam" on the same recorded object ends the skill camera
			// and brings the main view back.
			OnMainCamera(obj);
		}
	}
	
	private static void ShowUI(bool show)
	{
		if (null == HUDRoot.go)
			return;
		
		// Toggles the camera on the parent of the HUD root, which hides or shows the whole HUD.
		HUDRoot.go.transform.parent.camera.enabled = show;
	}
	
	public static void Reset(GameObject obj)
	{
		if (obj == null)
			return;
		
		UnityEngine.Camera cam = obj.GetComponentInChildren<UnityEngine.Camera>();
        // Restores the main view only when the object's camera is the current character camera and
        // is still enabled.
        if (cam != null && cam == characterCamera_ && cam.enabled)
        {
            OnMainCamera(obj);
        }
	}
	
	/// <summary>
	/// Turns the HUD back on, disables the object's camera, re-enables the main camera, then clears
	/// the flag so this object's later animations no longer trigger a restore.
	/// </summary>
	public static void OnMainCamera(GameObject obj)
	{
		ShowUI(true);

		EnableCamera(obj, false);
		
		if (mainCamera != null)
			mainCamera.enabled = true;
		
		isPlaying = false;
	}
	
	// camera override
	
	private static int GetCullingMask(int cullingMask, string aniName)
	{
		int retVal = cullingMask;
		
		return retVal;
	}
	
	// 궁극기 애니메이션에서는 영향받지 않도록 할 부분들 추가
	public static bool IsSuccessAnimation(string aniName)
	{
		if (CommonUtil.IsInGame())
		{
			return aniName.Contains("succ");	
		}		
		
		return false;
	}
}
