/*
 * Fills the raid assist slots from the deck's assist hero list and refreshes their cooldowns from
 * the player's striker skill cooltimes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidAssistSlotList : MonoBehaviour
{
    public RaidAssistSlot[] slotList;

    public void Init()
    {
        for (int i = 0; i < slotList.Length; ++i)
        {
            slotList[i].Show(false);
        }

        // index counts only slots that were filled, so heroes not found with GetHero use no slot.
        // For example, assists [10, 11 missing, 12] give slot 0 hero 10 and slot 1 hero 12, and
        // slot 2 stays hidden.
        int index = 0;
        List<int> assists = Global.me.deck.RaidAssist.HeroIdList;

        for (int i = 0; i < assists.Count; ++i)
        {
            // When Valid(index) fails, the remaining heroes are skipped.
            if (slotList.Valid(index) )
            {
                MyHeroInfo heroInfo = Global.me.GetHero(assists[i]);
                if (heroInfo != null)
                {
                    slotList[index].Show(true);
                    slotList[index].SetData(heroInfo);
                    index++;
                }
            }
        }
    }

    public void UpdateCooltime(AI player)
    {
        if (player != null)
        {
            // Cooltimes are keyed by hero group id, so each slot matches through its HeroGroupId.
            Dictionary<int, SkillCooltimeData> dic = LevelManager.Instance.Cooltime.GetStrikerSkillCooltime(player.characterId);

            for (int i = 0; i < slotList.Length; ++i)
            {
                RaidAssistSlot slot = slotList[i];
                if (slot == null)
                {
                    continue;
                }

                int heroGroupId = slot.HeroGroupId;

                // Group 0 means an empty slot and is never looked up.
                if (heroGroupId > 0 && dic.ContainsKey(heroGroupId))
                {
                    SkillCooltimeData cd = dic[heroGroupId];
                    if (cd != null)
                        slot.SetRemainCoolTime(cd.RemainTime, cd.EndTimeNoErrorCheck);
                }
            }
        }
    }
}
