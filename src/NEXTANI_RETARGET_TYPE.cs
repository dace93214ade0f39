/*
 * Retarget choices; NotUse is 0, the default value.
 */
using UnityEngine;

public enum NEXTANI_RETARGET_TYPE
{
	NotUse,
	ClosestExcludeCurrentTarget,
	LongestExcludeCurrentTarget,
	RandomExcludeCurrentTarget
}
