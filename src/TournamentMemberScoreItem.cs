/*
 * Shows one row of paired member scores, the member's side and the opponent's side. Each slot is
 * hidden when its member is null.
 */
using System;
using UnityEngine;

public class TournamentMemberScoreData
{
	public TournamentMemberData member;
	public TournamentMemberData opponentMember;
}

[Serializable]
public class TournamentMemberScoreSlot
{
	public GameObject root;
	public UILabel nick;
	public UILabel score;
}

public class TournamentMemberScoreItem : cUIScrollListBase
{
	// 참여 유저명
	public TournamentMemberScoreSlot slot;
	public TournamentMemberScoreSlot opponentSlot;

	public void SetData(TournamentMemberScoreData data)
	{
		SetData(slot, data.member);
		SetData(opponentSlot, data.opponentMember);
	}

	private void SetData(TournamentMemberScoreSlot slot, TournamentMemberData member)
	{
		// The visibility is set first, so a null member still hides a reused row's slot; its old
		// text stays in place but is not shown.
		slot.root.SetActive(member != null);
		if (member == null)
		{
			return;
		}
		slot.nick.text = member.nick;
		slot.score.text = member.accumPoint.ToString();
	}
}
