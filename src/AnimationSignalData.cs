using System;

/// <summary>
/// Signals set on a clip in the editor: the type, the frames it fires on (comma separated) and
/// its parameters.
/// </summary>
[Serializable]
public class AnimationSignalData
{
	public string aniName = string.Empty;
	public SIGNAL_TYPE signalType;
	public string signalFrames = string.Empty;
	public string signalParam = string.Empty;
	public string signalParam2 = string.Empty;
}
