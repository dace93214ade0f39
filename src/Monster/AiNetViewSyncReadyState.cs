/*
 * Three ordered states, 0 to 2; a zeroed field reads as SyncNotReady.
 */
namespace Monster
{
	public enum AiNetViewSyncReadyState
	{
		SyncNotReady,
		SyncNotReadyWaiting,
		SyncReady,
	}
}
