/*
 * Shows one attack record between two members. The attacker's slot gets the attack marker and a
 * success or fail mark taken from result.attackState, and the defender's slot has every marker
 * hidden. isAttckMemberOpponent decides which on-screen slot holds the attacker.
 */
using System;
using UnityEngine;

public class TournamentResultItemData
{
	public TournamentMemberData attackMember;
	public TournamentMemberData defenceMember;
	public TournamentResultData result;
	public bool isAttckMemberOpponent;
}

[Serializable]
public class TournamentResultUserItem
{
	public UILabel nick;
	public GameObject attack;
	public GameObject attackSuccess;
	public GameObject attackFail;
}

public class TournamentResultItem : cUIScrollListBase
{
	// 참여 유저명
	public TournamentResultUserItem item;
	public TournamentResultUserItem opponentItem;

	public void SetData(TournamentResultItemData data)
	{
		// When the opponent attacked, the attacker goes into opponentItem and the defender into
		// item, so each member stays in its own column.
		if(data.isAttckMemberOpponent)
			SetData(data, opponentItem, item);
		else
			SetData(data, item, opponentItem);
	}

	private void SetData(TournamentResultItemData data, TournamentResultUserItem attackItem, TournamentResultUserItem defenseItem)
	{
		attackItem.nick.text = data.attackMember.nick;
		defenseItem.nick.text = data.defenceMember.nick;

		var result = data.result;
		var state = result.attackState;

		attackItem.attackSuccess.SetActive(state == TOURNAMENT_MATCH_STATE.WIN);
		// NONE shows neither mark, and any state other than NONE or WIN, such as LOSE, shows the
		// fail mark.
		attackItem.attackFail.SetActive(state != TOURNAMENT_MATCH_STATE.NONE && state != TOURNAMENT_MATCH_STATE.WIN);

		defenseItem.attackSuccess.SetActive(false);
		defenseItem.attackFail.SetActive(false);

		attackItem.attack.SetActive(true);
		defenseItem.attack.SetActive(false);
	}
}
