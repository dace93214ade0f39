/*
 * Pairs a stage id with the number of resets left for that stage.
 */
using UnityEngine;

public struct ResetClearCountLeftResult
{
	public int stageId;
	public int leftResetForStage;
}
