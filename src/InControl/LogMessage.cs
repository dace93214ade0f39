/*
 * Log entry that pairs message text with an info, warning or error type.
 */
namespace InControl
{
	public enum LogMessageType
	{
		Info = 0,
		Warning = 1,
		Error = 2,
	}

	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}
}
