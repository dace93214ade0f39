// Stand-in for the NMCrash crash reporter: reports nothing, it only logs what it is given.
using System;
using UnityEngine;

public static class NMCrash
{
	public static void Init(string gameCode, string appKey)
	{
		Debug.Log("[NMCrash] Init " + gameCode + " " + appKey);
	}

	public static void SetUserKey(string userKey)
	{
		Debug.Log("[NMCrash] SetUserKey " + userKey);
	}

	public static void SetMetadata(string[] keys, string[] values)
	{
		for (int i = 0; i < keys.Length && i < values.Length; i++)
			Debug.Log("[NMCrash] SetMetadata " + keys[i] + "=" + values[i]);
	}

	public static void LeaveBreadcrumb(string breadcrumb)
	{
		Debug.Log("[NMCrash] LeaveBreadcrumb " + breadcrumb);
	}

	public static void LogHandledException(Exception e)
	{
		Debug.Log("[NMCrash] LogHandledException " + e);
	}
}
