/*
 * Extends the AI component with three jobs: sending buff events to every HUD buff-icon display
 * tied to this unit, building and showing its HP bar, and mirroring combat events across the
 * network. All buff methods go through GetBuffIconList, which refills one shared list from the
 * boss HP bar or the unit's own pivot icon, plus an icon from HUDManager. Network traffic mostly
 * pairs methods: a Broadcast method checks isBroadcastReady and sends an RPC to the other clients,
 * and the matching Remote method replays the event on their copy of the unit. The network
 * properties read through networkCtrl and return fixed defaults when it is null. Two helpers at
 * the end swap or reorder State components.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class AI : MonoBehaviour
{
    #region Method
    #region BuffIcon related

    /// <summary>
    /// Returns the shared buffIconList field, which is cleared and refilled on every call, so a
    /// result is only valid until the next call to either overload. With showIconOnHPBar, a boss-HP
    /// unit adds the level's boss HP bar only when that bar's LinkedAI is this unit; any other unit
    /// adds its pivot icon if one exists. A HUDManager icon is appended whenever one is returned,
    /// so the list may be empty.
    /// </summary>
    public List<HUDBuffIcon> GetBuffIconList(HitBuffInfo buff, bool update, bool showIconOnHPBar = true)
    {
        buffIconList.Clear();

        // 공통 처리 : hp 바에서 처리하는 것 - 보스전 멀티모드, 일반
        if(true == showIconOnHPBar)
        {
            if(null != data && data.IsUseBossHp)
            {
                // 보스전 멀티모드
                if (null != LevelUIManager.Instance.bossHPBar && LevelUIManager.Instance.bossHPBar.LinkedAI == this)
                    buffIconList.Add(LevelUIManager.Instance.bossHPBar);
            }
            else if(null != buffIconPivot && null != buffIconPivot.buffIcon)
            {
                // 일반전
                buffIconList.Add(buffIconPivot.buffIcon);
            }
        }

        // 비공통 처리 : HUDManager에서 처리하는 것 - 일반전만 있음
        if(null != HUDManager.Instance)
        {
            HUDBuffIcon icon = HUDManager.instance.GetBuffIcon(buff, this, update);
            if(null != icon)
                buffIconList.Add(icon);
        }

        return buffIconList;
    }

    /// <summary>
    /// For callers with no specific buff, this allocates a pooled HitBuffInfo only for the lookup
    /// and deallocates it before returning. The HP-bar icons are always included because
    /// showIconOnHPBar keeps its default.
    /// </summary>
    public List<HUDBuffIcon> GetBuffIconList(bool byUpdate)
    {
        HitBuffInfo buff = HitBuffInfo.Alloc();
        List<HUDBuffIcon> iconList = GetBuffIconList(buff, byUpdate);
        buff.Dealloc();
        return iconList;
    }

    private void LinkBuffIcon()
    {
        // 연결을 끊을 일은 없다고 판단, LevelGo 시 BuffIconPivot도 생성되고 각 BuffIcon도 생성
        List<HUDBuffIcon> iconList = GetBuffIconList(false);
        for(int i = 0; i < iconList.Count; i++)
            iconList[i].LinkedAI = this;
    }

    public void RemoveAllBuffIcons()
    {
        // Clears only the pivot's icon row; the boss HP bar and any HUDManager icon are left as
        // they are.
        if (null != buffIconPivot && null != buffIconPivot.buffIcon)
            buffIconPivot.buffIcon.RemoveAllIcons();
    }

    // 아이콘 추가
    public void ShowBuffIcon(HitBuffInfo buff, bool showIconOnHPBar, bool showHudText = false)
    {
        // Every display adds the icon first; the HUD text step below is separate and is skipped
        // when buff is null or showHudText is false.
        List<HUDBuffIcon> icons = GetBuffIconList(buff, false, showIconOnHPBar);
        for(int i = 0; i < icons.Count; i++)
            icons[i].OnAddBuff(buff, this);

        if(null != buff && true == showHudText)
        {
            if(true == buff.IsDebuff())
            {
                // A debuff whose caster has no AI shows no HUD text at all.
                if(null != buff.caster.ai)
                {
                    // 표시될 HUD text가 디버프일때 : 디버프 시전자가 hud text를 표시
                    AI caster = buff.caster.ai;
                    caster.ShowAutoAbilityHudText(buff.skillKind);
                }
            }
            else
            {
                // 표시할 HUD text가 버프일때 : 당사자가 hud text를 표시
                ShowAutoAbilityHudText(buff.skillKind);
            }
        }                        
    }

    // 아이콘 dim
    public void RemoveBuffIcon(HitBuffInfo buff)
    {
        // The HP-bar icons are always in this list, since showIconOnHPBar keeps its default of
        // true here.
        List<HUDBuffIcon> icons = GetBuffIconList(buff, false);
        for(int i = 0; i < icons.Count; i++)
            icons[i].OnRemoveBuff(buff, this);
    }

    // 아이콘 갱신
    public void UpdateBuffIcon(HitBuffInfo buff, bool showIconOnHPBar = true)
    {
        // update is true on this path and is passed through to HUDManager.GetBuffIcon, unlike the
        // add and remove paths, which pass false.
        List<HUDBuffIcon> iconList = GetBuffIconList(buff, true, showIconOnHPBar);
        for(int i = 0, cnt = iconList.Count; i < cnt; i++ )
            iconList[i].OnUpdateBuff(buff, this);
    }

    // 아이콘 변경
    private void ChangeStepBuffIcon(ABILITY ability, string icon)
    {
        // A null or empty icon name returns before any display is touched.
        if(string.IsNullOrEmpty(icon))
            return;

        // Uses the temporary-buff overload with update true, so every display tied to this unit,
        // the boss bar included, gets the new step icon.
        List<HUDBuffIcon> iconList = GetBuffIconList(true);
        for(int i = 0; i < iconList.Count; i++)
            iconList[i].OnChangeStep(ability, icon);
    }

    public void ShowBuffIcon(bool isShow)
    {
        // Toggles the whole pivot through buffIconPivot_; does nothing when no pivot exists.
        if (buffIconPivot_ != null)
            buffIconPivot_.Show(isShow);
    }

    #endregion
    #region For Debug
    public void PrintLog_AIInfo(bool isSelect)
    {
    }
    public string GetDetailInfo()
    {
        string info = string.Empty;

        return info;
    }
    #endregion
    #region HP Bar Related
    void InitHPBar(HPBar.Type hpBarType, GameObject resourcePrefab)
    {
        // The pivot must exist first, because AttachHpBar only initialises the HPBar component
        // found inside it. The bar starts hidden and its UI position is not reset.
        AttachHpBarPivot();
        AttachHpBar(false, hpBarType, false, resourcePrefab);
    }

    public bool IsEqual_HpBarType(HPBar.Type _type)
    {
        // Returns false when no bar exists, so a unit without a bar never matches any type.
        if (hpBar != null && hpBar.CurrentType == _type)
            return true;
        return false;
    }

    public void AttachHpBarPivot()
    {        
        // Runs only once: later calls keep the existing pivot. hpBar is taken from the pivot's
        // children, so it stays null if the prefab holds no HPBar.
        if( hpBarPivot == null )
        {
            GameObject prefab   =  AssetBundleLoader.Load<GameObject>( "ui/HPBarPivot.prefab");
            hpBarPivot          =  Instantiate( prefab, Vector3.zero, Quaternion.identity ) as GameObject;
            hpBarPivot.transform.parent         =  GetRootGameObjectTransform();
            hpBarPivot.transform.localRotation  =  Quaternion.identity;
            hpBar               =  hpBarPivot.GetComponentInChildren<HPBar>();
        }
    }

    public void AttachHpBar(bool isShow, HPBar.Type hpBarType, bool resetPosition, GameObject resourcePrefab )
    {        
        // When the requested type is already shown this returns before ShowHPBar, so isShow is
        // ignored in that case.
        if( IsEqual_HpBarType(hpBarType) == true )
            return;
        
        // 다른 타입을 선택.. instantiate        
        if( hpBarPivot == null )
        {
            AttachHpBarPivot();
        }
                        
        if( null != hpBar )
        {
            // In a PVP battle world the bar is scaled by 0.7, otherwise by 1. The prefab is picked
            // in this order: resourcePrefab if given, then the type-specific resource, then the
            // HpBarPrefab field.
            float fScalar = 1;
            if (LevelPlayData.IsPVPBattleWorld())
            {
                fScalar = 0.7f;
            }
            
            GameObject hpBarObj = null;

            if (null != resourcePrefab)
            {
                hpBarObj = resourcePrefab;
            }
            else
            {
                hpBarObj = HPBar.LoadResourceWithType(hpBarType);
                if (hpBarObj == null)
                {
                    hpBarObj = HpBarPrefab;
                }
            }

            // ResetUI runs only when hpBar.Init reports success. A failed init still lets the nick
            // and the visibility below apply.
            if (null != hpBarObj && hpBar.Init(hpBarObj, fScalar, status_.heroClass, hpBarType))
            {
                // 새로생성된 hp bar는 schedule 계산 이슈로 다시 설정해줌
                if (resetPosition)
                    ResetUI();
            }

            // showNick holds only for player units that were not created locally and have a
            // creator, so the nick comes from that creator.
            if(showNick == true)
            {
                hpBar.SetNick(creator.nick);
            }
        }
        ShowHPBar( isShow );
    }
    
    public void ShowHPBar( bool show )
    {        
        // During skill preview a request to show is dropped, while a request to hide still goes
        // through.
        if(LevelPlayData.IsSkillPreview() == true && show == true)
            return;
        if( hpBar == null )
            return;

        // Players with IsStriker or IsUnion set never get a visible bar. The HP value is pushed
        // only when the bar ends up shown.
        if (show && IsPlayer())
            show = !(IsStriker || IsUnion);

        hpBar.Show(show);
        if( show && status_ != null )
            hpBar.SetHp(GetHP(), status_.MaxHp );
    }
    #endregion


    #region Method IsHittedAI
    public void ClearHittedAI(SkillFrom from)
    {
        // Ensures an empty list exists for from. An existing list is cleared in place rather than
        // replaced, so any reference held elsewhere sees it emptied.
        if( dicHittedList.ContainsKey(from) == true )
        {
            dicHittedList[from].Clear();
        }
        else
        {
            List<AI> list = new List<AI>();
            dicHittedList.Add(from, list);
        }
    }

    List<AI> GetHittedAIListIfNothingAdd(SkillFrom from)
    {
        // Get-or-create: a new list is stored in dicHittedList before it is returned, so later
        // lookups return the same instance.
        List<AI> ret = GetHittedAIListWithSkillId(from);
        if (ret != null)
        {
            return ret;
        }

        ret = new List<AI>();
        dicHittedList.Add(from, ret);
        return ret;
    }

    List<AI> GetHittedAIListWithSkillId(SkillFrom from)
    {
        // Returns null, not an empty list, when from has no entry.
        if( true == dicHittedList.ContainsKey(from) )
        {
            return dicHittedList[from];
        }
        return null;
    }
    #endregion
	#endregion


	#region Multi (NetworkController에서 사용)
    #region Propaties

    /// <summary>
    /// Every network property below reads through this controller; when it is null they return
    /// defaults instead of throwing.
    /// </summary>
    public NetworkController networkCtrl { get; set; }


    public Monster.MonNetworkView netView
    {
        get { return networkCtrl == null ? null : networkCtrl.netView; }
    }

    public int viewId
    {
        get { return networkCtrl == null ? 0 : networkCtrl.viewId; }
    }

    public bool isNetworkMine // 조종하는엔티티.
    {
        get { return networkCtrl == null ? false : networkCtrl.isMine; }
    }

    public bool isRemote
    {
        get { return networkCtrl == null ? false : networkCtrl.isRemote; }
    }

    public bool isMyCreated
    {
        // Without a controller the unit counts as locally created and in the local slot, while
        // isNetworkMine and isRemote default to false.
        get { return networkCtrl == null ? true : networkCtrl.isMyCreated; }
    }

    public bool isMineSlot
    {
        get { return networkCtrl == null ? true : networkCtrl.isMineSlot; }
    }

    public bool hasCreatorSignal
    {
        get { return networkCtrl == null ? false : networkCtrl.hasCreatorSignal; }
    }

    public ulong ownerUid
    {
        get { return networkCtrl == null ? 0 : networkCtrl.ownerUid; }
    }

    public int ownerNetId
    {
        get { return networkCtrl == null ? 0 : networkCtrl.ownerNetId; }
    }

    public Monster.NetworkPlayer owner
    {
        get { return networkCtrl == null ? null : networkCtrl.owner; }
    }

    public Monster.NetworkPlayer creator
    {
        get { return networkCtrl == null ? null : networkCtrl.creator; }
    }
    
    public bool isBroadcastReady
    {
        get
        {
            // While a replay is being recorded, broadcasting is always allowed. Otherwise it needs
            // a connected, ready network and a unit controlled locally, so copies controlled by
            // others never rebroadcast.
            if (Global.replay.IsRecord == true)
                return true;
            if (NetworkController.IsConnectedAndReady() == false) return false;
            if (isNetworkMine == false) return false;  // 타인 조종.
            return true;
        }
    }

    public float       navAgentSpeed
    {
        // Write-only; it forwards straight to navAgent.speed.
        set { navAgent.speed = value; }
    }
    public bool isActiveNetView { get; set; }

    // 각 AI 별 Nick name
    public string nickName { get; set; }
    public bool showNick { get { return isMyCreated == false && IsPlayer() == true && creator != null; } }
    #endregion
    

    #region Method : network

    public bool hasView
    {
        get { return networkCtrl != null; }
    }
    
    public bool isRemotePlayer
    {
        get { return isRemote && IsPlayer(); }
    }

    public bool isWaitDeadPacket
    {
        get { return waitDeadPacket; }
    }

    public PassiveSkills passiveSkills
    {
        get { return skillManager == null ? null : skillManager.passiveSkills; }
    }


    // 모든 플레이어에 대해서..
    // 모든 플레이어는 시뮬레이션을 throttle 하는데.. 이 flag 가 true 면 ..
    public bool waitDeadPacket
    {
        get { return _waitDeadPacket; }
        set
        {
            // The HP bar is told only on an actual change, and only when it has a prefab; the
            // field is stored either way.
            if(_waitDeadPacket != value)
            {
                if(hpBar != null && hpBar.prefab != null)
                    hpBar.NetworkDelay(value);
            }
            _waitDeadPacket = value;
        }
    }
    #endregion

    #region Method Multi
    public void InitMulti()
    {
        // Remote states are set for every unit. The rest applies only in chaotic multiplayer,
        // where battle abilities and skill icons are enabled and a boss gets a navigation marker.
        SetRemoteStates(true);

        if (LevelPlayData.isChaoticMulti())
        {
            ApplyBattleAbility();

            if (skillManager)
                skillManager.ShowSkillIcon(true);

            if (IsBoss())
                LevelUIManager.Instance.AddAiNavigation(this, "effect_new/1 Project/Heroes/target10.prefab", AiNavigation.SEARCH_TYPE.SEARCH_BOSS);
        }
    }

    public bool IsHostedPlayerWithNoSignal()
    {
        // This method and the next one reject the same cases: no connection, non-players, units
        // with a creator signal, summoned friends and intrusion allies. They differ only in the
        // last test, local control here and isRemote there.
        if (Monster.MonsterNetwork.isConnected == false)
            return false;

        if (IsPlayer() == false)
            return false;

        if (hasCreatorSignal == true)
            return false;

        if(IsSummonFriend() == true)
            return false;

        if (partyIndex == PartyIndex.TYPE.IntrusionAlly)
            return false;

        return isNetworkMine;
    }

    public bool IsRemoteHostedPlayerWithNoSignal()
    {
        if (Monster.MonsterNetwork.isConnected == false)
            return false;

        if (IsPlayer() == false)
            return false;

        if (hasCreatorSignal == true)
            return false;

        if(IsSummonFriend() == true)
            return false;

        if (partyIndex == PartyIndex.TYPE.IntrusionAlly)
            return false;

        return isRemote;
    }


    protected void OnDestroy()
    {
        // Clears the controller before unregistering from LevelManager and from the UI navigation
        // list; each step is skipped when its singleton is gone.
        if (networkCtrl != null)
        {
            networkCtrl.Clear();
            networkCtrl = null;
        }

        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.RemoveNetAI(this);
        }

        if (LevelUIManager.Instance != null)
        {
            LevelUIManager.Instance.RemoveAiNavigation(this);
        }
    }
    #endregion
    #region Multi Game Cycle

    public void Revive()
    {
        SetRevival(true, 0, false);

        // After SetRevival, active skill cooldowns are reset when a skill manager exists.
        if (skillManager != null)
            skillManager.ResetActiveSkillCooltime();
    }
    #endregion
    #region Mutliplay condition
    public void MultiGameOver()
    {
        // A looping animation is replaced at once; otherwise the default animation is queued after
        // the current one. Movement stops in both cases.
        if (aniCtrl.IsCurrentLoop())
        {
            PlayDefaultAni(true, false);
        }
        else
        {
            PlayDefaultAniQueued();
        }
    
        MoveStop();
    }
    public void OnReciveDamage(AI hitter, int damage)
    {
        // Counts damage only for a boss in multiplayer, with positive damage and a hitter that has
        // a net view. Damage from the local player is credited to that player, and damage from a
        // summon goes to its owner AI. Damage from any other source is not recorded.
        if(damage <= 0)
            return;
        if(hitter == null)
            return;
        if(false == IsBoss())
            return;
        if(false == LevelPlayData.IsMulti())
            return;
        if(null == hitter.netView)
            return;

        // 멀티플레이에서 보스가 공격(대미지)받을때 통계
        if(hitter.netView.isMyPlayer == true)
        {
            PveGamePlayStat.AddDamage(hitter, damage);
        }
        else if(hitter.netView.isSummonObject == true)
        {
            // 소환객체가 때릴때 : 보스가 summoner의 총대미지 계측에 사용
            if(null != hitter.ownerInfo && null != hitter.ownerInfo.ownerAI)
                PveGamePlayStat.AddDamage(hitter.ownerInfo.ownerAI, damage);
        }
    }
    #endregion

    #region Network Kick

    public void ResetMultiKickTime()
    {
        if (networkCtrl == null)
            return;
        networkCtrl.ResetKickTime();
    }

    public void ChangeNetworkController(AI newAi)
    {
        // Does nothing without a controller or a new AI. Otherwise the controller is detached and
        // then attached to newAi.
        if (networkCtrl == null || newAi == null)
            return;

        networkCtrl.Dettach();
        networkCtrl.Attach(newAi);
    }
    #endregion
    #region Network action
    public void BroadcastTagPlayer(HERO_SWITCH switchType, int targetSlot, int tagSlot, int summonPoint, int tagHeroGroupId, float duration)
    {
        if (isBroadcastReady == false)
            return;

        // The RPC goes only to other clients, so the same arguments are applied locally right
        // after. The switch type is sent as an int and cast back in RemoteTagPlayer.
        netView.RPC(Monster.InGameRpc.RemoteTagPlayer.ToString(), 0, Monster.Targets.Others,
            (int)switchType, targetSlot, tagSlot, summonPoint, tagHeroGroupId, duration);
        RemoteTagPlayer((int)switchType, targetSlot, tagSlot, summonPoint, tagHeroGroupId, duration);

        // 캐릭터 Switch 중 조작 제한.
        if (IsPlayingPlayer(false) == true)
            LevelManager.Instance.SetControlEnabled(false);
    }

    public void RemoteTagPlayer(int switchTypeInt, int targetSlot, int tagSlot, int summonPoint, int tagHeroGroupId, float duration)
    {
        HERO_SWITCH switchType = (HERO_SWITCH)switchTypeInt;

        // The level manager performs the switch first. After that, a transformation begin moves
        // the controller to the transformed AI and stores the duration, and a transformation end
        // moves it back to the origin AI.
        LevelManager.Instance.TagPlayerRemote(switchType, targetSlot, tagSlot, summonPoint, tagHeroGroupId, this);

        if(transformInfo != null)
        {
            if(switchType == HERO_SWITCH.ByTransformationBegin)
            {
                if(transformInfo.transformAI != null)
                {
                    ChangeNetworkController(transformInfo.transformAI);
                    transformInfo.duration = duration;
                }
            }
            else if(switchType == HERO_SWITCH.ByTransformationEnd)
            {
                if(transformInfo.originAI != null)
                    ChangeNetworkController(transformInfo.originAI);
            }
        }
    }

    public void BroadcastUseSkill(TargetObject target, int skillIndex, bool normal = false, bool bCooltime = true)
    {
        if (isBroadcastReady == false)
            return;

        // target
        int targetId = 0;
        // The target is sent as its viewId, with 0 meaning none. A target that exists but has no
        // AI is logged and also sent as 0.
        if (target.IsExist() == true)
        {
            if (target.ai == null)
                Monster.MonsterNetwork.LogError("[BroadcastUseSkill] No target AI");
            else
                targetId = target.ai.viewId;
        }

        ResetMultiKickTime();
        
        // The parent's local rotation is sent with the skill, so receivers set the same facing
        // before casting.
        netView.RPC(Monster.InGameRpc.RemoteUseSkill.ToString(), 0, Monster.Targets.Others,
            targetId, skillIndex, normal, bCooltime, transform.parent.localRotation);
    }

    public void RemoteUseSkill(int targetViewId, int skillIndex, bool normal, bool bcooltime, Quaternion localRotation)
    {
        AI target = null;
        // A viewId of 0 leaves target null, which becomes an empty TargetObject below. A dead or
        // inactive unit logs and ignores the skill.
        if (targetViewId != 0)
        {
            target = LevelManager.Instance.FindNetAIWithViewId(targetViewId);
        }

        if(IsDead() == true)
        {
            Monster.MonsterNetwork.LogWarning("[RemoteUseSkill] Already dead. target = " + targetViewId);
            return;
        }
        if(false == gameObject.activeInHierarchy)
        {
            Monster.MonsterNetwork.LogWarning("[RemoteUseSkill] Already inaactive. target = " + targetViewId);
            return;
        }

        transform.parent.localRotation = localRotation;

        TargetObject to = new TargetObject();
        to.Init(target);

        this.SetTargetObject(to);
        skillManager.UseSkill_internal(skillIndex, normal, bcooltime);
    }

    public void BroadcastUseAutoSkill(AutoSkillInfo autoSkillInfo, AI targetAI, HitData hittedData)
    {
        if (isBroadcastReady == false)
            return;

        // target
        int targetId = (targetAI != null) ? targetAI.viewId : 0;

        // Only ids and flags are sent, and hittedData is not sent. Receivers rebuild the skill
        // info from the skill id, the kind and the common flag.
        netView.RPC(Monster.InGameRpc.RemoteUseAutoSkill.ToString(), 0, Monster.Targets.Others,
            targetId, autoSkillInfo.SkillId, autoSkillInfo.skillKind, autoSkillInfo.isCommon);
    }

    public void RemoteUseAutoSkill(int targetViewId, int skillId, SKILL_KIND skillkind, bool iscommon)
    {
        if(IsDead() == true)
            return;

        if(passiveSkills == null)
            return;

        // The call ends if the skill info cannot be rebuilt. The target lookup may give null, and
        // that value is passed on by ref.
        AutoSkillInfo autoSkillInfo = passiveSkills.CreateAutoSkillInfo(skillId, skillkind, iscommon);
        if(autoSkillInfo == null)
            return;
        AI ai = LevelManager.Instance.FindNetAIWithViewId(targetViewId);
        passiveSkills.DoUseSkill_internal(this, autoSkillInfo, ref ai, null);
    }

    public void BroadcastStopSkill()
    {
        if (isBroadcastReady == false)
            return;

        // An empty argument array is passed, matching the parameterless RemoteStopSkill.
        netView.RPC(Monster.InGameRpc.RemoteStopSkill.ToString(), 0, Monster.Targets.Others, new object[0]);
    }

    public void RemoteStopSkill()
    {
        if (IsDead() == true)
            return;

        skillManager.StopSkill_internal();
    }

    public void BroadcastCancelSkill(bool isSkill)
    {
        if (isBroadcastReady == false)
            return;

        netView.RPC(Monster.InGameRpc.RemoteCancelSkill.ToString(), 0, Monster.Targets.Others, isSkill);
    }

    public void RemoteCancelSkill(bool isSkill)
    {
        // Unlike RemoteStopSkill, this runs even when the unit is dead.
        skillManager.CancelSkill_internal(isSkill);
    }

    public void BroadcastGiveDamageGimmick(AI target, HitData hitData, int damage)
    {
        if (isBroadcastReady == false)
            return;

        ResetMultiKickTime();
        
        // Only the target viewId, the skill index, the damage and this unit's IsDead flag are
        // sent; the receiver rebuilds the hit data from the skill index.
        netView.RPC(Monster.InGameRpc.RemoteGiveDamageGimmick.ToString(), 0, Monster.Targets.Others,
            target.viewId, hitData.skillIndex, damage, IsDead());
    }

    public void RemoteGiveDamageGimmick(int targetId, int skillIndex, int damage, bool die)
    {
        var target =
            LevelManager.Instance.FindNetAIWithViewId(targetId);

        // Hit data is rebuilt from this unit's skill index with no critical flag and tagged as
        // coming from a skill signal.
        HitData hitData = skillManager.CreateHitData(skillIndex, false, SkillFrom.SkillSignal);
        GimmickPhaseData.ProcessHit(target, this, hitData, damage, die);
    }

    public void BroadcastGiveDamage(AI targetAI, HitData hitData,
        int damage, bool barrier, int useShield, int useReflection, bool passive, ABILITY usedImmuneId)
    {
        if (isBroadcastReady == false)
            return;

        // The target's dead state is read first and sent as the die flag. Boss damage stats are
        // recorded here because the RPC only reaches other clients.
        bool died = targetAI.IsDead();

        ResetMultiKickTime();        
        targetAI.OnReciveDamage(this, damage);
        netView.RPC(Monster.InGameRpc.RemoteGiveDamage.ToString(), 0, Monster.Targets.Others,
            targetAI.viewId, hitData.skillIndex, damage, useShield, useReflection,
            barrier, hitData.isCritical, died, passive, usedImmuneId);
        PveGamePlayStat.CollectAbusingForGiveDamage(Monster.MonsterNetwork.player, netView, damage, hitData.isCritical);
    }

    public void RemoteGiveDamage(AI targetAI, int skillIndex, int damage, int shield, int useReflection, bool barrier, bool critical, bool die, bool passive, ABILITY usedImmuneId)
    {
        // A target that is already dead here is logged and skipped, so no stats or effects are
        // applied.
        if(targetAI.IsDead() == true)
        {
            // 이미 죽은 경우.. debug log 정도만 남기고 skip..
            Monster.MonsterNetwork.LogWarning("Already dead : " + targetAI.viewId);
            return;
        }

        // Hit data is rebuilt locally from the attacker's skill index and the critical flag that
        // was sent; a null result ends the call.
        HitData hitData = skillManager.CreateHitData(skillIndex, critical, SkillFrom.SkillSignal);
        if (hitData == null)
            return;

        targetAI.OnReciveDamage(this, damage);

        TargetObject to = new TargetObject();
        to.Init(this);

        if(useReflection > 0)
        {
            // Reflection is recomputed locally and only compared with the amount that was sent. A
            // mismatch is logged, not corrected; for example, sent 30 against local 25 logs both
            // values.
            int localReflectionDamage = targetAI.UseReflection(to, hitData, damage);
            if(localReflectionDamage != useReflection)
            {
                Monster.MonsterNetwork.LogWarning(string.Format("Remote reflection damage : {0} Local reflection damage: {1}", useReflection, localReflectionDamage));
            }
        }

        // After the hit, the steps run in this order: force HP to 0 if the sender saw a kill, then
        // hit buffs, barrier, shield, immune text and finally the hit state.
        targetAI.HitDamage_Internal(/* attacked */damage, to, hitData, passive, useReflection);
        if(die == true && targetAI.IsDead() == false)
        {
            // 받은 HP 만큼 다 까이진 않을 수 있다.
            // direct damage 가 네트워크 끼리는 global sync 되서 그런 수가 있을 수 있다.
            // 네트워크 보정에서 direct damage율을 낮추다 보니 그런 경우가 있을 수 있다.
            // assaulter 도 그럴 수 있으므로 방어코드 넣음.
            targetAI.UpdateHP(0, false);
        }
        if(hitData.hitBuffList != null)
        {
            targetAI.ProcessHitBuff(hitData, this);
        }
        if(barrier == true)
        {
            targetAI.CheckBarrier(to, hitData);
        }
        if(shield > 0)
        {
            targetAI.UseShield(ref shield, hitData);
        }
        if(usedImmuneId != 0)
        {
            targetAI.hudText.Immune(targetAI.IsMyOrPvPPlayer(), usedImmuneId);
        }

        targetAI.HItState(to, hitData, new TargetObject());
        PveGamePlayStat.CollectAbusingForGiveDamage(Monster.MonsterNetwork.player, netView, damage, hitData.isCritical);
    }

    public void BroadcastAddBuff(HitBuffInfo buff, bool showIcon, AI targetAi)
    {
        if(false == isBroadcastReady)
            return;

        if(buff == null || netView == null || buff.Data == null)
            return;
        // Proportion-damage buffs are never broadcast, which matches the filter in
        // BroadcastRemoveBuff.
        if(Ability.IsProportionDamage(buff.Type))
            return;

        Monster.RemoteHitBuffInfo remoteBuff = Monster.RemoteHitBuffInfo.Create(buff);

        // With group id 0 the whole group data object is sent. Any other id is sent alone, and
        // RemoteAddBuffWithGroupId looks it up in Global.db.
        if(buff.Data.groupId == 0)
        {
            netView.RPC(Monster.InGameRpc.RemoteAddBuffWithGroupData.ToString(), 0, Monster.Targets.Others, remoteBuff, buff.Data, showIcon, targetAi.viewId);
        }
        else
        {
            netView.RPC(Monster.InGameRpc.RemoteAddBuffWithGroupId.ToString(), 0, Monster.Targets.Others, remoteBuff, buff.Data.groupId, showIcon, targetAi.viewId);
        }
    }

    public void RemoteAddBuffWithGroupId(Monster.RemoteHitBuffInfo remoteBuff, int abilityGroupId, bool showIcon, int targetViewId)
    {
        RemoteAddBuffWithGroupData(remoteBuff, Global.db.GetAbilityGroupData(abilityGroupId), showIcon, targetViewId);
    }

    public void RemoteAddBuffWithGroupData(Monster.RemoteHitBuffInfo remoteBuff, AbilityGroupData groupData, bool showIcon, int targetViewId)
    {
        // The buff goes to the target found by viewId, not to this unit, and a missing or dead
        // target drops it. The group data sent or looked up is assigned to the rebuilt buff.
        HitBuffInfo buff = Monster.RemoteHitBuffInfo.Create(remoteBuff);
        AI target = LevelManager.Instance.FindNetAIWithViewId(targetViewId);

        if(target == null)
            return;

        if(target.IsDead())
            return;

        buff.Data = groupData;
        target.buffManager.AddBuff_internal(buff, showIcon);
    }

    public void BroadcastRemoveBuff(List<ABILITY> removeBuffList_)
    {
        if(false == isBroadcastReady)
            return;

        // Works on a copy, so the caller's list is left unchanged. Example: a proportion-damage
        // entry and one other entry become a list holding only the other entry, which is sent. If
        // every entry is filtered out, no RPC goes out.
        List<ABILITY> removeBuffList = new List<ABILITY>(removeBuffList_);
        removeBuffList.RemoveAll(delegate(ABILITY a){    return Ability.IsProportionDamage(a);    });
        if(removeBuffList.Count == 0)
            return;

        netView.RPC(Monster.InGameRpc.RemoteRemoveBuff.ToString(), 0, Monster.Targets.Others, removeBuffList.ToArray());
    }
    public void RemoteRemoveBuff(ABILITY[] removeBuffList)
    {
        // A dead unit ignores the removal; the array is turned back into a list for the buff
        // manager.
        if(IsDead() == true)
            return;
        buffManager.RemoveBuff(new List<ABILITY>(removeBuffList));
    }

    public void BroadcastLevelUp(int level)
    {
        if (isBroadcastReady == false)
            return;

        netView.RPC(Monster.InGameRpc.RemoteLevelUp.ToString(), 0, Monster.Targets.Others, level);
    }
    public void RemoteLevelUp(int level)
    {
        // The level is applied even when the unit is dead or hidden; the animation plays only when
        // it is alive and its root is active.
        SetLevelUp(level);
        if(!IsDead() && GetRootGameObject().activeSelf == true)
        {
            LevelUpAnimation();
        }
    }

    /// <summary>
    /// The macro is a localization key. Null or empty shows nothing, and the bubble appears with no
    /// delay.
    /// </summary>
    public void RemoteChatMacro(string macro)
    {
        //이아이의 머리 위에 말풍선을 띠우자.

        if (string.IsNullOrEmpty(macro) == false)
            ShowBubbleTextWithDelay(0.0f, Localization.Get(macro));
    }

    public void BroadcastDie()
    {
        if (isBroadcastReady == false)
            return;

        // While a replay is being recorded, the death goes out as an RPC. Otherwise it is reported
        // to the network peer as a dead flag for viewId.
        if (Global.replay.IsRecord == true)
            netView.RPC(Monster.InGameRpc.RemoteDie.ToString(), 0, Monster.Targets.Others);
        else
            Monster.MonsterNetwork.netPeer.SetObjectDead(viewId, true);
    }
    public void RemoteDie()
    {
        if(IsDead() == true)
            return;

        // 죽이기 전에 체력을 0으로 만들어준다.
        UpdateHP(0, true);

        // RemoteFakeDie also sets HP to 0 first and passes the same arguments, except the second
        // one, which is false here and true there.
        GotoDie_internal(false, false, null, true);
    }

    public void BroadcastFakeDie()
    {
        if(isBroadcastReady == false)
            return;

        netView.RPC(Monster.InGameRpc.RemoteFakeDie.ToString(), 0, Monster.Targets.Others);
    }

    public void RemoteFakeDie()
    {
        if(IsDead() == true)
            return;

        // 죽이기 전에 체력을 0으로 만들어준다.
        UpdateHP(0, true);

        // Do not destroy
        GotoDie_internal(false, true, null, true);       
    }

    public void OnRevivePlayerObjectNotify()
    {
        // 다른 네트워크 객체의 부활.
        waitDeadPacket = false;

        // waitDeadPacket is cleared before this check, so the HP bar's delay state is reset even
        // when the unit is not dead and the revive is skipped.
        if(IsDead() ==  false)
        {
            Monster.MonsterNetwork.LogWarning("RemoteRevive error! - " + netView.viewId);
            return;
        }

        // Navigation is switched back on, with position and rotation updates, before the revive.
        navAgent.enabled = true;
        navAgent.updatePosition = true;
        navAgent.updateRotation = true;

        if (netView != null && netView.isMyCreated == true && IsPlayingPlayer(false))
        {
            LevelUIManager.Instance.HideMessage(1); // 기권 메시지 + 부활 대기 메시지     
        }

        // A local copy is used because TransformationBehaviour.Stop takes it by ref and may
        // replace it; Revive, the animation and the skill icons then act on the resulting AI. For
        // the local playing player, the audio listener is detached before the revive and attached
        // again after it.
        AI ai = this;
        if (ai.IsPlayingPlayer(false))
        {
            LevelManager.Instance.AttachAudioListener(false);
        }

        TransformationBehaviour.Stop(ref ai);
        ai.Revive();
        ai.PlayDefaultAni(true, false);

        if (ai.IsPlayingPlayer(false))
        {
            ai.ChangeSkillIcon();
            LevelManager.Instance.AttachAudioListener(true);
        }
    }


    public void BroadcastHudText(HUD_TYPE hudType)
    {
        if (isBroadcastReady == false)
            return;

        netView.RPC(Monster.InGameRpc.RemoteHudText.ToString(), 0, Monster.Targets.Others, hudType);
    }

    public void RemoteHudText(HUD_TYPE hudType)
    {
        if (IsDead() == true)
            return;

        // Only DODGE is handled; any other HUD type is ignored.
        switch (hudType)
        {
            case HUD_TYPE.DODGE:
            {
                hudText.Dodge(this.IsMyOrPvPPlayer());
                break;
            }
        }
    }

    public void BroadcastGameOver()
    {
        if (isBroadcastReady == false)
            return;

        // Sent only while a replay is active. Receivers end the replay and leave for the lobby
        // after 0.5 seconds.
        if (false == Global.replay.IsActive)
            return;
        

        netView.RPC(Monster.InGameRpc.RemoteGameOver.ToString(), 0, Monster.Targets.Others);
    }
    public void RemoteGameOver()
    {
        ExitReplay();
    }
    private void ExitReplay()
    {
        Global.replay.OnEnd();
        LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
    }
    public void BroadcastBossDamageWhenGameOver()
    {
        // Only the master client sends, and only once, because lockDamage blocks repeats and is
        // set after the send. At most the first three entries of damageTable, in enumeration
        // order, are sent, and unused slots stay 0. Example: with two entries, views is [a, b, 0]
        // and damages is [da, db, 0].
        if (Monster.MonsterNetwork.isMasterClient == false)
            return;

        // BossDamageWhenGameOverState::DoEnter()에서 이미 보냈다면 skip
        if (true == PveGamePlayStat.lockDamage)
            return;

        int[] views = new int[3];
        int[] damages = new int[3];
        var enumer = PveGamePlayStat.damageTable.GetEnumerator();
        for (int i = 0; enumer.MoveNext() && i < 3; i++)
        {
            views[i] = enumer.Current.Key;
            damages[i] = enumer.Current.Value;
        }

        netView.RPC(Monster.InGameRpc.RemoteBossDamageWhenGameOver.ToString(), 0, Monster.Targets.Others, views, damages);
        PveGamePlayStat.lockDamage = true;	// 연타된것 잠금
    }
    public void RemoteBossDamageWhenGameOver(int[] views, int[] damages)
    {
        // Zero view ids and views with no matching AI are skipped. Damages are applied even when
        // lockDamage is already set; afterwards the lock is set if it is not already.
        for(int i = 0; i < views.Length; ++i)
        {
            if (views[i] == 0)
                continue;
            AI ai = LevelManager.Instance.FindNetAIWithViewId(views[i]);
            if(ai == null)
                continue;

            PveGamePlayStat.SetDamage(ai, damages[i]);
        }

        // BossDamageWhenGameOverState::DoEnter()에서 이미 보냈다면 skip
        if (true == PveGamePlayStat.lockDamage)
            return;
        
        PveGamePlayStat.lockDamage = true;	// BossDamageWhenGameOverState::DoEnter()을 타지 않았다면 로컬 히트로 보구친것으로 판단
    }

    #endregion  // Multi.
    #endregion
    

    #region AI State
    State AddState(State originState, string scriptName)
    {
        // Adds a new component named by scriptName to the same GameObject. The original is
        // disabled but stays attached, and the new one is initialised and given the original's
        // enabled flag.
        GameObject gameobject    = originState.gameObject;
        bool prevEnable          = originState.enabled;
        
        originState.enabled = false;

        State added       = gameobject.AddComponent(scriptName) as State; 
        added.Init();
        added.enabled     = prevEnable;

        return added;
    }

    void FirstState(ref State curState)
    {
        State[] states   = curState.gameObject.GetComponents<State>();
        if(null == states)
            return;

        // Needs at least two State components and a current state that is not the first one. Then
        // the first inherits the enabled flag, the current one is disabled, and curState is
        // pointed at the first.
        if(false == (2 <= states.Length))
            return;

        if(curState == states[0])
            return;

        bool prevEnable  = curState.enabled;

        curState.enabled = false;
        states[0].enabled = prevEnable;

        curState  = states[0];
    }
    #endregion
}
