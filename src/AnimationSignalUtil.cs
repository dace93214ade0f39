using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts animation signals on the clips themselves as AnimationEvents, for when the server turns on
/// clip events instead of the signal timeline. A clip is shared by every character using the
/// model, so each clip gets the signals of one resource and target only once.
/// </summary>
public class AnimationSignalUtil
{
	static AnimationSignalUtil instance_;
	public static AnimationSignalUtil Instance
	{
		get
		{
			if (instance_ == null)
				instance_ = new AnimationSignalUtil();
			return instance_;
		}
	}

	private HashSet<string> addedKeys = new HashSet<string>();

	/// <summary>
	/// The events carry what AnimationController.OnAnimationEvent reads back: target * 100 + signal
	/// type as int, the skill step as float and "resName,param" as string. Frame and parameter
	/// parsing is the timeline's (AnimationSignalTrack), so both ways give the same signals.
	/// </summary>
	public void AddSignals(AnimationClip clip, AnimationSignalData data, string resName, SIGNAL_TARGET target)
	{
		if (clip == null || data == null || addedKeys.Contains(GetKey(clip, resName, target)))
			return;

		AnimationSignalTrack track = new AnimationSignalTrack();
		track.Init(data.aniName);
		track.AddKeyFrame(data, resName);

		for (int i = 0; i < track.keyFrameList.Count; ++i)
		{
			AnimationSignalTrack.KeyFrame keyFrame = track.keyFrameList[i];
			for (int j = 0; j < keyFrame.signalList.Count; ++j)
			{
				AnimationSignalTrack.KeyFrame.Signal signal = keyFrame.signalList[j];
				AnimationEvent evt = new AnimationEvent();
				evt.time = keyFrame.EventTime;
				evt.functionName = "OnAnimationEvent";
				evt.intParameter = (int)target * 100 + (int)signal.signalType;
				evt.floatParameter = (float)signal.signalStep;
				evt.stringParameter = signal.stringParam;
				clip.AddEvent(evt);
			}
		}
	}

	/// <summary>
	/// Called after all signal data of a character went in, so several entries for one clip are
	/// all added before the clip counts as done.
	/// </summary>
	public void SignalAdded(AnimationClip clip, string resName, SIGNAL_TARGET target)
	{
		if (clip != null)
			addedKeys.Add(GetKey(clip, resName, target));
	}

	/// <summary>
	/// The parameter of the index-th signal frame. A comma list with more than one entry gives one
	/// entry per frame (the last one repeats); a single value is used whole for every frame. A
	/// second parameter list is appended after a comma the same way.
	/// </summary>
	public static string GetParameter(string param, string param2, string[] split, string[] split2, int index)
	{
		string result = Pick(param, split, index);
		if (split2 != null && split2.Length > 0)
			result = result + "," + Pick(param2, split2, index);
		return result;
	}

	static string Pick(string whole, string[] split, int index)
	{
		if (split == null || split.Length <= 1)
			return whole;
		return split[Mathf.Min(index, split.Length - 1)];
	}

	static string GetKey(AnimationClip clip, string resName, SIGNAL_TARGET target)
	{
		return clip.GetInstanceID() + "," + resName + "," + (int)target;
	}
}
