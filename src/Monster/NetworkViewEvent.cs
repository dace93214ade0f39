/*
 * A single event value, OnRestoreObject, fixed explicitly at 0.
 */
using UnityEngine;

namespace Monster
{
	public enum NetworkViewEvent
	{
		OnRestoreObject = 0,
	}
}
