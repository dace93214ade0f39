/*
 * Serializable movement settings for a skill over a frame range. Movement counts as enabled when
 * either speed is nonzero or toTarget is set.
 */
using UnityEngine;

[System.Serializable]
public class SkillMoveData
{
	public bool toTarget = false;
	public float toTargetPivotZ = 0f;
	public float speed = 0f;
	public float xSpeed = 0f;
	public float startFrame = 0f;
	public float endFrame = 0f;
	public float duration {
		get { return endFrame - startFrame; }
	}

	public bool IsMoveEnable()
	{
		return speed != 0f || xSpeed != 0f || toTarget;
	}
}
