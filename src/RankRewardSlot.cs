/*
 * Fills a ranking-reward row. SetData shows up to icons.Length rewards with tooltips and optional
 * names. SetProgress and OffProgress drive an optional progress bar. SetRankIcon shows the rank
 * sprite only when the atlas contains it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankRewardSlot : cUIScrollListBase
{
    public UILabel name;
    public ItemIcon[] icons;
    public Tooltip[] tooltips;
    public UILabel[] itemNames;
    public UIProgressBar progressBar;
    public UILabel progressLabel;

	public UISprite rankIcon;

    public void SetData(string name, List<RewardData> rewards)
    {
        if (this.name)
            this.name.text = name;
            
        // Slots beyond rewards.Count and null rewards are hidden; tooltips is indexed for every
        // shown icon, while itemNames is checked with Valid.
        for (int i = 0; i < icons.Length; ++i)
        {
            if (i < rewards.Count && rewards[i] != null)
            {
                icons[i].Init(rewards[i]);
                tooltips[i].SetData(rewards[i].name, string.Empty);
                icons[i].gameObject.SetActive(true);

                if (itemNames.Valid(i))
                    itemNames[i].text = rewards[i].name;
            }
            else
            {
                icons[i].gameObject.SetActive(false);

                if (itemNames.Valid(i))
                    itemNames[i].text = string.Empty;
            }
        }
    }

    public void SetProgress(int sour, int dest)
    {
        // Converting a Unity object to bool gives false for both null and destroyed objects.
        if (progressBar == false)
            return;

        // Clamps progress to the goal: sour 12 and dest 10 show a full bar and the label 10/10.
        sour = Mathf.Min(sour, dest);

        progressBar.gameObject.SetActive(true);
        progressBar.value = (float)sour / (float)dest;
        progressLabel.text = string.Format("{0}/{1}", sour, dest);
    }

    public void OffProgress()
    {
        if (progressBar == false)
            return;

        progressBar.gameObject.SetActive(false);
    }

	public void SetRankIcon(string spriteName)
	{
		if (rankIcon == null || rankIcon.atlas == null)
			return;
			
		UISpriteData sprite = rankIcon.atlas.GetSprite(spriteName);
		// The icon stays hidden when the atlas has no sprite of that name.
		rankIcon.gameObject.SetActive(sprite != null);
		
		if (rankIcon.gameObject.activeSelf == true)
			rankIcon.spriteName = spriteName;
	}
}
