/*
 * Runs the HUD for battles with several AI heroes per team: team HP bars, large tags for the
 * active heroes, and small awaiter slots collected from child objects at Awake. InitHeroSlots
 * activates and fills the small slots for each deck index that has info, and SetSmallSlot drives
 * their delayed display. Per-hero updates find a large tag by heroId. Team damage goes through
 * SceneLevel_pvp's running total and can end the game. TagPlayer redraws tags when heroes switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class to manage the HUD in multiple ai battle
/// </summary>
public class HUDManagerMultipleAIBattle : HUDManager
{
    /// <summary>
    /// team HP bars
    /// </summary>
    public MultipleAIBattleHPBar playerTeamHpBar, enemyTeamHpBar;
    public ClickTag[] playerTeamSlots, enemyTeamSlots;
    public Transform smallPlayerTeamList, smallEnemyTeamList;

    [HideInInspector]
    public List<PVPAwaiter> playerTeamSmallSlots;
    [HideInInspector]
    public List<PVPAwaiter> enemyTeamSmallSlots;

    /// <summary>
    /// Collects the small slots here so that InitHeroSlots and SetSmallSlot can index them.
    /// Children without a PVPAwaiter are skipped, so a list index may differ from the child index.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        InitTeamSmallSlots(smallPlayerTeamList, false);
        InitTeamSmallSlots(smallEnemyTeamList, true);
    }

    public void InitTeamSmallSlots(Transform slotParent, bool IsEnemy)
    {
        int max = slotParent.childCount;
        for (int i = 0; i < max; i++)
        {
            PVPAwaiter slot = slotParent.GetChild(i).GetComponent<PVPAwaiter>();
            if (slot != null)
            {
                if (!IsEnemy)
                {
                    playerTeamSmallSlots.Add(slot);
                }
                else
                {
                    enemyTeamSmallSlots.Add(slot);
                }
            }
        }
    }

    /// <summary>
    /// Indexes beyond a side's small slot count are skipped. Every click delegate set here is an
    /// empty lambda. In 1vs1 mode the first three enemy tags get one as well, so enemyTeamSlots
    /// then needs at least three entries.
    /// </summary>
    public override void InitHeroSlots()
    {
        int max = Global.me.deck.aiBattleSlotLength;
        for (int i = 0; i < max; ++i)
        {
            MyHeroInfo info = LevelManager.Instance.GetHeroInfo(CHARACTER_TYPE.Player, i);
            if (info != null)
            {
                if (i < playerTeamSmallSlots.Count)
                {
                    playerTeamSmallSlots[i].gameObject.SetActive(true);
                    playerTeamSmallSlots[i].SetData(info);
                }
            }

            MyHeroInfo enemyInfo = LevelManager.Instance.GetHeroInfo(CHARACTER_TYPE.Enemy, i);
            if (enemyInfo != null)
            {
                if (i < enemyTeamSmallSlots.Count)
                {
                    enemyTeamSmallSlots[i].gameObject.SetActive(true);
                    enemyTeamSmallSlots[i].SetData(enemyInfo);
                }

            }
        }

        if (LevelPlayData.IsPVP1vs1)
        {
            playerTeamSlots[0].SetOnClickDelegate(clickTag => { });
            for (int i = 0; i < 3; i++)
            {
                enemyTeamSlots[i].SetOnClickDelegate(clickTag => { });
            }
        }
        else
        {
            playerTeamSlots[0].SetOnClickDelegate(clickTag => { });
        }
    }
    /// <summary>
    /// Both sides' slots at this index must be present even though only one is used. The slot index
    /// must be valid in both lists. Without delay, the slot is shown with zero time.
    /// </summary>
    public override void SetSmallSlot(int slot, bool isEnemy, float showTime = 0.0f, bool isShowDelay = false)
    {
        if (playerTeamSmallSlots[slot] != null && enemyTeamSmallSlots[slot] != null)
        {
            if (isShowDelay)
            {
                PVPAwaiter awaiter = isEnemy ? enemyTeamSmallSlots[slot] : playerTeamSmallSlots[slot];
                awaiter.index = slot;
                awaiter.ShowDelaySlot(showTime, true,isEnemy);
            }
            else
            {
                PVPAwaiter awaiter = isEnemy ? enemyTeamSmallSlots[slot] : playerTeamSmallSlots[slot];
                awaiter.index = slot;
                awaiter.ShowDelaySlot(0, false,isEnemy);
            }
        }
    }
    public override void UpdateLevel(int characterId, int level, bool isEnemy = false)
    {
        ClickTag clickTag = GetClickTag(characterId, isEnemy);
        if (clickTag != null)
        {
            clickTag.SetLevel(level);
        }
    }
    /// <summary>
    /// At zero HP the tag's buff icons are also cleared.
    /// </summary>
    public override void UpdateHP(int characterId, int hp, int maxHP, bool isEnemy)
    {
        ClickTag clickTag = GetClickTag(characterId, isEnemy);
        if (clickTag != null)
        {
            clickTag.SetHP(hp, maxHP);

            if (hp == 0)
            {
                clickTag.RemoveBuffAllIcons();
            }
        }

    }
    //ダメージを相手チームのHPバーに反映
    public override void UpdateHP(int damage, bool isEnemy)
    {
        // SceneLevel_pvp applies the damage and returns the new team HP, which the bar shows
        // against the team total. After every update the battle end is checked, and OnGameOver
        // receives the same isEnemy flag.
        MultipleAIBattleHPBar teamBar = isEnemy == false ? playerTeamHpBar : enemyTeamHpBar;
        int DebugAIBattleCurrentHp;
        DebugAIBattleCurrentHp = SceneLevel_pvp.Instance.UpdateAIBattleCurrentHp(damage, isEnemy);
        teamBar.UpdateHpBar(DebugAIBattleCurrentHp, SceneLevel_pvp.Instance.GetAIBattleTotalHp());
        if (LevelManager.Instance.IsMultipleAIBattleEnd())
        {
            LevelManager.Instance.OnGameOver(isEnemy);
        }
    }

    /// <summary>
    /// Addresses the tag by slot index, not by hero id as UpdateHP does.
    /// </summary>
    public void UpdateTagHP(bool isEnemy, int slot, BattleStatus battlesatus)
    {
        if (isEnemy)
        {
            enemyTeamSlots[slot].SetHP(battlesatus.Hp, battlesatus.MaxHp);
        }
        else
        {
            playerTeamSlots[slot].SetHP(battlesatus.Hp, battlesatus.MaxHp);
        }
    }

    /// <summary>
    /// Always redraws the tag as alive and starts a cooldown from the AI's HP. isDead only clears
    /// the buff icons.
    /// </summary>
    private void InitSlot(bool isEnemy, int slot, AI ai, bool isDead = false)
    {
        MyHeroInfo info = ai.GetHeroInfo();

        if (isEnemy)
        {
            enemyTeamSlots[slot].Init(info, ai, false);
            enemyTeamSlots[slot].StartCool(ai.GetHP(), ai.status.MaxHp);
            if (isDead)
            {
                enemyTeamSlots[slot].RemoveBuffAllIcons();
            }
        }
        else
        {
            playerTeamSlots[slot].Init(info, ai, false);
            playerTeamSlots[slot].StartCool(ai.GetHP(), ai.status.MaxHp);
            if (isDead)
            {
                playerTeamSlots[slot].RemoveBuffAllIcons();
            }
        }
    }

    /// <summary>
    /// Unless the switch is a transformation, the outgoing targetAI is drawn into tagSlot, with
    /// buffs cleared when the switch was ByDead. Only in 1vs1 is the incoming tagAI drawn into
    /// targetSlot with its buffs and HP.
    /// </summary>
    public override void TagPlayer(HERO_SWITCH heroTag, int targetSlot, AI targetAI, int tagSlot, AI tagAI)
    {
        bool isEnemy = targetAI.IsEnemy();

        if (!HeroSwitchBehaviour.IsTransformationSwitchType(heroTag))
        {
            InitSlot(isEnemy, tagSlot, targetAI, heroTag == HERO_SWITCH.ByDead);
        }

        /* level, HP*/
        if (LevelPlayData.IsPVP1vs1)
        {
            ClickTag clickTag = isEnemy ? enemyTeamSlots[targetSlot] : playerTeamSlots[targetSlot];
            if (clickTag != null)
            {
                clickTag.Init(tagAI.GetHeroInfo(), tagAI, false);
                InitBuffIcons(clickTag.buffIcon, tagAI);
            }
            UpdateHP(tagAI.characterId, tagAI.GetHP(), tagAI.status.MaxHp, isEnemy);
        }
    }

    /// <summary>
    /// Ignores the update flag and always returns the target's own tag icon, or null when the
    /// target has no tag.
    /// </summary>
    public override HUDBuffIcon GetBuffIcon(HitBuffInfo buff, AI target, bool update)
    {
        if (buff == null || target == null)
            return null;

        ClickTag clickTag = GetClickTag(target.characterId, target.IsEnemy());
        if (clickTag != null)
        {
            return clickTag.buffIcon;
        }
        return null;
    }

    /// <summary>
    /// 引数のheroIDに紐づくClickTagを検索するメソッド
    /// </summary>
    private ClickTag GetClickTag(int heroId, bool isEnemy)
    {
        // Matches on the tag's heroId field. The chosen array must not be null.
        ClickTag[] slots = isEnemy ? enemyTeamSlots : playerTeamSlots;

        int max = slots.Length;
        for (int i = 0; i < max; ++i)
        {
            if (slots[i] != null && slots[i].heroId == heroId)
            {
                return slots[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Toggles every tag object in the array, so each element must be present.
    /// </summary>
    private void SetObjectState(ClickTag[] slots, bool isActive)
    {
        int max = slots.Length;
        for (int i = 0; i < max; ++i)
        {
            slots[i].gameObject.SetActive(isActive);
        }
    }
}
