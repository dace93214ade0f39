/*
 * Serializable value struct with one count, numActiveSlot, which defaults to 0.
 */
using System;


namespace Monster
{
	[Serializable]
	public struct LevelPlayerSsData
	{
		public int numActiveSlot;
	}
}
