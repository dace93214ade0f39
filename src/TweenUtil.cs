using UnityEngine;

/// <summary>
/// Starts NGUI tweens on a GameObject from code. Each call reuses the tween of that kind already on
/// the object, restarts it from the start and plays it once.
/// </summary>
public static class TweenUtil
{
	public static TweenPosition AddTweenPosition(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f, EventDelegate onFinished = null)
	{
		TweenPosition tween = Prepare<TweenPosition>(go, duration, delay, onFinished);
		tween.from = from;
		tween.to = to;
		return Play(tween);
	}

	public static TweenAlpha AddTweenAlpha(GameObject go, float from, float to, float duration, float delay = 0f, EventDelegate onFinished = null)
	{
		TweenAlpha tween = Prepare<TweenAlpha>(go, duration, delay, onFinished);
		tween.from = from;
		tween.to = to;
		return Play(tween);
	}

	public static TweenScale AddTweenScale(GameObject go, Vector3 from, Vector3 to, float duration, float delay = 0f, EventDelegate onFinished = null)
	{
		TweenScale tween = Prepare<TweenScale>(go, duration, delay, onFinished);
		tween.from = from;
		tween.to = to;
		return Play(tween);
	}

	public static void PlayForwardChildrens(GameObject go)
	{
		UITweener[] tweens = go.GetComponentsInChildren<UITweener>(true);
		for (int i = 0; i < tweens.Length; ++i)
		{
			tweens[i].ResetToBeginning();
			tweens[i].PlayForward();
		}
	}

	/// <summary>
	/// Removes every tween on the object, so none of them runs on or calls its finish handlers.
	/// </summary>
	public static void ClearTweens(GameObject go)
	{
		UITweener[] tweens = go.GetComponents<UITweener>();
		for (int i = 0; i < tweens.Length; ++i)
		{
			tweens[i].onFinished.Clear();
			tweens[i].enabled = false;
			Object.Destroy(tweens[i]);
		}
	}

	static T Prepare<T>(GameObject go, float duration, float delay, EventDelegate onFinished) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
			tween = go.AddComponent<T>();

		tween.style = UITweener.Style.Once;
		tween.duration = duration;
		tween.delay = delay;
		tween.onFinished.Clear();
		if (onFinished != null)
			tween.onFinished.Add(onFinished);
		return tween;
	}

	static T Play<T>(T tween) where T : UITweener
	{
		tween.ResetToBeginning();
		tween.PlayForward();
		return tween;
	}
}
