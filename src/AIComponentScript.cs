/*
 * Lets a script build phases in code into its own AIComponent.
 */
using UnityEngine;

public class AIComponentScript : MonoBehaviour
{
	[HideInInspector]
	protected AIComponent comp = new AIComponent();

	protected AIPhase AddPhase()
	{
		AIPhase phase = new AIPhase();
		comp.phaseList.Add(phase);
		return phase;
	}
}
