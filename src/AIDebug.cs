/*
 * Exposes the attached AI's battle status, or null when no AI is set.
 */
using UnityEngine;

public class AIDebug : MonoBehaviour
{
	public AI ai { get; set; }

	public BattleStatus battleStatus
	{
		get
		{
			if (ai == null)
				return null;
			return ai.status;
		}
	}
}
