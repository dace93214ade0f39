/*
 * Works as a trigger volume. The first time the controlled hero, or an object the hero owns, is
 * inside it while control is enabled, it asks the boss appearance event to play for the master
 * boss, clears the move target and deactivates itself. On Awake it registers its object with that
 * event, if the level UI exists. In multiplayer, or when there is no master boss, nothing plays
 * and the check runs again on the next stay callback.
 */
using UnityEngine;

public class BossAppearanceTrigger : ParameterDictionary
{
	private bool played = false;

	void OnTriggerEnter( Collider other )
	{
		if( false == played )
		{
			if( false == LevelManager.Instance.isControlEnabled() )
			{
				return;
			}
			
			AI own_ai = LevelManager.Instance.GetActiveHeroAI();
			
			if( null != own_ai )
			{
				if( other.gameObject == own_ai.GetRootGameObject() || own_ai.IsMyOwn( other.gameObject ) )
				{
					if( PlayBossAppearanceEvent() )
					{
						LevelUIManager.Instance.SetMoveTarget( null, false );
						gameObject.SetActive( false );
						
						played = true;
					}
				}
			}
		}
	}
	
	void OnTriggerStay( Collider other )
	{
		// Repeats the entry check for as long as the hero stays inside, so a hero who entered
		// while control was disabled still fires the trigger once control returns.
		OnTriggerEnter( other );
	}

	bool PlayBossAppearanceEvent()
	{
		if ( LevelPlayData.IsMulti() )
		{
			return false;
		}
		
		AI boss_ai = LevelRoundData.Instance.GetMasterBossAI();
		
		if( boss_ai == null )
		{		
			return false;
		}
		
		BossAppearanceEvent appear_event = LevelUIManager.Instance.BossAppearanceEvent;
		
		if( null != appear_event )
		{
			appear_event.CheckToPlay( boss_ai );
		}

		// Returns true even when no event object exists, so the trigger is still used up.
		return true;
	}
	
	void Awake()
	{
		if( null == LevelUIManager.Instance )
		{
			return ;
		}
		
		BossAppearanceEvent appear_event = LevelUIManager.Instance.BossAppearanceEvent;
		
		if( null != appear_event )
		{
			appear_event.AddTrigger( gameObject );
		}
	}
}
