/*
 * Drives the battle HUD for an event mode with two teams. Each team has large clickable tags for
 * its first hero slots and a roster of small awaiter entries. InitHeroSlots fills both from
 * LevelManager. Later HP, level and death updates find a tag by hero id through GetClickTag, and
 * UpdateHeroCount marks awaiters dead and queues newly killed enemies. Update shows each queued
 * enemy on the single killed banner one at a time, using the banner's active state as the busy
 * flag. Enemy tag clicks and hero switches move the target marker through SetTargetSlot, which
 * also makes the AI from GetActiveHeroAI pick a new target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUDManagerEvent : HUDManager
{
    /// <summary>
    /// Enemies whose awaiter has just been marked dead and who still wait for the killed banner.
    /// UpdateHeroCount adds a character at most once, and Update removes entries from the front.
    /// </summary>
    private List<AI> killedList = new List<AI>();
    
    public ClickTag[] heroSlots;
    public ClickTag[] enemySlots;

    public PlayerImageTarget[] targets;

    public List<PVPAwaiter> enemyAwaiter;
    public List<PVPAwaiter> playerAwaiter;

    public PVPAwaiter killed;
    public UILabel playerNum;
    public UILabel enemyNum;
    
    /// <summary>
    /// Index of the enemy tag that is currently marked as the target. SetTargetSlot writes it, and
    /// SetHeroSlotToGrey compares against it when an enemy dies.
    /// </summary>
    [HideInInspector]
    public int targetSlot;

    /// <summary>
    /// Loops over the player's hero count for both teams. Only indexes below numHeroSlot get a
    /// large tag, but every index that has info gets an awaiter, so both awaiter lists need at
    /// least NumHero entries. For example, with numSlot 2 and NumHero 4, indexes 0 and 1 fill tags
    /// and awaiters while 2 and 3 fill awaiters only. Only the first player tag gets the click
    /// handler, and OnTagClick ignores player tags.
    /// </summary>
    public override void InitHeroSlots()
    {
        int numSlot = LevelManager.Instance.numHeroSlot;
        int numHero = Global.userMgr.NumHero();

        for (int i = 0; i < numHero; ++i)
        {
            MyHeroInfo info = LevelManager.Instance.GetHeroInfo(CHARACTER_TYPE.Player, i);
            if (info != null)
            {
                if (i < numSlot)
                {
                    heroSlots[i].Init(info, null, false);

                    if (i == 0)
                        heroSlots[i].SetOnClickDelegate(this.OnTagClick);
                }

                playerAwaiter[i].SetData(info);
            }

            MyHeroInfo eInfo = LevelManager.Instance.GetHeroInfo(CHARACTER_TYPE.Enemy, i);
            if (eInfo != null)
            {
                if (i < numSlot)
                {
                    enemySlots[i].Init(eInfo, null, false);
                    enemySlots[i].SetOnClickDelegate(this.OnTagClick);
                }

                enemyAwaiter[i].SetData(eInfo);
            }
        }

        // Resets both labels to zero and marks any hero that is already listed as dead.
        UpdateHeroCount(0, 0);
    }

    /// <summary>
    /// Redraws the tag in its dead state and keeps its hero info. If the dead enemy held the
    /// target, the target moves to the first enemy slot whose AI is alive. If none is alive,
    /// targetSlot stays unchanged.
    /// </summary>
    public void SetHeroSlotToGrey(bool isEnemy, AI dead)
    {
        ClickTag clickTag = GetClickTag(isEnemy, dead.characterId);
        if (clickTag == null)
            return;

        clickTag.Init(clickTag.heroInfo, dead, true);

        if (isEnemy)
        {
            if (clickTag.index == targetSlot)
            {
                int max = LevelManager.Instance.numHeroSlot;
                for (int i = 0; i < max; ++i)
                {
                    if (LevelManager.Instance.enemySlotAIList[i].IsDead() == false)
                    {
                        SetTargetSlot(i, LevelManager.Instance.enemySlotAIList[i]);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The labels take the counts directly, even when LevelManager is not a LevelManagerEvent and
    /// the method stops early. Each awaiter scan stops at the first empty awaiter rather than
    /// skipping it, so filled awaiters must come before empty ones. An enemy is queued for the
    /// banner only when SetDie returns true and the enemy is not already in killedList.
    /// </summary>
    public void UpdateHeroCount(int numPlayer, int numEnemy)
    {
        if (playerAwaiter == null)
            return;
        if (enemyAwaiter == null)
            return;

        playerNum.text = numPlayer.ToString();
        enemyNum.text = numEnemy.ToString();

        LevelManagerEvent mgr = LevelManager.Instance as LevelManagerEvent;
        if (mgr == null)
            return;

        int max = playerAwaiter.Count;
        for (int i = 0; i < max; ++i)
        {
            PVPAwaiter awaiter = playerAwaiter[i];

            if (awaiter == null || awaiter.heroInfo == null)
                break;
            
            var dead = mgr.heroDeadAIList.Find(d => d.characterId == awaiter.heroInfo.HeroId);
            if (dead != null)
            {
                awaiter.SetDie();
            }
        }

        max = enemyAwaiter.Count;
        for (int i = 0; i < max; ++i)
        {
            PVPAwaiter awaiter = enemyAwaiter[i];

            if (awaiter == null || awaiter.heroInfo == null)
                break;

            var deadEnemy = mgr.enemyDeadAIList.Find(d => d.characterId == awaiter.heroInfo.HeroId);
            if (deadEnemy != null)
            {
                if (awaiter.SetDie() == true)
                {
                    if (killedList.Find(d => d.characterId == deadEnemy.characterId) == null)
                        killedList.Add(deadEnemy);
                }
            }
        }
    }

    /// <summary>
    /// An inactive banner means nothing is showing. The front entry is popped and the coroutine is
    /// started by name so it matches the StopCoroutine call. Once the coroutine hides the banner,
    /// the next entry can start on a later frame.
    /// </summary>
    void Update()
    {
        if (killedList.Count > 0 && killed.gameObject.activeSelf == false)
        {
            StopCoroutine("UpdateKilled");
            var killedChar = killedList[0];
            killedList.RemoveAt(0);
            StartCoroutine("UpdateKilled", killedChar);
        }
    }

    /// <summary>
    /// Shows the killed hero in its dead state for 1.1 seconds, then hides the banner, which lets
    /// Update take the next queued enemy.
    /// </summary>
    IEnumerator UpdateKilled(AI killedAI)
    {
        killed.gameObject.SetActive(true);
        killed.SetData(killedAI.GetHeroInfo());
        killed.SetDie();
        yield return new WaitForSeconds(1.1f);
        killed.gameObject.SetActive(false);
    }

    public override void UpdateLevel(int characterId, int level, bool isEnemy = false)
    {
        ClickTag clickTag = GetClickTag(isEnemy, characterId);
        if (clickTag != null)
        {
            clickTag.SetLevel(level);
        }
    }

    public override void UpdateHP(int characterId, int hp, int maxHP, bool isEnemy)
    {
        ClickTag clickTag = GetClickTag(isEnemy, characterId);
        if (clickTag != null)
        {
            clickTag.SetHP(hp, maxHP);
        }
    }

    public void SetMyPlayerImage(bool isEnemy, AI ai)
    {
        SetTagHeroImage(isEnemy, ai, 0, false, false);
    }

    /// <summary>
    /// Chooses the tag by slot index on the given side and redraws it from the AI. When
    /// isSwitchHero is set, the tag's cleared buff icon is refilled from the AI's buff list. When
    /// runCooltime is set, a cooldown starts from the AI's current and maximum HP.
    /// </summary>
    private void SetTagHeroImage(bool isEnemy, AI ai, int slot, bool isSwitchHero = false, bool runCooltime = false)
    {
        ClickTag clickTag = isEnemy ? enemySlots[slot] : heroSlots[slot];

        if (clickTag != null)
        {
            clickTag.Init(ai.GetHeroInfo(), ai, ai.IsDead());

            if (clickTag.buffIcon != null)
            {
                clickTag.buffIcon.RemoveAllIcons();
                ai.skillManager.ShowSkillIcon(true);

                if (isSwitchHero)
                {
                    var buffs = ai.buffManager.GetBuffList(ABILITY.None, false, false);
                    if (buffs != null)
                    {
                        for (int i = 0, max = buffs.Count; i < max; ++i)
                            clickTag.buffIcon.Show(buffs[i], ai);
                    }
                }
            }
            
            if (runCooltime)
                clickTag.StartCool(ai.GetHP(), ai.status.MaxHp);
        }
    }

    /// <summary>
    /// Linear search that returns the first tag whose hero info has the given HeroId. Empty slots
    /// and slots without info are skipped. Returns null when there is no match or the array is
    /// missing.
    /// </summary>
    public ClickTag GetClickTag(bool isEnemy, int characterId)
    {
        ClickTag[] slots = isEnemy ? enemySlots : heroSlots;
        if (slots == null)
            return null;

        for (int i = 0; i < slots.Length; ++i)
        {
            if (slots[i] == null) continue;
            if (slots[i].heroInfo == null) continue;

            if (slots[i].heroInfo.HeroId == characterId)
            {
                return slots[i];
            }
        }

        return null;
    }
    
    private HUDBuffIcon GetBuffIcon(bool isEnemy, int characterId)
    {
        ClickTag clickTag = GetClickTag(isEnemy, characterId);
        if (clickTag != null)
        {
            return clickTag.buffIcon;
        }

        return null;
    }

    /// <summary>
    /// The incoming tagAI is drawn into targetSlot. For ByClick and BySwap, the outgoing targetAI
    /// is drawn into the other of slots 0 and 1, with its buffs and a cooldown. For other switches
    /// on the enemy side, the active hero picks a new target instead. Finally the incoming hero's
    /// tag plays its effect and rebuilds its buff icons.
    /// </summary>
    public override void TagPlayer(HERO_SWITCH heroTag, int targetSlot, AI targetAI, int tagSlot, AI tagAI)
    {
        bool isEnemy = targetAI.IsEnemy();

        // replace hero slot's image
        SetTagHeroImage(isEnemy, tagAI, targetSlot, heroTag == HERO_SWITCH.ByClick, false);

        // update hp slot's image
        UpdateHP(tagAI.characterId, tagAI.GetHP(), tagAI.status.MaxHp, isEnemy);

        LevelManagerEvent mgr = LevelManager.Instance as LevelManagerEvent;

        if (heroTag == HERO_SWITCH.ByClick || heroTag == HERO_SWITCH.BySwap)
        {
            // For example, targetSlot 1 gives slot 0, and any other targetSlot gives slot 1.
            int slot = (targetSlot == 0) ? 1 : 0;
            SetTagHeroImage(isEnemy, targetAI, slot, true, true);
            UpdateHP(targetAI.characterId, targetAI.GetHP(), targetAI.status.MaxHp, isEnemy);
        }
        //Swap以外はターゲットを切り替える
        else if (isEnemy)
        {
            AI selfEnemyHero = mgr.GetActiveHeroAI();
            if (selfEnemyHero != null)
            {
                selfEnemyHero.SetTargetObject();
            }
        }

        ClickTag heroSlot = GetClickTag(isEnemy, tagAI.characterId);
        if (heroSlot != null)
        {
            heroSlot.PlayStrikerFx();

            InitBuffIcons(heroSlot.buffIcon, tagAI);
        }

        
        if (heroTag == HERO_SWITCH.ByClick || heroTag == HERO_SWITCH.BySwap)
        {
            heroSlot = GetClickTag(isEnemy, targetAI.characterId);
            if (heroSlot != null)
            {
                InitBuffIcons(heroSlot.buffIcon, targetAI);
            }
        }
    }

    /// <summary>
    /// Only enemy tags react, and only a living enemy in the clicked slot becomes the target.
    /// </summary>
    public void OnTagClick(ClickTag ct)
    {
        if (ct.isEnemy)
        {
            int clicked = ct.index;
            AI clickedHero = LevelManager.Instance.GetSlotAI(clicked, true);
            if (clickedHero != null && !clickedHero.IsDead())
            {
                SetTargetSlot(clicked, clickedHero);
            }
        }
    }

    /// <summary>
    /// Lights each target image whose enemy tag holds the target's id. So targets needs as many
    /// entries as enemySlots, and each enemy slot needs hero info. The level UI and the active hero
    /// are then pointed at the new target.
    /// </summary>
    public void SetTargetSlot(int slot, AI target)
    {
        targetSlot = slot;

        int max = enemySlots.Length;
        for (int i = 0; i < max; i++)
        {
            targets[i].SetTarget(enemySlots[i].heroInfo.HeroId == target.characterId);
        }

        LevelUIManager.Instance.SetTarget(target);

        LevelManagerEvent mgr = LevelManager.Instance as LevelManagerEvent;
        AI ai = mgr.GetActiveHeroAI();
        if (ai != null)
            ai.SetTargetObject();
    }

    /// <summary>
    /// With update set, returns the target's own tag icon. Otherwise it returns the target's icon
    /// when the target is a tag hero. For fixed buff kinds cast by a tag hero, it returns the
    /// caster's icon. In all other cases it returns null.
    /// </summary>
    public override HUDBuffIcon GetBuffIcon(HitBuffInfo buff, AI target, bool update)
    {
        if (buff == null || target == null)
            return null;

        if (update)
        {
            return GetBuffIcon(target.IsEnemy(), target.characterId);
        }
        else
        {
            bool isShowTag = LevelManager.Instance.IsTagHero(target);
            if (isShowTag || (HUDBuffIcon.IsFixedBuffIcon(buff.skillKind) && LevelManager.Instance.IsTagHero(buff.caster.ai)))
            {
                HUDBuffIcon ret = null;
                if (isShowTag)
                {
                    ret = GetBuffIcon(target.IsEnemy(), target.characterId);
                }
                else
                {
                    ret = GetBuffIcon(buff.caster.ai.IsEnemy(), buff.caster.ai.characterId);
                }

                return ret;
            }
        }

        return null;
    }

    /// <summary>
    /// Runs only while the network is connected. Puts the local player's member index, view id and
    /// ping on hero slot 0, and those of the first other player on enemy slot 0.
    /// </summary>
    public override void SetMultiPlayerImages()
    {
        if (!Monster.MonsterNetwork.isConnected)
            return;

        if (this.heroSlots != null && this.heroSlots.Length >= 1)
        {
            var player = Monster.MonsterNetwork.player;

            if (player != null)
            {
                var mnView = player.mainNetworkView;

                if (mnView != null)
                {
                    this.heroSlots[0].SetNetworkMemberIdx(player.memberIdx, mnView.viewId);
                    this.heroSlots[0].ShowPing(true, player.pingMs);
                }
            }
        }

        if (this.enemySlots != null && this.enemySlots.Length >= 1)
        {
            var otherPlayerList = Monster.MonsterNetwork.netPeer.otherPlayerList;

            if (otherPlayerList != null && otherPlayerList.Count >= 1)
            {
                var player = otherPlayerList[0];

                if (player != null)
                {
                    var mnView = player.mainNetworkView;

                    if (mnView != null)
                    {
                        this.enemySlots[0].SetNetworkMemberIdx(player.memberIdx, mnView.viewId);
                        this.enemySlots[0].ShowPing(true, player.pingMs);
                    }
                }
            }
        }
    }
}
