/*
 * Sets up a boss AI from its data and gates its skill use. InitStates builds the idle, targeted,
 * hit and die states from whichever data scripts are non-empty, then applies scale, texture and
 * level links before entering idle. UseSkill rejects the request unless the boss can act, picks
 * the closest target when it has none, lets SkillSelector replace the skill index, and only then
 * fires the skill. The serializable classes describe boss phases made of a time condition, a
 * message ID and attack patterns built from per-skill rates.
 */
using UnityEngine;

[System.Serializable]
public class BossUseSkillRate
{
	public string skillName;    // 스킬 이름
	public int rate;            // 스킬이 나올 확률
}

[System.Serializable]
public class BossSkillPattern
{
	public BossUseSkillRate[] useSkillRates;    // 스킬 분별 확률
}

[System.Serializable]
public class BossPhase
{
	public float timeCondition;
	public string phaseMessageID;
	public BossSkillPattern[] attackPatterns;
	/// <summary>
	/// Serialized but hidden in the Inspector, so it keeps its value without being edited there.
	/// </summary>
	[HideInInspector] public int currentPatternIdx;
}

public class AIBoss : AI
{
	public BossPhase[] bossAttackPhases = null;

	protected override void InitStates()
	{
		if( 0 < this.data.idleScript.Length ) idleState = this.CreateState( "Idle", this.data.idleScript );
		if( 0 < this.data.targetedScript.Length ) targetedState = this.CreateState( "Targeted", this.data.targetedScript );
		if( 0 < this.data.hitScript.Length ) hitState = this.CreateState( "Hit", this.data.hitScript );
		if( 0 < this.data.dieScript.Length ) dieState = this.CreateState( "Die", this.data.dieScript );

		// Each state is initialised only after all four have been created, and only if its script
		// existed.
		if( null != this.idleState ) this.idleState.Init();
		if( null != this.targetedState ) this.targetedState.Init();
		if( null != this.hitState ) this.hitState.Init();
		if( null != this.dieState ) this.dieState.Init();


		// Dividing the agent and controller sizes by the scale cancels the transform scale, so
		// their world size stays as authored: scale 2 turns radius 0.5 into 0.25, and the doubled
		// transform brings it back to 0.5.
		if( 1.0f != this.data.scale )
		{
			this.GetRootGameObjectTransform().localScale = new Vector3( this.data.scale, this.data.scale, this.data.scale );

			this.navAgent.radius /= this.data.scale;
			
			var charCtrl = this.GetRootGameObject().GetComponent<CharacterController>();
			charCtrl.radius /= this.data.scale;
			charCtrl.height /= this.data.scale;
			// The controller's centre is forced onto the vertical axis, so any x or z offset is
			// dropped.
			charCtrl.center = new Vector3( 0.0f, charCtrl.center.y / this.data.scale, 0.0f );
		}

		if( null != this.data.texture )
		{
			// Every skinned renderer under the root gets the data texture through .material, which
			// gives each renderer its own material instance.
			var renderers = this.GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach( SkinnedMeshRenderer renderer in renderers )
			{
				renderer.material.mainTexture = this.data.texture;
			}
		}

		if( false == this.IsPlayer() )
		{
			GameObject[] linkGameObjects = LevelData.GetLinkData( this.GetRootGameObject() );
			if( null != linkGameObjects )
			{
				this.linkedObjects = linkGameObjects;
			}
		}

		this.GotoIdleState();
	}
	
	public override bool UseSkill( int skillIndex, bool byClickSkill = false )
	{
		if(this.IsDead()) return false;
		if(this.IsMovable() == false) return false;
		if(skillManager.IsUseable(skillIndex) == false) return false;
		// A request for the skill already in use is refused, so repeated calls do not restart it.
		if(skillManager.GetUsingSkillIndex() == skillIndex) return false;

		if(targetObject.IsNull())
		{
			targetObject = FindClosestTarget();
			LevelUIManager.Instance.SetMonsterTarget(targetObject);
		}

		// The selector may swap the requested index, so the skill actually fired can differ from
		// skillIndex.
		skillIndex = SkillSelector.ChangeSkillBySkillSelector(this, skillIndex);

		skillManager.UseSkill(skillIndex, false, true);
		return true;
	}
}
