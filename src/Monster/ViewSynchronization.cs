namespace Monster
{
	/// <summary>
	/// Use to define the synchronization method
	/// </summary>
	public enum ViewSynchronization
	{
		/// <summary>
		/// No synchronization
		/// </summary>
		Off,

		/// <summary>
		/// Alway full synchronization
		/// </summary>
		Reliable,

		/// <summary>
		/// Only send updates if the target was changed
		/// </summary>
		ReliableOnChnage,

		/// <summary>
		/// Sends every update without guaranteed delivery.
		/// </summary>
		Unreliable,

		/// <summary>
		/// Send if the target was changed. Reliability is not guaranteed.
		/// </summary>
		UnreliableOnChange,
	}
}
