/*
 * Holds the scene camera objects and the tuning presets for the player camera. cameraPresetClass
 * groups a main and a zoom-in camera object with spring, field-of-view and shift timing values.
 * Init switches off every alternate camera object and leaves only mainCamera active.
 */
using System;
using UnityEngine;

[Serializable]
public class cameraPresetClass
{
	public GameObject mainCamera;
	public GameObject zoomInCamera;
	
	public float stiffness;
	public float damping;
	public float mass;
	public float relativeFov;
	public float fovChangeDelay;
	public float fovBlendingTime_inc;
	public float fovBlendingTime_desc;
	public float shiftDist_move;
	public float shiftDist_stop;
	public float shiftChangeDelay;
	public float shiftBlendingTime_inc;
	public float shiftBlendingTime_desc;
	public float camTargetBlendingTime; // 카메라 타겟이 변할 경우 부드러운 위치 이동을 위한 time
	public float maxCamTargetBlendSpeed; //카메라 타겟이 변할경우 최대 스피드
	public bool	noUseSpring;
	
	/// <summary>
	/// These are not serialized, so they are filled at runtime rather than saved with the inspector
	/// data.
	/// </summary>
	[NonSerialized] public float initialFov;
	[NonSerialized] public Vector3 mainPos;
	[NonSerialized] public Vector3 zoomInPos;
	[NonSerialized] public Quaternion mainRot;
	[NonSerialized] public Quaternion zoomInRot;
}

public class PlayerTargetCameraSetting : MonoBehaviour
{
	public cameraPresetClass VPadCamera;
	public cameraPresetClass TouchCamera;
	public GameObject mainCamera;
	public GameObject subCamera;
	public GameObject subCameraMoreZoom;	
	public GameObject fullCamera;
	
	/// <summary>
	/// subCamera and mainCamera are used without null checks, so both must be assigned. The zoom,
	/// preset and more-zoom camera objects are optional.
	/// </summary>
	public void Init()
	{
		subCamera.SetActive (false);
		if (subCameraMoreZoom != null)
			subCameraMoreZoom.SetActive (false);
		if (VPadCamera.mainCamera != null)
			VPadCamera.mainCamera.SetActive (false);
		if (VPadCamera.zoomInCamera != null)
			VPadCamera.zoomInCamera.SetActive (false);
		if (TouchCamera.mainCamera != null)
			TouchCamera.mainCamera.SetActive (false);
		if (TouchCamera.zoomInCamera != null)
			TouchCamera.zoomInCamera.SetActive (false);
		
		// Activated last, so mainCamera ends up active even if it is the same object as one of
		// those switched off above.
		mainCamera.SetActive (true);
	}
}
