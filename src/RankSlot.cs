/*
 * Fills one ranking row from RankData: hero portrait and new-tier badge, nick, alliance in
 * parentheses, localized rank and score, and a marker for the player's own entry.
 */
using UnityEngine;

public class RankSlot : cUIScrollListBase
{
    public UITexture profile;
    public UILabel nick;
    public UILabel rank;
    public UILabel score;
    public UILabel alliance;
    public UIButton invite = null;
    public GameObject me = null;
    public GameObject newTier = null;

    /// <summary>
    /// Set by SetData for other code to read; it is neither serialized nor shown in the inspector.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public bool isMe = false;

    public void SetData(RankData data, bool myInfoSlot = false)
    {
        // Without heroData, profile and newTier keep whatever they showed before.
        HeroData hero = data.heroData;
        if (hero != null)
        {
            CommonUtil.SetCharacterTexture(profile, hero);
            if (newTier)
            {
                newTier.SetActive(hero.IsNewTier);
            }
        }
        nick.text = data.nick;

        if (alliance)
        {
            if (string.IsNullOrEmpty(data.alliance))
            {
                alliance.text = string.Empty;
            }
            else
            {
                alliance.text = string.Format("({0})", data.alliance);
            }
        }

        // Rank 0 is shown as a dash.
        rank.text = string.Format(Localization.Get("FACTION_EVENT_LAST_RANK"), data.rank == 0 ? "-" : data.rank.ToString());
        score.text = string.Format(Localization.Get("FACTION_EVENT_LAST_SCORE"), CommonUtil.GetNumFromLanguage(data.score));

        isMe = data.isMe;
        if (me != null)
        {
            // The marker is hidden on the slot that shows the player's own info, even when isMe is
            // true.
            me.SetActive(isMe && !myInfoSlot);
        }
    }
}
