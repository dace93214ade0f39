using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// AnimationSignalTimeline
/// 
/// Animation Clip 이름별로 AnimationSignalTrack을 갖는다.
/// 
/// Animation Clip과 Animation Signaltrack Class가 1대1 매칭 됨.
/// 
/// </summary>
public class AnimationSignalTimeline
{
	Dictionary<string, AnimationSignalTrack> tableData = new Dictionary<string, AnimationSignalTrack>();



	public AnimationSignalTimeline()
	{
	}

	public void Sort()
	{
		Dictionary<string, AnimationSignalTrack>.Enumerator iter = tableData.GetEnumerator();
		while ( iter.MoveNext() ) {
			iter.Current.Value.Sort();
		}
	}

	public void AddTrack( string aniName, AnimationSignalTrack track )
	{
		tableData.Add( aniName, track );
	}

	public AnimationSignalTrack GetTrack( string aniName )
	{
		if ( tableData.ContainsKey( aniName ) ) { 
			return tableData[aniName];
		}

		return null;
	}


	public void UpdateTimeLine( AnimationController aniCtrl, ref string preAniName, ref float preTime )
	{
		if ( aniCtrl == null ) {
			return;
		}

		AnimationState curAniState = aniCtrl.CurAnimationState;
		string curAniStateName = aniCtrl.CurAnimationStateName;

		// null이면 Lobby용 AnimationState를 사용한다.
		if ( curAniState == null ) {
			curAniState = aniCtrl.GetAnimationStateForLobby();
			// A lobby state with no clip would throw here.
			curAniStateName = ( curAniState != null ) ? curAniState.clip.name : string.Empty;
		}


		// AnimationState가 없거나 재생 중이 아닌 경우
		if ( curAniState == null || !aniCtrl.IsPlaying( curAniStateName ) ) {
			// Animation State는 없는데 preAniName은 지정되어 있는 경우.
			// 애니메이션이 Stop 됐을 수도 있으니 한번 체크해준다.
			if ( !string.IsNullOrEmpty( preAniName ) ) {
				OnAnimationStopped( aniCtrl, preAniName, ref preTime );
			}
			return;
		}

		if ( curAniState.clip == null ) {
			return;
		}

		// 체크하는 애니메이션이 다르면 preTime 초기화.
		if ( !preAniName.Equals( curAniStateName ) ) {
			preAniName = curAniStateName;
			preTime = AnimationSignalController.ResetValue_PreAniTime;
		}

		float time = curAniState.time;

		CheckTimeline( aniCtrl, curAniState, curAniStateName, ref preTime, time );
	}



	// 애니메이션이 끝났을 때에도 이벤트가 호출 되도록 한다.
	// 몬스터 죽음 애니메이션 시그날 처리용
	public void OnAnimationStopped( AnimationController aniCtrl, string curAniName, ref float preTime )
	{
		if ( aniCtrl == null ) {
			return;
		}

		AnimationState aniState = aniCtrl.GetAnimationState( curAniName );
		if ( aniState == null ) {
			return;
		}

		CheckTimeline( aniCtrl, aniState, curAniName, ref preTime, aniState.length );
	}



	void CheckTimeline( AnimationController aniCtrl, AnimationState aniState, string curAniName, ref float preTime, float curTime )
	{
		AnimationSignalTrack track = GetTrack( curAniName );
		if ( track == null ) {
			return;
		}

		int frameCount = track.keyFrameList.Count;
		if ( frameCount <= 0 ) {
			return;
		}

		// Reduces a looped time into one cycle, e.g. length 2, time 5.5, normalizedTime 2.75 gives
		// 5.5 - 2 * 2 = 1.5.
		if ( curTime > aniState.length ) {
			curTime -= Mathf.Floor( aniState.normalizedTime ) * aniState.length;
		}

		// 시간 역행
		if ( preTime > curTime ) {
			preTime = AnimationSignalController.ResetValue_PreAniTime;
		}


		for ( int frameIndex = 0; frameIndex < frameCount; frameIndex++ ) {
			AnimationSignalTrack.KeyFrame keyFrame = track.keyFrameList[frameIndex];
			
			// 현재 Time이 이벤트 시간 안 됐으면 break;
			if ( curTime < keyFrame.EventTime ) {
				// Relies on ascending EventTime order from Sort.
				break;
			}
			// 이전 time보다 keyFrame의 이벤트 시간이 크면 호출한다.
			else if ( preTime < keyFrame.EventTime ) {
				// 이벤트 호출.
				for ( int signalIndex = 0; signalIndex < keyFrame.signalList.Count; signalIndex++ ) {
					AnimationSignalTrack.KeyFrame.Signal signal = keyFrame.signalList[signalIndex];
					aniCtrl.OnAnimationEventByTimeline( signal );
				}
			}
		}

		// 이전 프레임의 time 정보 저장
		preTime = curTime;
	}
}
