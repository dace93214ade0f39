/*
 * Stopwatch on DateTime.Now ticks: Check logs the seconds since construction, Begin or the last
 * Check, then restarts timing.
 */
using UnityEngine;
using System;

public class ElapseTime {

	long now;

	public ElapseTime()
	{
		now = System.DateTime.Now.Ticks;
	}

	public void Begin()
	{
		now = System.DateTime.Now.Ticks;
	}

	public void Check(string msg)
	{
		double dff = (System.DateTime.Now.Ticks - now)/10000000.0; // sec;

		Debug.LogError("[II] " + msg + " >> " + dff, LogFilter.SYSTEM);

		now = System.DateTime.Now.Ticks;
	}

}
