/*
 * Shows a single mission's result as a popup with a timed reveal. It picks the result label and
 * animates each hero's exp and level row, looping a count sound while any hero's exp or level
 * changed. Reward slots spin question-mark icons for three seconds before the real rewards appear.
 * Show runs InitRewardIcons, then PlayRewardIcons, which disables OK and schedules
 * OnEndInitRewardIcons by Invoke; that method reveals the rewards and enables OK again.
 * OnCancelPlayingRewardAni, called from a touch handler, cancels the pending Invoke, stops the
 * spin, reveals at once and speeds up the hero rows through a stored delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class DimensionShiftingRewardPopup : PopupBase
{
    public UILabel lbHugeSuccess;
    public UILabel lbSuccess;
    public UILabel lbFail;
    public UIButton btnOk;

    public HeroResultExpLevelInfo[] listHeroInfo;
	public AudioSource audioCountLoop;
	public DimensionShiftingRewardSlot[] itemIcons;

    int endCount = 0;
    bool isReward = false;
    List<RewardData> rewards;

	OnEndRewardPopup callback;
    OnCancelPlayingHeroAni callbackCancelPlayingHeroAni;

    bool isPlayingRewardAni = false;

    public delegate void OnEndRewardPopup();
    public delegate void OnCancelPlayingHeroAni();

    public void Show(bool hugeSuccess, bool success, List<MyHeroInfo> before, List<MyHeroInfo> after, List<RewardData> rewards, 
        OnEndRewardPopup callback)
    {
        if(hugeSuccess || success)
        {
            // popupSound is changed only on success; on failure it keeps the value it already had.
            popupSound = "ui_result-02";
        }

        base.Show();
        this.callback = callback;
        this.rewards = rewards;

        // Reset on each Show so the reveal guards in OnEndInitRewardIcons and
        // OnCancelPlayingRewardAni start from a known state.
        isPlayingRewardAni = false;

        if (hugeSuccess)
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
        else if (success)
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
        else if (!success)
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
        // endCount counts hero rows that have finished animating and is used by the row callbacks
        // below to stop the loop sound.
        endCount = 0;

        bool playCountSound = false;

		// The sound is needed if any hero at the same index differs in Exp or Level; for example,
		// two heroes where only the second gains exp still trigger it.
		if(before != null && after != null && before.Count == after.Count)
		{
            for (int i = 0; i < before.Count; ++i)
			{
                if (before[i].Exp != after[i].Exp || before[i].Level != after[i].Level)
				{
					playCountSound = true;
					break;
				}
			}
		}

        if (playCountSound && audioCountLoop)
		{
			Global.audioMgr.PlaySFX(audioCountLoop, true);
        }

		if (listHeroInfo != null && before != null && after != null)
        {
            int count = before.Count;
            if (count == after.Count)
            {
                for (int i = 0; i < listHeroInfo.Length; ++i)
                {
                    if (count > i)
                    {
                        listHeroInfo[i].gameObject.SetActive(true);
                        // Each finished row increments endCount, and when it reaches count the
                        // loop sound stops; with three heroes, the third completion stops it.
                        listHeroInfo[i].Init(before[i], after[i], () =>
                        {
                            endCount++;
                            if (endCount >= count && playCountSound && audioCountLoop)
                            {
                                audioCountLoop.Stop();
                            }

                        }, true);
                    }
                }

                // The delegate captures count and listHeroInfo, so a later cancel applies
                // SetAddTime(1f) to exactly the rows initialized here.
                callbackCancelPlayingHeroAni = () =>
                {
                    for (int i = 0; i < listHeroInfo.Length; ++i)
                    {
                        if (count > i)
                        {
                            listHeroInfo[i].SetAddTime(1f);
                        }
                    }
                };
            }
            else
            {
                callbackCancelPlayingHeroAni = null;
            }
        }
        else
        {
            callbackCancelPlayingHeroAni = null;
        }
        
        if (itemIcons != null)
        {
            for (int i = 0; i < itemIcons.Length; ++i)
            {
                // Only slots with a reward at their index are shown; 2 rewards and 5 slots leave
                // slots 2 to 4 hidden, and the later loops skip those slots.
                itemIcons[i].gameObject.SetActive(rewards != null && rewards.Count > i);
            }
        }

        InitRewardIcons();
    }

    public override void OnClickCancel()
	{
		base.OnClickCancel();
		if(callback != null)
		{
			callback();
		}
    }
	
    void InitRewardIcons()
    {
        if (itemIcons != null)
        {
            foreach (DimensionShiftingRewardSlot icon in itemIcons)
            {
                if (false == icon.gameObject.activeSelf)
                {
                    continue;
                }

                // Every visible slot first gets the same question-mark placeholder from its icon
                // and alpha textures; if either texture is missing, the slot is left as it was and
                // an error is logged.
                string icon_texName = "question_mark";
                Texture tex = ItemData.GetIcon(icon_texName);
                Texture tex_alpha = ItemData.GetIconAlpha(icon_texName);

                if (tex != null && tex_alpha != null)
                {
                    icon.Init(tex, tex_alpha, 0, 0, 0, false, false, true);
                }
                else
                {
                    Debug.LogError("icon doesn't exist: " + icon_texName, LogFilter.SYSTEM);
                }
            }
        }

        PlayRewardIcons();
    }

    void PlayRewardIcons()
    {
        // With no rewards nothing is animated: OK stays enabled and isPlayingRewardAni stays
        // false.
        if (null == rewards) { return; }

        if (false == isReward)
        {
            return;
        }

        if (itemIcons != null)
        {
            if (itemIcons.Length > 0)
            {
                // Set only when slots exist. OnEndInitRewardIcons and OnCancelPlayingRewardAni
                // both check this flag, so whichever runs first does the reveal and the other
                // returns.
                isPlayingRewardAni = true;
            }
            for (int i = 0; i < itemIcons.Length; ++i)
            {
                DimensionShiftingRewardSlot reward = itemIcons[i];
                if (false == reward.gameObject.activeSelf)
                {
                    continue;
                }

                CommonUtil.PlayAnimationInChildrenWithName(reward.gameObject, "RandomReward", true);

                ParticleSystem[] pts = reward.gameObject.GetComponentsInChildren<ParticleSystem>(true);
                if (pts != null)
                {
                    foreach (ParticleSystem pt in pts)
                    {
                        pt.gameObject.SetActive(true);
                    }
                }
            }

            SetButtonEnable(false);
            // Invoke and CancelInvoke find the method by this string, so renaming
            // OnEndInitRewardIcons would break both; OK stays disabled for these 3 seconds unless
            // the player cancels.
            Invoke("OnEndInitRewardIcons", 3);
        }
    }

    void OnEndInitRewardIcons()
    {
        if (false == isPlayingRewardAni)
        {
            return;
        }

        UpdateRewardIcons();

        SetButtonEnable(true);

        // Cleared last so a later cancel or a late Invoke cannot reveal a second time.
        isPlayingRewardAni = false;
    }

    void Update()
    {
        // The back key closes the popup only while OK is enabled, so it cannot cut short the
        // reward reveal.
        if (IsEnabledBackButtonCancel() && CommonUtil.IsBackKeyPressed(gameObject))
        {
            if (btnOk != null && btnOk.isEnabled)
            {
                OnClickCancel();
            }
        }
    }

    void SetButtonEnable(bool enable)
    {
        if (btnOk)
        {
            btnOk.isEnabled = enable;
        }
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
                if (rewards != null && rewards.Count > i)
                {
                    rew = rewards[i];
                }

                if (rew != null)
                {
                    reward.Init(rew);
                }
            }
        }
    }

    public void OnCancelPlayingRewardAni()
    {
        if (false == isPlayingRewardAni)
        {
            return;
        }

        // Cancels the pending 3-second reveal so it does not run again after the immediate reveal
        // below.
        CancelInvoke("OnEndInitRewardIcons");

        if (itemIcons != null)
        {
            for (int i = 0; i < itemIcons.Length; ++i)
            {
                DimensionShiftingRewardSlot reward = itemIcons[i];
                if (false == reward.gameObject.activeSelf)
                {
                    continue;
                }

                // Stops the spin animation, sets the first child UITexture's rotation back to zero
                // and hides every particle object of the slot.
                CommonUtil.PlayAnimationInChildrenWithName(reward.gameObject, "RandomReward", false);

                UITexture tex = reward.GetComponentInChildren<UITexture>();
                if (tex != null)
                {
                    tex.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }

                ParticleSystem[] pts = reward.gameObject.GetComponentsInChildren<ParticleSystem>(true);
                if (pts != null)
                {
                    foreach (ParticleSystem pt in pts)
                    {
                        pt.gameObject.SetActive(false);
                    }
                }
            }

            // isPlayingRewardAni is still true at this point, so the reveal runs and OK is enabled
            // again.
            OnEndInitRewardIcons();
        }

        // Hero rows are sped up only when the cancel comes during the reward animation, because of
        // the early return at the top.
        if (callbackCancelPlayingHeroAni != null)
        {
            callbackCancelPlayingHeroAni();
        }
    }
}
