/*
 * Four notification modes, with None at 0.
 */
using UnityEngine;

public enum PoolItemNotificationType
{
	None,
	Interface,
	SendMessage,
	BroadcastMessage
}
