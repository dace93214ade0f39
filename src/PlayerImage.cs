/*
 * Hero portrait widget for battle HUDs. It draws the hero's texture, level, grade and synastry
 * sprite, an HP bar with a pulsing low-HP warning, buff icons, a revive countdown slider and a
 * network ping icon. The ping icon refreshes itself once a second through Invoke while it is
 * visible: ShowPing schedules UpdateNetworkPing, which looks up the player by the stored member
 * index and calls ShowPing again.
 */
using UnityEngine;
using System.Collections;
using Monster;

public class PlayerImage : MonoBehaviour {
    public UILabel hpLabel;
    public UISlider hpSlider;
    public UITexture playerImage;
    public UILabel playerLevel;
    public HUDBuffIcon buffIcon;                //¹öÇÁ ¾ÆÀÌÄÜÀ» Ç¥½ÃÇÏ±â À§ÇÑ À§Ä¡
    public HeroGrade heroGrade;
    public UISprite synastry;
    public GameObject recoveryEff;
    public UISlider reviveSlider;
    public UISprite ping;

    [HideInInspector]
    public LobbyBubbleText bubbleText;

    /// <summary>
    /// Set only through SetNetworkMemberIdx, and used by GetPlayer to find this portrait's network
    /// player.
    /// </summary>
    private int mNetworkMemberIdx;
    private int mNetworkViewId;

    public int NetworkViewId { get { return mNetworkViewId; } }
    public int characterId;
    public GameObject warningObj;
    public TweenScale tweenscale;

    public void SetLevel(int level)
    {
        if (this.playerLevel == null)
            return;

        this.playerLevel.text = string.Format(Localization.Get("COMMON_LV"), level);
    }

    public void SetPlayerImage(MyHeroInfo heroInfo, AI ai = null, bool grayScale = false)
    {
        if (heroInfo == null || heroInfo.Data == null)
        {
            Debug.LogErrorPopup("PlayerImage.SetPlayerImage heroInfo null!");
            return;
        }

        // characterId starts as the hero info's id, but an AI overrides both it and the model id.
        // The texture then comes from the AI's model, falling back to heroInfo.Data when no
        // HeroData exists for that model.
        characterId = heroInfo.HeroId;
        int modelId = characterId;
        if (ai != null)
        {
            modelId = ai.modelId;
            characterId = ai.characterId;
        }

        HeroData data = Global.db.GetHeroData(modelId);

        if (data != null)
        {
            CommonUtil.SetCharacterTexture(this.playerImage, data, grayScale);
        }
        else
        {
            CommonUtil.SetCharacterTexture(this.playerImage, heroInfo.Data, grayScale);
        }

        // For a mirrored portrait with negative x scale, the HP label gets x scale -1 so that the
        // two flips cancel and the text reads normally.
        if (this.transform.localScale.x < 0 && this.hpLabel != null)
        {
            this.hpLabel.transform.localScale = new Vector3(-1, 1, 1);
        }

        if (heroGrade != null)
            heroGrade.SetGrade(heroInfo.Grade, heroInfo.AwakenGrade, 0);

        if (synastry != null)
            synastry.spriteName = heroInfo.Data.SynastrySpriteName;

        if (null != buffIcon && null != ai)
            buffIcon.LinkedAI = ai;
    }

    public void UpdateHP(int hp, int maxhp)
    {
        if (this.hpLabel != null)
        {
            this.hpLabel.text = hp + "/" + maxhp;
        }

        if (this.hpSlider != null)
        {
            // The slider is split into maxhp steps, so the fill moves in whole HP points.
            this.hpSlider.numberOfSteps = maxhp;
            this.hpSlider.value = (float)hp / (float)maxhp;
        }

        ShowWarning(hp, maxhp);
    }

    public void RemoveBuffAllIcons()
    {
        if ( null != buffIcon)
            buffIcon.RemoveAllIcons();
    }

    public void ShowRecoveryEffect()
    {
        // Reactivates the effect if needed and plays its default Animation clip each call.
        if (recoveryEff.activeSelf == false)
        {
            recoveryEff.SetActive(true);
        }

        Animation anim = recoveryEff.GetComponent<Animation>();

        if (anim != null)
        {
            anim.Play();
        }
    }

    public void ReviveMulti(AI ai)
    {
        StartCoroutine(ReviveMultiRoutine(ai));
    }

    IEnumerator ReviveMultiRoutine(AI ai)
    {
        if (ai == null || ai.netView == null)
        {
            yield break;
        }

        // The slider drops one step per second. For example, with reviveTime 3 it reads 1, then
        // about 0.67, 0.33 and 0 before it is hidden. A fractional time such as 2.5 takes three
        // ticks, because the loop runs while duration is still below it.
        float interval = 1.0f;
        float duration = 0;
        float reviveTime = ai.netView.reviveTime;

        if (reviveSlider)
        {
            reviveSlider.gameObject.SetActive(true);
            reviveSlider.value = 1;
        }

        // A single WaitForSeconds instance is reused for every tick.
        WaitForSeconds wfs = new WaitForSeconds(interval);
        while (reviveTime > duration)
        {
            yield return wfs;

            // On stage game over the routine stops at once and leaves the slider as it is.
            if (LevelManager.Instance.IsStageGameOver())
            {
                yield break;
            }

            duration += interval;

            if (reviveSlider)
            {
                reviveSlider.value = 1 - (duration / reviveTime);
            }
        }

        if (reviveSlider)
        {
            reviveSlider.gameObject.SetActive(false);
        }
    }

    //mark - multi ÇÊ¿ä ¿¡¼­¸¸ »ç¿ë
    public void SetNetworkMemberIdx(int networkMemberIdx, int viewId)
    {
        mNetworkMemberIdx = networkMemberIdx;
        mNetworkViewId = viewId;
    }

    Monster.NetworkPlayer GetPlayer()
    {
        if (MonsterNetwork.isInRoom == false)
        {
            return null;
        }

        // Returns null outside a room or when no player has this member index; UpdateNetworkPing
        // then hides the ping.
        return MonsterNetwork.netPeer.FindNetPlayerWithMemberIdx(mNetworkMemberIdx);
    }

    int GetPingMs(Monster.NetworkPlayer player)
    {
        int pingMs = player.pingMs;
        // A value of -1 means the player has no ping of its own, so the server ping is used.
        if (pingMs == -1)
        {
            pingMs = MonsterNetwork.netPeer.GetServerPingMs(true);
        }
        return pingMs;
    }

    public void ShowPing(bool visible, int pingMs = -1)
    {
        if (this.ping != null)
        {
            ping.gameObject.SetActive(visible);

            // Cancelling first keeps at most one pending UpdateNetworkPing, however often ShowPing
            // is called.
            CancelInvoke("UpdateNetworkPing");

            if (visible == true)
            {
                string pingSpriteName = CommonUtil.GetPingSpriteName(pingMs);
                // An empty sprite name leaves the previous ping sprite in place.
                if (string.IsNullOrEmpty(pingSpriteName) == false)
                {
                    ping.spriteName = pingSpriteName;
                }

                Invoke("UpdateNetworkPing", 1.0f);
            }
        }
    }

    public void UpdateNetworkPing()
    {
        // A hidden ping icon is not rescheduled, which ends the polling loop.
        if (ping.gameObject.activeSelf == false)
        {
            return;
        }

        Monster.NetworkPlayer player = GetPlayer();
        if (player != null)
        {
            if (player.hasSignal == false)
            {
                // A player without a signal is shown with pingMs -1, the same value used for "no
                // value".
                ShowPing(true, -1);
            }
            else
            {
                ShowPing(true, GetPingMs(player));
            }
        }
        else
        {
            ShowPing(false);
        }
    }

    public void Chat(string text)
    {
        bubbleText.SetText(text);
    }

    private void ShowWarning(int hp, int maxhp)
    {
        // Warning thresholds are 30% and 13% of max HP. For example, 25/100 gives 0.25, which
        // turns the warning on with a 0.4 s pulse, and 10/100 gives 0.1, which speeds it to 0.2 s.
        // Min caps overheal at 1.
        float hpPer1 = 0.3f;
        float hpPer2 = 0.13f;

        float hpPer = Mathf.Min((float)hp / (float)maxhp, 1.0f);

        if (tweenscale == null) return;
        if (warningObj == null) return;

        if (hpPer <= hpPer1)
        {
            // Enabling and disabling happen only on a state change, so repeated HP updates do not
            // restart the tween.
            if (tweenscale.isActiveAndEnabled == false)
            {
                tweenscale.enabled = true;
                warningObj.SetActive(true);
            }

            if (hpPer <= hpPer2)
            {
                tweenscale.duration = 0.2f;
            }
            else
            {
                tweenscale.duration = 0.4f;
            }
        }
        else
        {
            if (tweenscale.isActiveAndEnabled == true)
            {
                tweenscale.enabled = false;
                warningObj.SetActive(false);
            }
        }
    }
}
