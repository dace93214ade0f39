using System;
using UnityEngine;

/// <summary>
/// A camera shake: how far the camera moves and turns, and for how long.
/// </summary>
[Serializable]
public class ShakeCameraData
{
	public Vector3 amplify;
	public Vector3 rotationAmplify;
	public float duration;

	public ShakeCameraData(Vector3 amplify, Vector3 rotationAmplify, float duration)
	{
		this.amplify = amplify;
		this.rotationAmplify = rotationAmplify;
		this.duration = duration;
	}
}
