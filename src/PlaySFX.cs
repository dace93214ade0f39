using UnityEngine;

/// <summary>
/// Plays the named sound effect through the audio manager on this object's AudioSource: on start
/// and on each later enable while autoPlay is set, or when Play is called.
/// </summary>
public class PlaySFX : MonoBehaviour
{
	public string audioName;
	public bool autoPlay = true;
	public bool loop = false;

	private AudioSource source;
	private bool started;

	void Start()
	{
		// Start runs after every Awake, so a parent that turns autoPlay off in its Awake is seen.
		started = true;
		if (autoPlay)
			Play();
	}

	void OnEnable()
	{
		if (started && autoPlay)
			Play();
	}

	public void Play()
	{
		if (string.IsNullOrEmpty(audioName))
			return;

		if (source == null)
		{
			source = GetComponent<AudioSource>();
			if (source == null)
				source = gameObject.AddComponent<AudioSource>();
		}
		source.clip = AudioClipCache.GetAudioClip(audioName);
		if (source.clip != null)
			Global.audioMgr.PlaySFX(source, loop);
	}

	public void Stop()
	{
		if (source != null)
			source.Stop();
	}
}
