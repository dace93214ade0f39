/*
 * Keeps one timeline per signal key, built from the first controller registered with that key.
 * RegistEvent groups the controller's signal data by animation name into tracks, adds each entry
 * as a keyframe, sorts every track, and stores the timeline. Later registrations with the same key
 * return early, so until the key is removed the timeline holds only the first controller's data.
 * GetTimeline returns null for unknown keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationSignalDataManager
{
	/// <summary>
	/// Data
	///		AnimationSignalKey별 Timeline
	/// </summary>
	Dictionary<int, AnimationSignalTimeline> tableEventData = new Dictionary<int, AnimationSignalTimeline>(); 




	public void RemoveRegistedEventAll()
	{
		tableEventData.Clear();
	}

	public AnimationSignalTimeline GetTimeline( int aiAnimationSignalKey )
	{
		if ( tableEventData.ContainsKey( aiAnimationSignalKey ) )  {
			return tableEventData[aiAnimationSignalKey];
		}

		return null;
	}
	

	bool IsRegisted(int aiAnimationSignalKey) {
		if ( GetTimeline( aiAnimationSignalKey ) != null )  {
			return true;
		}

		return false;
	}




	// AnimationController가 갖는 AnimationSignalData 등록.
	public void RegistEvent( int aiAnimationSignalKey, AnimationController aniCtrl )
	{
		// With a null controller, nothing is stored, so GetTimeline returns null for this key and
		// UpdateTimeLine does nothing.
		if ( aniCtrl == null ) {
			Debug.LogError( "[ERROR] RegistEvent, Animation Controller is null", LogFilter.SYSTEM );
			return;
		}

		// 이미 등록 되어 있으면 넘어간다.
		if ( IsRegisted( aiAnimationSignalKey ) ) {
			return;
		}
		
		AnimationSignalTimeline timeline = new AnimationSignalTimeline();

		int signalDataCount = aniCtrl.signalDataList.Length;
		for ( int i = 0; i < signalDataCount; i++ ) {
			AnimationSignalData aniSignalData = aniCtrl.signalDataList[i];

			// For example, entries named "Attack", "Attack" and "Die" give two tracks, with two
			// keyframe adds on the "Attack" track.
			AnimationSignalTrack track = timeline.GetTrack( aniSignalData.aniName );
			if ( track == null ) {
				track = new AnimationSignalTrack();
				track.Init( aniSignalData.aniName );
				timeline.AddTrack( aniSignalData.aniName, track );
			}

			track.AddKeyFrame( aniSignalData, aniCtrl.ResName );
		}

		// CheckTimeline stops at the first keyframe later than the current time, so it relies on
		// keyframes being ordered by EventTime.
		timeline.Sort();

		tableEventData.Add( aiAnimationSignalKey, timeline );
	}

	public void RemoveRegistedEvent(int aiAnimationSignalKey)
	{
		if ( tableEventData.ContainsKey( aiAnimationSignalKey ) )
		{
			tableEventData.Remove( aiAnimationSignalKey );
		}
	}
}
