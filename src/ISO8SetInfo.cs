/*
 * Fills a hero's ISO8 set panel with the set name line, an active or inactive label and a tooltip
 * holding the set buff description. While the ISO8 tutorial step is current, it skips the set item
 * check and shows set 2. Otherwise it uses the hero's own set id.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ISO8SetInfo : MonoBehaviour
{
	public UILabel setEffect;

	public UILabel setActivation;

	public Tooltip setTooltip;

	public void SetData(MyHeroInfo heroInfo)
	{
		if (heroInfo == null)
		{
			return;
		}
		if (!Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.ISO8))
		{
			List<ISO8SetSlotData> iso8SetItemList = heroInfo.GetISO8SetItemList(Global.me.inventory);
			if (iso8SetItemList == null)
			{
				return;
			}
		}
		int setId = (!Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.ISO8)) ? heroInfo.ISOSetId : 2;
		if (!Global.db.iso8SetTable.ContainsKey(setId))
		{
			return;
		}
		ISO8Set iso8Set = Global.db.iso8SetTable[setId];
		ISO8SetBuff iso8SetBuff = heroInfo.GetISO8SetBuff(Global.me.inventory);
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(Localization.Get("HERO_INFO_ISO8SET_EFFECT"));
		// The [FFC300] and [-] tags are NGUI color markup that tint only the set name.
		stringBuilder.Append("[FFC300] ");
		stringBuilder.Append(iso8Set.Name);
		stringBuilder.Append("[-]");
		this.setEffect.text = stringBuilder.ToString();
		bool isActive = null != iso8SetBuff;
		if (!isActive)
		{
			// With no active buff, the tooltip falls back to the first buff of the set's buff
			// group so the inactive description can still be shown. If that group is missing too,
			// the tooltip is cleared.
			if (Global.db.iso8SetBuffTable.ContainsKey(iso8Set.buffGroupID))
			{
				iso8SetBuff = Global.db.iso8SetBuffTable[iso8Set.buffGroupID][0];
			}
			this.setActivation.text = Localization.Get("HERO_INFO_ISO8SET_NOTACTIVE");
		}
		else
		{
			this.setActivation.text = Localization.Get("HERO_INFO_ISO8SET_ACTIVE");
		}
		if (this.setTooltip != null)
		{
			if (iso8SetBuff != null)
			{
				this.setTooltip.SetData(iso8SetBuff.GetDesc(heroInfo.HeroGroupId, isActive), string.Empty, null);
			}
			else
			{
				this.setTooltip.SetData(string.Empty, string.Empty, null);
			}
		}
	}
}
