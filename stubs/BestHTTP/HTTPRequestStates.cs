// Stand-in for the BestHTTP plug-in: the life cycle of an HTTPRequest; from Finished on, a request has ended.
namespace BestHTTP
{
	public enum HTTPRequestStates
	{
		Initial,
		Queued,
		Processing,
		Finished,
		Error,
		Aborted,
		ConnectionTimedOut,
		TimedOut,
	}
}
