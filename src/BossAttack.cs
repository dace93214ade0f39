/*
 * While level updates are off, this boss attack state returns the boss to idle and disables
 * itself.
 */
using UnityEngine;

public class BossAttack : State
{
	private AIBoss bossAI = null;

	public override STATETYPE StateType { get { return STATETYPE.BOSSATTACK; } }

	void OnEnable()
	{
		this.bossAI = this.ai as AIBoss;
	}

	void Update()
	{
		if( false == LevelManager.Instance.IsUpdateEnabled() )
		{
			this.bossAI.GotoIdleState();
			this.enabled = false;
			return;
		}

		if(this.bossAI.skillManager.IsUsingSkill()) return;
	}
}
