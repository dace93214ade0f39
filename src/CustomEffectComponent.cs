using UnityEngine;

/// <summary>
/// One effect instance: plays a copy of its prefab under itself for a few seconds. An effect in
/// world rotation follows its parent's position (plus addtionalPos) without turning with it.
/// </summary>
public class CustomEffectComponent : MonoBehaviour
{
	const float PlayTime = 3f;

	public GameObject prefab;
	public bool autoPlay = true;
	[HideInInspector] public bool worldRotation;
	[HideInInspector] public Transform parantTrfm;
	[HideInInspector] public Vector3 addtionalPos;
	[HideInInspector] public EffectData effectData;

	GameObject instance;
	float remainTime;
	bool lowOption;

	void Start()
	{
		if (autoPlay && remainTime <= 0f)
			Play();
	}

	public void Play(System.Action onPlay = null)
	{
		if (instance == null && prefab != null)
		{
			instance = Spawner.Spawn(prefab, transform.position, transform.rotation);
			instance.transform.parent = transform;
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localRotation = Quaternion.identity;
		}
		if (instance != null)
		{
			instance.SetActive(true);
			if (!lowOption)
			{
				ParticleSystem[] particles = instance.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < particles.Length; i++)
					particles[i].Play();
			}
		}
		remainTime = PlayTime;
		if (onPlay != null)
			onPlay();
	}

	public void Stop()
	{
		remainTime = 0f;
		if (instance != null)
			instance.SetActive(false);
	}

	public bool IsPlaying()
	{
		return remainTime > 0f;
	}

	/// <summary>
	/// Low quality: the particles stay still, only the effect object shows.
	/// </summary>
	public void OnLowOption()
	{
		lowOption = true;
	}

	public bool HasMaterialEffect()
	{
		return effectData != null && (!string.IsNullOrEmpty(effectData.MaterialPath) || effectData.HasNodeMaterialList());
	}

	void LateUpdate()
	{
		if (remainTime <= 0f)
			return;
		if (worldRotation && parantTrfm != null)
			transform.position = parantTrfm.position + addtionalPos;
		remainTime -= Time.deltaTime;
		if (remainTime <= 0f)
			Stop();
	}
}
