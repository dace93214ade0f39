/*
 * Disables itself as soon as it is enabled and sends the AI to its targeted state.
 */
using UnityEngine;

public class BossHit : State
{
	public override STATETYPE StateType { get { return STATETYPE.BOSSHIT; } }

	void OnEnable()
	{
		this.enabled = false;
		ai.GotoTargetedState(ai.targetObject);
	}
}
