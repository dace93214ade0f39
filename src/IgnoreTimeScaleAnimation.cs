using UnityEngine;

/// <summary>
/// Keeps the Animation on its object running in real time while the game's time scale slows or
/// stops it, as in the skill preview.
/// </summary>
public class IgnoreTimeScaleAnimation : MonoBehaviour
{
	Animation ani;

	void Awake()
	{
		ani = GetComponent<Animation>();
	}

	void Update()
	{
		float lag = Time.unscaledDeltaTime - Time.deltaTime;
		if (ani == null || lag == 0f)
			return;

		foreach (AnimationState state in ani)
		{
			if (state.enabled)
				state.time += lag * state.speed;
		}
		ani.Sample();
	}
}
