/*
 * Serializable rotation settings for a skill over a frame range. Verify adds problems to a shared
 * builder: a negative duration, or a frame range set while rotation is off. Rotation is on for
 * toTarget, for a nonzero angle with Rotate or RotateAngleValue, or for either target-side type
 * whatever the angle.
 */
using UnityEngine;
using System.Text;

[System.Serializable]
public class SkillRotateData
{
	public bool toTarget = false;
	public SkillRotateType type = SkillRotateType.Rotate;
	public float angle = 0f;
	public float angleSpeedMax = 0f;
	public float startFrame = 0f;
	public float endFrame = 0f;
	public float duration {
		get { return endFrame - startFrame; }
	}

	public void Verify(string tag, ref System.Text.StringBuilder sb) {
		if (duration < 0f) {
			// A newline goes before an entry only when the builder already holds text, so calls
			// with different tags build one list.
			if (sb.Length > 0) sb.Append("\n");
			sb.Append(string.Format("{0} duration < 0", tag));
		}
		if (!IsRotateEnable()) {
			if (startFrame != 0f || endFrame != 0f) {
				if (sb.Length > 0) sb.Append("\n");
				sb.Append(string.Format("{0} startFrame != 0 || endFrame != 0", tag));
			}
		}
	}
	public bool IsRotateEnable()
	{
		if (toTarget)
			return true;

		if (angle != 0f && (type == SkillRotateType.RotateAngleValue || type == SkillRotateType.Rotate))		// Use Rotate( = 0), Angle( = 1)
			return true;

		if (type == SkillRotateType.RotateTargetLeft || type == SkillRotateType.RotateTargetRight)
			return true;

		return false;
	}
}
