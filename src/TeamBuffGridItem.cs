/*
 * Shows a team set buff's icon and, while it is pressed, a tooltip with the buff's localized name
 * and ability text; OnRelease hides the tooltip.
 */
using UnityEngine;

public class TeamBuffGridItem : MonoBehaviour
{
	public UITexture icon;

	private TeamSetBuff teamSetBuff;
	private string buffName = null;
	private string desc = null;

	public void SetData(TeamSetBuff teamSetBuff)
	{
		if(teamSetBuff == null)
		{
			// A null buff leaves the previous buff and icon in place.
			return;
		}

		this.teamSetBuff = teamSetBuff;

		teamSetBuff.SetIcon(icon);
	}

	void UpdateToolTip()
	{
		// The name and description are built once and cached; an empty result is rebuilt on the
		// next press.
		if(string.IsNullOrEmpty(desc))
		{
			buffName = Localization.Get("TEAM_SET_BUFF_" + teamSetBuff.id);

			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			
			// Reads at most three abilities and stops at the first ID_NULL.
			for(int i=0; i<3; ++i)
			{
				ABILITY id = teamSetBuff.abilities[i].Id;
				if(id == ABILITY.ID_NULL)
				{
					break;
				}

				Ability.ComposeAbilityDesc(id,
				                           teamSetBuff.abilities[i].Param,
				                           i, ref builder);
			}
			
			desc = builder.ToString();
		}
		
		Global.tooltip.Show(buffName, desc, transform.position.x, transform.position.y,
		                    50.0f, TextAnchor.UpperCenter, 0f, 0, null, 22);
	}
	
	public void OnPress()
	{
		UpdateToolTip();
	}
	
	public void OnRelease()
	{
		Global.tooltip.Hide();
	}
}
