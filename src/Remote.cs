/*
 * A state whose only addition is reporting its type as REMOTE.
 */
using UnityEngine;

public class Remote : State
{
	public override State.STATETYPE StateType 
	{
		get
		{
			return State.STATETYPE.REMOTE;
		}
	}
}
