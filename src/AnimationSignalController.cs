/*
 * Drives per-frame signal dispatch for one animation controller. Init or
 * InitWithAnimationSignalKey must run first: it registers the controller's signal data under a key
 * with the global data manager, then fetches the timeline stored for that key. UpdateTimeLine then
 * runs each frame, passing the previous clip name and time by reference so the timeline fires only
 * the keyframes crossed since the last call.
 */
using UnityEngine;

/// <summary>
/// Animation Signal Controller
/// </summary>
public class AnimationSignalController
{
	AnimationSignalTimeline timeline;
	AnimationController aniCtrl;
	
	// animation
	string preAniName = string.Empty;
	/// <summary>
	/// Starting below zero lets a keyframe at time 0 fire on the first check, since the timeline
	/// fires a keyframe only when preTime &lt; EventTime.
	/// </summary>
	float preAniTime = ResetValue_PreAniTime;
	public static readonly float ResetValue_PreAniTime = -1;

	/// <summary>
	/// AnimationSignalKey에 해당하는 Timeline을 등록하고 가져온다.
	/// </summary>
	/// <param name="_aniCtrl"></param>
	/// <param name="_aiAnimationSignalKey"></param>
	public void InitWithAnimationSignalKey( AnimationController _aniCtrl, int _aiAnimationSignalKey ) {
		// If the key is already registered, this call does nothing, and the timeline fetched next
		// is the one built earlier for that key.
		Global.AnimationSignalDataMgr.RegistEvent( _aiAnimationSignalKey, _aniCtrl );
		aniCtrl = _aniCtrl;
		timeline = Global.AnimationSignalDataMgr.GetTimeline( _aiAnimationSignalKey );
	}

	public void Init( AnimationController _aniCtrl, AI _ai )
	{
		if ( _ai == null )
		{
			Debug.LogError( "[ERROR] AnimationSignalController, _ai is null", LogFilter.SYSTEM );
		} 
		else
		{
			InitWithAnimationSignalKey( _aniCtrl, _ai.AnimationSignalKey );
		}
	}

	public void UpdateTimeLine()
	{
		if ( aniCtrl == null ) {
			return;
		}

		if ( timeline == null ) {
			return;
		}

		// Frames with a zero time scale are skipped and preAniTime stays unchanged.
		if ( LevelManager.IsTimeScaleZero() ) {
			return;
		}

		timeline.UpdateTimeLine( aniCtrl, ref preAniName, ref preAniTime );
	}
}
