/*
 * Read-only outcome of one test: its state, names, id, duration, message, logs, stack trace and
 * flags, all exposed as getters.
 */
using UnityTest;

public interface ITestResult
{
	TestResultState ResultState
	{
		get;
	}

	string Message
	{
		get;
	}

	string Logs
	{
		get;
	}

	bool Executed
	{
		get;
	}

	string Name
	{
		get;
	}

	string FullName
	{
		get;
	}

	string Id
	{
		get;
	}

	bool IsSuccess
	{
		get;
	}

	double Duration
	{
		get;
	}

	string StackTrace
	{
		get;
	}

	bool IsIgnored
	{
		get;
	}
}
