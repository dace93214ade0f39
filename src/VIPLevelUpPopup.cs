/*
 * Shows the player's VIP level and lists that level's benefit names one per line, each localized
 * from "VIP_" plus its group id. The level maps to vipList index level minus one; an index out of
 * range, such as for level 0, leaves benefitLabel unchanged.
 */
using UnityEngine;
using System.Text;

public class VIPLevelUpPopup : PopupBase
{
	public UILabel levelLabel;
	public UILabel benefitLabel;

	public override void Show ()
	{
		base.Show();

		levelLabel.text = Global.me.vipSystem.Level.ToString ();

		int index = Global.me.vipSystem.Level - 1;
		if(index < Global.db.vipList.Count && index >= 0)
		{
			VIPData data = Global.db.vipList[index];

			StringBuilder builder = new StringBuilder();
			var enumerator = data.benefitTable.GetEnumerator();
			while(enumerator.MoveNext())
			{
				var pair = enumerator.Current;
				var list = pair.Value;
				
				for(int i = 0, max = list.Count; i < max; i++)
				{
					builder.Append(Localization.Get("VIP_" + list[i].abilityGroupData.groupId)).Append("\n");
				}
			}

			benefitLabel.text = builder.ToString ();
		}
	}
}
