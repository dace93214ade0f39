/*
 * Declares a serializable X/Z rectangle given by min and max corners, and an enum of gimmick kinds
 * with None at zero.
 */
using System;
using UnityEngine;

[Serializable]
public struct GimmickCreateRange
{
	public float minX;
	public float minZ;
	public float maxX;
	public float maxZ;
}

public enum GIMMICK_TYPE : int
{
	None = 0,
	Meteor = 1,
	Slow = 2,
	Poison = 3,
	Flame = 4,
	Waterspout = 5,
	GiftBox = 6,
};
