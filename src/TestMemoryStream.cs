/*
 * Disposable test object holding a byte buffer. Its static tests allocate 1048576 bytes and then
 * call Crash, which throws NullReferenceException by calling a method through a null reference.
 * Each test catches and ignores the exception.
 */
using System;
using UnityEngine;


public class TestMemoryStream : IDisposable
{
	private byte[] mBuffer;

	public TestMemoryStream()
	{
		mBuffer = new byte[0];
	}

	public TestMemoryStream(int capacity)
	{
		mBuffer = new byte[capacity];
	}

	public void Crash()
	{
		TestMemoryStream n = null;

		n.Crash();
	}

	public void Dispose()
	{
		mBuffer = null;
	}

	public static void Test1()
	{
		try
		{
			// The using block runs Dispose, which drops the buffer, before the catch runs; Test2
			// and Test3 never call Dispose.
			using(var stream = new TestMemoryStream(1048576)) // allocating 1MB memory
			{
				stream.Crash();
			}
		}
		catch(Exception)
		{
		}
	}

	public static void Test2()	//leak
	{
		try
		{
			var stream = new TestMemoryStream(1048576);
			stream.Crash();
		}
		catch(Exception)
		{
		}
	}

	public static void Test3()	//memory not freed
	{
		try
		{
			var stream = new TestMemoryStream(1048576);
		}
		catch(Exception)
		{
		}
	}
}
