/*
 * Disposable test stub whose Crash throws NullReferenceException and whose Dispose does nothing.
 */
using System;
using UnityEngine;

public class TestStream : IDisposable
{
    public void Crash()
	{
		TestStream n = null;

		n.Crash();
	}

	public void Dispose()
	{
	}
}
