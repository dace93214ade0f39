/*
 * Runs an AI's appearance animation as a state. Enabling hides the HP bar, takes the AI off
 * targeting, turns collision off and plays the appear animation; Update waits until it stops, then
 * Stop restores those settings through Cancel and moves to idle or the targeted state chosen by
 * SetNextState.
 */
using UnityEngine;

public class Appearance : State
{
	public override STATETYPE StateType { get { return STATETYPE.APPEARANCE; } }
	
	private bool renderable;
	private bool playing;
    private NextState nextState;

    /// <summary>
    /// Read by Stop once the animation ends; defaults to Idle.
    /// </summary>
    public enum NextState
    {
        Idle,
        TargetedState,
    }

	private void OnEnable()
	{
		ai.ShowHPBar(false);
		ai.IsTargetOff = true;
		ai.aniCtrl.Play(ai.data.regenData.appearAni, false);
		ai.EnableCollision(false,true);
		
		playing = true;
		
		if(!LevelPlayData.IsMulti() && ai.data.regenData != null && string.IsNullOrEmpty(ai.data.regenData.appearSpeech) == false)
		{
			BubbleTextManager.Instance.ShowBubbleText(ai, Localization.Get(ai.data.regenData.appearSpeech), 3.0f, 0f);
		}

	}

	private void OnDisable()
	{
		// Makes the model visible if the state is disabled before the first Update did so.
		if(playing && !renderable)
		{
			CommonUtil.SetRenderable(ai.GetRootGameObject(), true);
			renderable = true;
		}
		Stop(true);
	}

	private void Update()
	{
		if(!ai.aniCtrl.IsPlaying(ai.data.regenData.appearAni))
		{
			Stop();
		}
		
		if(!renderable)
		{
			CommonUtil.SetRenderable(ai.GetRootGameObject(), true);
			renderable = true;
		}
	}

    private void Stop(bool disable=false)
    {
        if(!playing)
        {
            return;
        }
        Cancel();

		playing = false;
		
		// When called from OnDisable, the settings are restored but no state change is requested.
		if(!disable && ai != null)
		{
			if(nextState == NextState.TargetedState)
			{
				ai.GotoTargetedState(TargetObject.NULL);
			}
			else
			{
				ai.GotoIdleState(false);
			}
		}
		
    }

    public void Cancel()
    {
        if (playing && ai != null)
        {
			ai.ShowHPBar(true);
			ai.EnableCollision(true,true);
			ai.IsTargetOff = false;
        }
    }

    public void SetNextState(NextState _nextState)
    {
        nextState = _nextState;
    }


}
