using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: an offset and a tilt along the shake's amplitudes that swing back
/// and forth and die out over its duration.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
	const float Frequency = 25f;
	static readonly ShakeCameraData defaultShake = new ShakeCameraData(new Vector3(0.2f, 0f, 0f), new Vector3(60f, 0f, 0f), 0.2f);

	ShakeCameraData shake;
	float elapsed;
	Vector3 offset;
	Quaternion tilt = Quaternion.identity;

	public void DoShake()
	{
		DoShakeCamera(defaultShake);
	}

	public void DoShakeCamera(ShakeCameraData data)
	{
		if (data == null || data.duration <= 0f)
			return;
		Restore();
		shake = data;
		elapsed = 0f;
	}

	void LateUpdate()
	{
		if (shake == null)
			return;
		Restore();
		elapsed += Time.deltaTime;
		if (elapsed >= shake.duration)
		{
			shake = null;
			return;
		}
		float wave = Mathf.Sin(elapsed * Frequency) * (1f - elapsed / shake.duration);
		offset = shake.amplify * wave;
		tilt = Quaternion.Euler(shake.rotationAmplify * wave * 0.1f);
		transform.localPosition += offset;
		transform.localRotation = transform.localRotation * tilt;
	}

	void Restore()
	{
		transform.localPosition -= offset;
		transform.localRotation = transform.localRotation * Quaternion.Inverse(tilt);
		offset = Vector3.zero;
		tilt = Quaternion.identity;
	}
}
