/*
 * Nineteen RPC kinds numbered implicitly from 0, so RemoteUseSkill is 0 and RemoteGameOver is 18;
 * inserting a member shifts every later value.
 */
using UnityEngine;

namespace Monster
{
	public enum InGameRpc
	{
		RemoteUseSkill = 0,
		RemoteCancelSkill,

		RequestViewCcData,
		ResponseViewCcData,

		RemoteGiveDamage,
		RemoteGiveDamageGimmick,

		RemoteAddBuffWithGroupId,
		RemoteAddBuffWithGroupData,
		RemoteRemoveBuff,

		RemoteTagPlayer,
		RemoteLevelUp,
		RemoteDie,
		RemoteFakeDie,
		RemoteChatMacro,
		RemoteBossDamageWhenGameOver,
		RemoteStopSkill,
		RemoteUseAutoSkill,
		RemoteHudText,
		RemoteGameOver,
	}
}
