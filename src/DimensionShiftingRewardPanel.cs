/*
 * Fills one result page of a mission without animation: level and title labels, one of three
 * result labels, hero exp and level rows, and reward icons. Show stores the rewards and activates
 * every reward slot. It then reaches UpdateRewardIcons through OnEndInitRewardIcons, which gives
 * each slot the reward at its index or an empty Init when there is none.
 * DimensionShiftingRewardPopup2 uses it as the content of each scroll view item.
 */
using System.Collections.Generic;

// ui 연출 안하는 페이지
public class DimensionShiftingRewardPanel : cUIScrollListBase
{
    public UILabel lbMissionLv;
    public UILabel lbTitle;
    public UILabel lbHugeSuccess;
    public UILabel lbSuccess;
    public UILabel lbFail;

    public HeroResultExpLevelInfo[] listHeroInfo;
	public DimensionShiftingRewardSlot[] itemIcons;
    List<RewardData> rewards;
    bool isReward = false;

    public void Show(ShieldMissionResultData data)
    {
        rewards = data.rewards;
        if (lbMissionLv)
        {
            lbMissionLv.text = string.Format(Localization.Get("MACHINE_WARP_LIST_LEVEL"), data.lv);
        }

        if (lbTitle)
        {
            lbTitle.text = data.title;
        }

        // hugeSuccess wins over success; in every branch exactly one of the three result labels is
        // left active.
        if (data.hugeSuccess)
        {
            if (lbHugeSuccess)
            {
                lbHugeSuccess.gameObject.SetActive(true);
            }
            if (lbSuccess)
            {
                lbSuccess.gameObject.SetActive(false);
            }
            if (lbFail)
            {
                lbFail.gameObject.SetActive(false);
            }
        }
        else if (data.success)
        {
            if (lbHugeSuccess)
            {
                lbHugeSuccess.gameObject.SetActive(false);
            }
            if (lbSuccess)
            {
                lbSuccess.gameObject.SetActive(true);
            }
            if (lbFail)
            {
                lbFail.gameObject.SetActive(false);
            }
        }
        else if (!data.success)
        {
            if (lbHugeSuccess)
            {
                lbHugeSuccess.gameObject.SetActive(false);
            }
            if (lbSuccess)
            {
                lbSuccess.gameObject.SetActive(false);
            }
            if (lbFail)
            {
                lbFail.gameObject.SetActive(true);
            }
        }

        isReward = rewards != null && rewards.Count > 0;

        // Hero rows are filled only when the before and after lists have the same length; for
        // example, with 2 heroes and 4 rows, rows 0 and 1 are activated and filled while rows 2
        // and 3 keep whatever active state they had.
        if (listHeroInfo != null && data.before != null && data.after != null)
        {
            int count = data.before.Count;
            if (count == data.after.Count)
            {
                for (int i = 0; i < listHeroInfo.Length; ++i)
                {
                    if (count > i)
                    {
                        listHeroInfo[i].gameObject.SetActive(true);
                        // No completion callback is passed and the last flag is false, unlike the
                        // popup, which passes a callback and true.
                        listHeroInfo[i].Init(data.before[i], data.after[i], null, false);
                    }
                }
            }
        }

        if (itemIcons != null)
        {
            for (int i = 0; i < itemIcons.Length; ++i)
            {
                // Every slot is activated whatever the reward count, so UpdateRewardIcons visits
                // all of them and slots past the end of the reward list get the empty Init.
                itemIcons[i].gameObject.SetActive(true);
            }
        }

        OnEndInitRewardIcons();
    }

    void OnEndInitRewardIcons()
    {
        if (false == isReward)
        {
            UpdateRewardIcons();
            return;
        }

        UpdateRewardIcons();
    }

    void UpdateRewardIcons()
    {
        if (itemIcons != null)
        {
            for (int i = 0; i < itemIcons.Length; ++i)
            {
                DimensionShiftingRewardSlot reward = itemIcons[i];
                if (false == reward.gameObject.activeSelf)
                {
                    continue;
                }

                RewardData rew = null;
                // The index is matched position by position: 2 rewards and 4 slots give slots 0
                // and 1 a reward and slots 2 and 3 nothing.
                if (rewards != null && rewards.Count > i)
                {
                    rew = rewards[i];
                }

                if (rew != null)
                {
                    reward.Init(rew);
                }
                else
                {
                    // Slots with no reward at their index fall back to the parameterless Init
                    // inherited from the icon base.
                    reward.Init();
                }
            }
        }
    }
}
