namespace Monster
{
	/// <summary>
	/// Context of one view serialization: the time in ms, the view and the player it runs for.
	/// A view may set forcilyUseReliable while writing to send this frame reliably.
	/// </summary>
	public class NetworkMessageInfo
	{
		public readonly long timestampMs;
		public readonly MonNetworkView view;
		public readonly NetworkPlayer sender;

		public bool forcilyUseReliable;

		public NetworkMessageInfo(long timestampMs, MonNetworkView view, NetworkPlayer sender = null)
		{
			this.timestampMs = timestampMs;
			this.view = view;
			this.sender = sender;
		}
	}
}
