using System;
using UnityEngine;

/// <summary>
/// One hero slot of a preview view, set in the editor: the model's place and turn, the camera
/// that shows it, and the zoom-mode state (pan, zoom, camera move) kept while zoomed.
/// </summary>
[Serializable]
public class HeroPreviewData
{
	public string prefabName = string.Empty;
	public Vector3 localPosition;
	public float rotateY;
	public Camera mainCamera;
	public int layer;

	[NonSerialized] public float initialRotateY;
	[NonSerialized] public Vector3 initialCamPos;
	[NonSerialized] public Quaternion initialCamRot = Quaternion.identity;
	[NonSerialized] public float cameraPanTheta;
	[NonSerialized] public float cameraZoomScale = 1f;
	[NonSerialized] public float cameraMoveLerp;

	/// <summary>
	/// Clears pan, zoom and camera move; with resetRotate the model also turns back to
	/// initialRotateY.
	/// </summary>
	public void ResetZoomMode(bool resetRotate)
	{
		cameraPanTheta = 0f;
		cameraZoomScale = 1f;
		cameraMoveLerp = 0f;
		if (resetRotate)
			rotateY = initialRotateY;
	}
}
