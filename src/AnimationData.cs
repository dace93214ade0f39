using System;

/// <summary>
/// A clip's playback speed, set on the character in the editor.
/// </summary>
[Serializable]
public class AnimationData
{
	public string aniName = string.Empty;
	public float speed = 1f;
}
