// Stand-in for Unity Test Tools (namespace UnityTest): the result state of a test.
namespace UnityTest
{
	public enum TestResultState
	{
		Inconclusive,
		NotRunnable,
		Skipped,
		Ignored,
		Success,
		Failure,
		Error,
		Cancelled,
	}
}
