// Stand-in for the TORRALOR anti-cheat library: the store of protected values, kept plainly in memory (values are never altered), and its exception log.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TORRALOR
{
	public static class CTorraLorWrapper
	{
		static readonly ConcurrentDictionary<long, long> slots = new ConcurrentDictionary<long, long>();
		static long lastHandle;

		internal static long CreateSlot()
		{
			long handle = Interlocked.Increment(ref lastHandle);
			slots[handle] = 0;
			return handle;
		}

		// Finalizers release handles on their own thread, hence the concurrent store.
		internal static void ReleaseSlot(long handle)
		{
			slots.TryRemove(handle, out _);
		}

		/// <summary>The library scrambles the copy kept in the object's own field; the stand-in keeps it as it is.</summary>
		public static long getXorValue(long value) { return value; }

		public static long getnvl(long handle) { return slots[handle]; }
		public static void setnvl(long handle, long value) { slots[handle] = value; }
		public static float getfvl(long handle) { return BitConverter.Int32BitsToSingle((int)slots[handle]); }
		public static void setfvl(long handle, float value) { slots[handle] = BitConverter.SingleToInt32Bits(value); }

		public static void LogException(Exception e)
		{
			UnityEngine.Debug.LogException(e);
		}

		// Typed access to the value of TorraLorInt and TorraLorFloat, as their callers use it.
		public static int Get(this TorraLorInt v) { return v.value; }
		public static int get(this TorraLorInt v) { return v.value; }
		public static void Set(this TorraLorInt v, int value) { v.value = value; }
		public static void set(this TorraLorInt v, int value) { v.value = value; }
		public static float Get(this TorraLorFloat v) { return v.value; }
		public static float get(this TorraLorFloat v) { return v.value; }
		public static void Set(this TorraLorFloat v, float value) { v.value = value; }
		public static void set(this TorraLorFloat v, float value) { v.value = value; }
	}
}
