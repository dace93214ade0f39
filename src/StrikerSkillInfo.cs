/*
 * Inspector-set position, delays, animation and effect for a striker skill. activeList is filled
 * only at runtime and is not serialized.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StrikerSkillInfo
{
	public Vector2 position;
	public float beforeDelay;
	public float afterDelay;
	public string aniName;
	public GameObject fx = null;

	[System.NonSerialized]
	[HideInInspector]
	public List<SkillStrikerData> activeList = null;
}
