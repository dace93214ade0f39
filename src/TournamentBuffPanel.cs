/*
 * Shows ability icons for the tournament buffs tied to a vote count, which it reads from
 * Global.db. The other two overloads find the vote count from a bracket slot or from an alliance
 * id, use 0 when no alliance data is found, and then call SetData(int).
 */
using UnityEngine;

public class TournamentBuffPanel : MonoBehaviour
{
	public AbilityIcon[] icons;

	public void SetData(int voteCount)
	{
		var list = Global.db.GetTournamentBuffList(voteCount);

		for(int i = 0; i < icons.Length; i++)
		{
			// An icon is shown only when the list has an entry at its index with a non-zero group
			// id. List entries beyond icons.Length are ignored.
			if(i < list.Count && list[i].abiilityGroupId != 0)
			{
				icons[i].gameObject.SetActive(true);
				icons[i].SetData(list[i].abiilityGroupId);
			}
			else
			{
				icons[i].gameObject.SetActive(false);
			}
		}

		// An empty list hides the whole panel.
		gameObject.SetActive(list.Count > 0);	
	}

	public void SetData(TOURNAMENT_ROUND round, int seedNo)
	{
		var voteCount = 0;
		var data = Global.tournament.GetAllianceData(round, seedNo);
		if(data != null)
		{
			voteCount = data.voteCount;
		}
		SetData(voteCount);
	}

	public void SetDataWithAllianceId(long allianceId)
	{
		var voteCount = 0;
		var data = Global.tournament.GetAllianceData(allianceId);
		if(data != null)
		{
			voteCount = data.voteCount;
		}
		SetData(voteCount);
	}
}
