/*
 * Shows one win-count reward tier: the first reward's description, play-count progress capped at
 * the tier's rankMax, and up to icons.Length reward icons, with the surplus icons hidden.
 */
using System;
using UnityEngine;

public class EventArenaWinCountRewardSlot : cUIScrollListBase
{
	public UILabel name;
	public UILabel progressLabel;
	public UIProgressBar progressBar;

	public ItemIcon[] icons;

	public void SetData(EventArenaRewardData data)
	{
		var progressMax = data.rankMax;
		// Example: 7 plays against a rankMax of 10 shows "7/10" with the bar at 0.7; 15 plays
		// shows "10/10".
		var progress = Mathf.Min(Global.me.eventArena.totalPlayCount, progressMax);

		if(data.rewards.Count > 0)
		{
			name.text = data.rewards[0].desc;
		}
		else
		{
			name.text = string.Empty;
		}

		progressLabel.text = progress + "/" + progressMax;
		progressBar.value = (float)progress / (float)progressMax;

		for(int i = 0; i < icons.Length; ++i)
		{
			if(i < data.rewards.Count)
			{
				icons[i].Init(data.rewards[i], false);
			}
			else
			{
				icons[i].gameObject.SetActive(false);
			}
		}
	}
}
