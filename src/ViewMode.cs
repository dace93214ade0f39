using UnityEngine;

/// <summary>
/// The battle's view mode: during auto-play the HUD fades out to leave the fight in view, and
/// fades back in on a touch. Each change is announced as UI_VIEWMODE with the target alpha as
/// "to".
/// </summary>
public static class ViewMode
{
	const float FADE_DURATION = 0.3f;

	/// <summary>
	/// Only a battle with its HUD has a view mode.
	/// </summary>
	public static bool EnableMode()
	{
		return LevelUIManager.Instance != null && LevelUIManager.Instance.hudMainCamera != null;
	}

	public static void FadeIn(bool show)
	{
		Fade(show ? 1f : 0f);
	}

	public static void FadeOut(bool show)
	{
		Fade(show ? 1f : 0f);
	}

	/// <summary>
	/// Tweens the HUD's outermost panels; panels inside them follow their parent's alpha.
	/// </summary>
	static void Fade(float to)
	{
		if (EnableMode())
		{
			UIPanel[] panels = LevelUIManager.Instance.hudMainCamera.GetComponentsInChildren<UIPanel>();
			for (int i = 0; i < panels.Length; ++i)
			{
				Transform parent = panels[i].transform.parent;
				if (parent != null && NGUITools.FindInParents<UIPanel>(parent.gameObject) != null)
					continue;
				TweenUtil.AddTweenAlpha(panels[i].gameObject, panels[i].alpha, to, FADE_DURATION);
			}
		}
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.UI_VIEWMODE, "to", to));
	}
}
