/*
 * Keeps, for one AI, every active buff and debuff grouped by ability type, and drives each one
 * from arrival to expiry. Incoming buffs enter through AddBuff, optionally after a delay
 * coroutine. In multiplayer or replay they first pass a network-ownership check.
 * AddBuffProcess_internal then filters out dead targets, Cleanse and immunity, scales
 * crowd-control time and stores a clone through AddTable. OnAddBuff and OnRemoveBuff apply and
 * undo each ability's side effects, such as animations, scale, immunity, effects, icons and the
 * named damage or heal coroutines, which re-read the table every tick. Update counts down timed
 * buffs while control is enabled; emptied ability types are queued and dropped from the table in
 * one pass by RemoveBuffTypeList, which also broadcasts them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class BuffManager : MonoBehaviour
{
    /// <summary>
    /// Filled from the same GameObject in Awake when left unassigned in the inspector; most add,
    /// remove and effect paths dereference it without a null check.
    /// </summary>
    [SerializeField]
    public AI ai;

    /// <summary>
    /// Ability keys whose lists have become empty. Keys are queued here instead of being removed at
    /// once, because removing from a Dictionary while a foreach or enumerator walks it invalidates
    /// the enumerator. RemoveBuffTypeList flushes the queue.
    /// </summary>
    private List<ABILITY> removeBuffTypeList = new List<ABILITY>();
    /// <summary>
    /// Abilities this AI currently ignores because of Immune buffs; created on the first Immune
    /// buff and holding each ability at most once.
    /// </summary>
    private List<ABILITY> immuneList;
    /// <summary>
    /// Crowd-control immunity switched on and off by animation signals through OnSignal_CCImmune;
    /// IsImmuneAgainstAbility checks it before every other immunity source.
    /// </summary>
    private List<ABILITY> immuneListByAniSignal;
    /// <summary>
    /// One list per ability type, holding every live instance in insertion order. Priority,
    /// movement and icon checks treat index 0 as the representative instance of its type.
    /// </summary>
    private Dictionary<ABILITY, List<HitBuffInfo>> buffTable = new Dictionary<ABILITY, List<HitBuffInfo>>(new ABILITYComparer());
    /// <summary>
    /// The start effect currently playing for each ability type, so a type never plays two start
    /// effects at once and the same name can be stopped later.
    /// </summary>
    private Dictionary<ABILITY, string> effectList = new Dictionary<ABILITY, string>();
    private DebuffTimeReduce debuffTimeReduce;
    private static Comparison<HitBuffInfo> aza;
    private GameObject cachedGameObject_;
    /// <summary>
    /// Created on the first ShieldBreak buff and then reused; OnEndShieldBreak only deactivates it.
    /// </summary>
    private AccumDamageGage shieldBreakGauge = null;

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes made by callers act on this
    /// component's state directly.
    /// </summary>
    public Dictionary<ABILITY, List<HitBuffInfo>> BuffTable { get { return buffTable; } }
    public List<ABILITY> ImmuneList { get { return immuneList; } }

    /// <summary>
    /// Created on first access; AddTable uses it only when DebuffTimeReduce.IsUse reports that this
    /// AI needs it.
    /// </summary>
    public DebuffTimeReduce DebuffTimeReduce_
    {
        get
        {
            if (debuffTimeReduce == null)
                debuffTimeReduce = new DebuffTimeReduce();
            return debuffTimeReduce;
        }
    }

    /// <summary>
    /// Looks up the GameObject once and serves the cached reference afterwards; AddBuff uses it to
    /// test activeInHierarchy before starting a delay coroutine.
    /// </summary>
    private GameObject cachedGameObject
    {
        get
        {
            if (null == cachedGameObject_)
            {
                cachedGameObject_ = this.gameObject;
            }
            return cachedGameObject_;
        }
    }

    private void Awake()
    {
        if (ai == null)
            ai = GetComponent<AI>();
    }

    private void OnDestroy()
    {
        removeBuffTypeList.Clear();
    }

    /// <summary>
    /// Runs the countdown for every timed buff. It removes expired instances with their side
    /// effects, refreshes icons for surviving types and finally flushes the queue of emptied types.
    /// </summary>
    private void Update()
    {
        if (null == buffTable) return;

        // While the level is missing or control is disabled, no buff time passes at all, so
        // durations resume where they stopped.
        if (LevelManager.Instance == null || !LevelManager.Instance.isControlEnabled())
            return;

        // 버프 시간 및 No Tick Time 체크
        foreach (var buffTableData in buffTable)
        {
            var buffList = buffTableData.Value;
            for (int i = 0; i < buffList.Count; i++)
            {
                var buffData = buffList[i];
                if (!buffList.Valid(i))
                    continue;

                // Persistent buffs never expire here; they leave only through the explicit removal
                // methods.
                if (buffData.IsPersist)
                    continue;

                // The global rate scales elapsed time. For example, a rate of 1.5 in a 0.02 s
                // frame takes 0.03 s off Time.
                float time = BattleBalanceData.BufftimeRate;

                // 시간 감소
                buffData.Time -= Time.deltaTime * time;
                if (buffData.Time <= 0)
                {
                    // Removing first and stepping i back keeps the element that shifts into slot i
                    // from being skipped. Because Count already excludes the expired instance, the
                    // start effect stops only with the last instance: with two Burns, the first to
                    // expire leaves Count 1 and the effect keeps playing.
                    buffList.RemoveAt(i--);
                    OnRemoveBuff(buffData, buffList.Count <= 0);
                    // Dealloc comes after OnRemoveBuff, which still reads the instance's type,
                    // effects and parameters.
                    buffData.Dealloc();
                }
            }

            int buffCount = buffList.Count;
            if (buffCount == 0)
            {
                // Queued instead of removed because the dictionary is still being enumerated by
                // the surrounding foreach.
                removeBuffTypeList.Add(buffTableData.Key);
            }
            else
            {
                UpdateBuffIcon(buffList);
            }
        }

        // Runs after the loop has finished with the enumerator, so the dictionary can now be
        // modified.
        RemoveBuffTypeList();
    }

    /// <summary>
    /// Picks which instances of one ability type drive its HUD icons. Stackable multi-icon types
    /// update one icon per instance. Otherwise at most three icons are updated, one for the
    /// longest-lasting instance in each skill-kind group.
    /// </summary>
    private void UpdateBuffIcon(List<HitBuffInfo> buffList)
    {
        // The first instance decides for the whole list: if it is persistent, no icon of this type
        // is updated here.
        HitBuffInfo buffData = buffList[0];

        if (buffData.IsPersist)
            return;

        int buffCount = buffList.Count;
        // 버프 아이콘 특성상 buffCount가 2개 이상이 될 수 있는 경우는 스택 가능한 수치로서
        // BuffIconUpdate() 함수 내부에서 알아서 아이콘 체크 하므로
        // 다음 코드는 스택성 수치가 있는 버프가 들어왔을 때 버프 아이콘 표시 순서가 엉키지 않게 하는 코드
        // JimHead지역의 따라다니는 화살 표시 등
        if (buffData.IsMultipleIconUsed())
        {
            // Every instance gets its own icon update in list order, keeping the display order
            // stable for stackable values.
            for (int i = 0; i < buffCount; i++)
            {
                ai.UpdateBuffIcon(buffList[i], ai.IsMob());
            }
        }
        else
        {
            // Worked case: uniform buffs with 3 s and 7 s left plus one equip buff with 2 s left
            // update the icons with the 7 s uniform buff and the 2 s equip buff; the other group
            // stays untouched.
            float uniformSkillMaxTime = 0;
            float equipSkillMaxTime = 0;
            float otherSkillMaxTime = 0;
            bool isUniformSkillUsed = false;
            bool isEquipSkillUsed = false;
            bool isOtherSkillUsed = false;
            HitBuffInfo equipSkillBuffData = buffList[0];
            HitBuffInfo otherSkillBuffData = buffList[0];

            for (int i = 0; i < buffCount; ++i)
            {
                if (buffList[i].skillKind == SKILL_KIND.UniformSkill)
                {
                    // The strict comparison keeps the earliest instance on equal times. Because
                    // maxima start at 0, an instance with no positive time is never chosen, and a
                    // group without one keeps buffList[0] as its candidate.
                    if (uniformSkillMaxTime < buffList[i].Time)
                    {
                        uniformSkillMaxTime = buffList[i].Time;
                        buffData = buffList[i];
                    }
                    isUniformSkillUsed = true;
                }
                else if (buffList[i].skillKind == SKILL_KIND.EquipSkill)
                {
                    if (equipSkillMaxTime < buffList[i].Time)
                    {
                        equipSkillMaxTime = buffList[i].Time;
                        equipSkillBuffData = buffList[i];
                    }
                    isEquipSkillUsed = true;
                }
                else
                {
                    if (otherSkillMaxTime < buffList[i].Time)
                    {
                        otherSkillMaxTime = buffList[i].Time;
                        otherSkillBuffData = buffList[i];
                    }
                    isOtherSkillUsed = true;
                }
            }

            if (isUniformSkillUsed)
            {
                ai.UpdateBuffIcon(buffData, ai.IsMob());
            }
            if (isEquipSkillUsed)
            {
                ai.UpdateBuffIcon(equipSkillBuffData, ai.IsMob());
            }
            if (isOtherSkillUsed)
            {
                ai.UpdateBuffIcon(otherSkillBuffData, ai.IsMob());
            }
        }
    }

    // 현재 버프 리스트 얻기
    public List<HitBuffInfo> GetAllBuffList()
    {
        // Collects clones of every inheritable buff across all types. The result is null, not an
        // empty list, when nothing qualifies or the table is absent.
        if (null == buffTable) return null;
        List<HitBuffInfo> out_list = null;

        // 온갖 버프를 다 넣어주기
        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            var list = e.Current.Value;
            for (int i = 0, length = list.Count; i < length; ++i)
            {
                var buff = list[i];

                // 버프 조건
                if (false == buff.CanInherit())
                    continue;

                if (null == out_list)
                    out_list = new List<HitBuffInfo>();

                // Callers receive clones rather than the table's own instances, which this manager
                // deallocates when they expire.
                var buffClone = list[i].Clone() as HitBuffInfo;
                out_list.Add(buffClone);
            }
        }

        return out_list;
    }

    // 언타겟시 버프 리스트 얻기
    public List<HitBuffInfo> GetMainTainBuffList()
    {
        // Same collection as GetAllBuffList, but it keeps only uniform-skill buffs flagged
        // KeepWhenTagging and returns clones, or null when none qualify.
        if (null == buffTable) return null;
        List<HitBuffInfo> out_list = null;

        // 온갖 버프를 다 넣어주기
        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            var list = e.Current.Value;
            for (int i = 0, length = list.Count; i < length; ++i)
            {
                var buff = list[i];

                // 유니폼 스킬에 의해 발생된 버프들에 한해 파티원 교체해도 유지되는 버프라는 조건만 체크한다.
                if (buff.skillKind != SKILL_KIND.UniformSkill)
                    continue;

                if (buff.KeepWhenTagging == false)
                    continue;

                if (null == out_list)
                    out_list = new List<HitBuffInfo>();

                var buffClone = list[i].Clone() as HitBuffInfo;
                out_list.Add(buffClone);
            }
        }

        return out_list;
    }

    /// <summary>
    /// A null list is ignored; each element goes through the single-buff overload with the same
    /// flags, so each element may independently be delayed, rejected or stored.
    /// </summary>
    public void AddBuff(List<HitBuffInfo> buffList, bool showIcon = true, bool useImmune = true)
    {
        if (buffList == null)
            return;

        int length = buffList.Count;
        for (int i = 0; i < length; ++i)
        {
            AddBuff(buffList[i], showIcon, useImmune);
        }
    }

    /// <summary>
    /// Proportion-damage abilities never enter the table here. A positive Delay defers the add to a
    /// coroutine; otherwise the buff is processed at once.
    /// </summary>
    public void AddBuff(HitBuffInfo buff, bool showIcon = true, bool useImmune = true)
    {
        if (buff == null)
            return;

        if (Ability.IsProportionDamage(buff.Type))
            return;

        if (0 < buff.Delay)
        {
            // Unity cannot start a coroutine on an inactive object, so a delayed buff aimed at an
            // inactive object is dropped here.
            if (cachedGameObject.activeInHierarchy == false)
                return;

            StartCoroutine(AddBuffRoutine(buff, showIcon, useImmune));
        }
        else
        {
            AddBuffProcess(buff, showIcon, useImmune);
        }
    }

    /// <summary>
    /// Waits for the buff's Delay and then adds a clone, provided the AI still exists, its root
    /// object is active and it is alive; otherwise the buff is silently dropped.
    /// </summary>
    IEnumerator AddBuffRoutine(HitBuffInfo buff, bool showIcon, bool useImmune = true)
    {
        if (buff == null)
            yield break;

        // 딜레이 동안 버프가 수정될 수 있으므로 객체 복사를 해서 사용해야 한다. (ex. 랜덤버블 유리구슬)
        var cloneBuff = buff.Clone() as HitBuffInfo;

        // The clone's own Delay is used, so later changes to the caller's instance cannot change
        // the wait or the values that are finally applied.
        yield return new WaitForSeconds(cloneBuff.Delay);
        if (ai != null && ai.GetRootGameObject().activeSelf && ai.IsDead() == false)
            AddBuffProcess(cloneBuff, showIcon, useImmune);
    }

    /// <summary>
    /// Offline, the buff is applied locally. In multiplayer or replay it is applied only on the
    /// client that owns either the caster or this AI; that owner then broadcasts the stored clone,
    /// or null when AddBuffProcess_internal rejected the buff.
    /// </summary>
    private void AddBuffProcess(HitBuffInfo buff, bool showIcon = true, bool useImmune = true)
    {
        // 서버플레이의 경우 오너 기준으로 처리되기 때문에 버프의 AI 기준으로 Remote 실행 처리
        if (LevelPlayData.IsMulti() || Global.replay.IsActive)
        {
            AI useAi = null;
            if (IsRemoteExecute(buff, ref useAi))
                return;

            buff = AddBuffProcess_internal(buff, showIcon, useImmune);

            // 이펙트 처리가 내부에서 되기 때문에 실패한 경우 useAi is Null
            if (useAi != null)
                useAi.BroadcastAddBuff(buff, showIcon, ai);
        }
        else
            AddBuffProcess_internal(buff, showIcon, useImmune);
    }

    /// <summary>
    /// Returns true when this client must not apply the buff. A caster-cast buff without a trigger
    /// is owned by the caster's AI when that AI is local; failing that, this AI owns it when it is
    /// local. The chosen owner comes back through useAi. A null buff is always skipped.
    /// </summary>
    private bool IsRemoteExecute(HitBuffInfo buff, ref AI useAi)
    {
        if (buff == null)
            return true;

        if (buff.caster.HasAI() && buff.trigger == null)
        {
            var casterAi = buff.caster.ai;
            if (casterAi != null && casterAi.isNetworkMine)
            {
                useAi = casterAi;
                return false;
            }
        }

        if (ai != null && ai.isNetworkMine)
        {
            useAi = ai;
            return false;
        }

        return true;
    }

    // AddBuff-> AddBuffProcess -> AddBuffProcess_Internal
    private HitBuffInfo AddBuffProcess_internal(HitBuffInfo buff, bool showIcon, bool useImmune)
    {
        if (buff.Type == ABILITY.None)
            return null;

        if (ai == null)
            return null;

        if (ai.IsDead() && Ability.CanUseWhenDead(buff.Type) == false)
            return null;

        // Computed once and used both for the Cleanse rule and for the crowd-control time scaling
        // below.
        var isBuffDebuff = buff.IsDebuff();

        if (IsExist(ABILITY.Cleanse) && isBuffDebuff)
            return null;

        if (useImmune)
        {
            // The returned ability is the one shown in the HUD Immune text; for element dots it is
            // the element immunity, for example ImmuneFire for Burn.
            var buffType = IsImmuneAgainstAbility(buff.Type);
            if (buffType != ABILITY.None)
            {
                ai.hudText.Immune(ai.IsPlayingPlayer(), buffType);
                return null;
            }

            // The second immunity check works by the buff's group id through the AI's status
            // sub-type, independent of the ability lists.
            if (ai.StatusSubType.IsImmune(buff.GroupId))
            {
                ai.hudText.Immune(ai.IsPlayingPlayer(), buff.Type);
                return null;
            }
        }

        // Move Stop
        if (buff.IsMovable() == false && ai.GetRootGameObject().activeSelf == true)
        {
            // 카드타이머짤림 버그로 인해 수정
            ai.MoveStop();
            // Movement stops only while the root object is active; an inactive AI keeps its path.
            ai.ResetPath();
        }

        // Add
        HitBuffInfo buffdata_ = null;
        // Only debuffs are scaled by the target's weight. For example, a 4 s debuff with
        // CrowdControlTimeWeight 0.5 is stored with 2 s.
        float buffTime = buff.Time;
        if (isBuffDebuff == true)
            buffTime = buff.Time * ai.status.CrowdControlTimeWeight;

        // The table receives its own clone, so callers may Dealloc their instance right after
        // AddBuff, as AddBuffWithAbilityGroupId does.
        buffdata_ = buff.Clone() as HitBuffInfo;
        buffdata_.Time = buffTime;
        AddBuff_internal(buffdata_, showIcon);
        return buffdata_;
    }

    /// <summary>
    /// Stores the buff and then runs its side effects. The existence flag is read before AddTable
    /// so that OnAddBuff can tell a first instance from a repeat.
    /// </summary>
    public void AddBuff_internal(HitBuffInfo buff, bool showIcon)
    {
        bool exsit = IsExist(buff.Type);
        bool removed = false;

        // Table로 넘어가도 될 주인과 안될 주인으로 나뉜다.
        AddTable(buff, ref removed);
        // removed is set only by the non-stackable replacement branch of AddTable. The replaced
        // instances were removed without stopping their start effect, so OnAddBuff treats the buff
        // as new: dots restart, and AddEffect finds the effect already listed and leaves it
        // running.
        if (removed) exsit = false; // 이펙트가 기존 상태를 타고 가도록 하기 위해..

        OnAddBuff(buff.Type, buff, exsit, showIcon);
    }

    // PvP 전용 - 서버 동기화로 들어오는데 여기에 아직 살아 있으면... 날린다.
    public void AddBuff_PVPPlay(HitBuffInfo buff)
    {
        bool removed = false;
        bool exsit = IsExist(buff.Type);

        AddTable(buff.Clone() as HitBuffInfo, ref removed);
        // 이펙트가 기존 상태를 타고 가도록 하기 위해..

        OnAddBuff(buff.Type, buff, exsit);
    }

    /// <summary>
    /// Removes every buff of every type with full side effects. Icons are cleared first and
    /// summoned mobs are ended with -1. The table and queue are then cleared directly, since
    /// RemoveBuffList with ABILITY.None queues nothing.
    /// </summary>
    public void ClearAllBuff()
    {
        if (null == buffTable)
            return;

        ai.RemoveAllBuffIcons();

        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            var list = e.Current.Value;
            RemoveBuffList(ref list, ABILITY.None, true);
        }
        ai.EndSummonMob(-1);

        buffTable.Clear();
        removeBuffTypeList.Clear();
    }

    /// <summary>
    /// With a type, it is true only when that type has at least one instance. With ABILITY.None, it
    /// is true when any key is present, including a key whose list has emptied but is still waiting
    /// in the removal queue.
    /// </summary>
    public bool IsExist(ABILITY type = ABILITY.None)
    {
        if (buffTable != null)
        {
            if (type != ABILITY.None)
            {
                if (buffTable.ContainsKey(type))
                    return buffTable[type].Count > 0;
                return false;
            }

            return buffTable.Count > 0;
        }
        return false;
    }

    /// <summary>
    /// Returns the oldest instance of the type that was cast by the given skill id, or null when
    /// there is none.
    /// </summary>
    public HitBuffInfo GetFirstBuff(ABILITY type, int skillId)
    {
        if (IsExist(type) && buffTable[type].Count > 0)
        {
            for (int i = 0; i < buffTable[type].Count; ++i)
            {
                if (buffTable[type][i].skillId == skillId)
                {
                    return buffTable[type][i];
                }
            }
        }

        return null;
    }
    /// <summary>
    /// Returns the oldest surviving instance of the type, or null when the type has no instances.
    /// </summary>
    public HitBuffInfo GetFirstBuff(ABILITY type)
    {
        if (IsExist(type))
            return buffTable[type][0];

        return null;
    }

    // ABILITY type default = ABILITY.None , bool makeClone default = false , bool sort default = false
    public List<HitBuffInfo> GetBuffList(ABILITY type = ABILITY.None, bool makeClone = false, bool sort = false)
    {
        if (null == buffTable) return null;

        if (type == ABILITY.None)
        {
            List<HitBuffInfo> out_list = null;

            // 모든 버프 가져오기
            var e = buffTable.GetEnumerator();
            while (e.MoveNext())
            {
                var list = e.Current.Value;
                if (list == null)
                    continue;

                for (int i = 0, length = list.Count; i < length; ++i)
                {
                    var buff = list[i];

                    if (null == out_list)
                        out_list = new List<HitBuffInfo>();

                    out_list.Add(buff);
                }
            }

            if (null == out_list)
                return null;


            if (sort == true)
            {
                // List.Sort is not stable, so instances with equal uid may come back in either
                // order.
                out_list.Sort(
                    delegate (HitBuffInfo lhs, HitBuffInfo rhs)
                    {
                        if (lhs.uid < rhs.uid)
                            return -1;
                        else if (lhs.uid > rhs.uid)
                            return 1;
                        return 0;
                    }
                );
            }


            // Cloning happens after sorting, so the cloned list keeps the uid order.
            if (makeClone == true)
            {
                var clonedList = new List<HitBuffInfo>();
                for (int i = 0, length = out_list.Count; i < length; ++i)
                {
                    clonedList.Add(out_list[i].Clone() as HitBuffInfo);
                }
                out_list = clonedList;
            }

            return out_list;
        }

        if (IsExist(type))
            return buffTable[type];

        return null;
    }

    /// <summary>
    /// Runs the per-ability side effects for an added buff, then shows its effect, icon and
    /// auto-ability triggers while the AI is alive. It runs for every add, including repeat stacks
    /// and immediate abilities that AddTable never stores.
    /// </summary>
    public void OnAddBuff(ABILITY type, HitBuffInfo buffData, bool isBuffExist, bool showIcon = true)
    {
        switch (type)
        {
            case ABILITY.Freeze:
            case ABILITY.Paralysis:
                ai.aniCtrl.Reset();
                ai.aniCtrl.Stop();
                break;
            case ABILITY.Stun:
                ai.aniCtrl.PlayWithCheckLoop("stun", true, false);
                break;
            case ABILITY.Snare:
            case ABILITY.Bind:
                ai.aniCtrl.PlayWithCheckLoop("stun", true, false);
                break;
            case ABILITY.RecoveryHPAdd:
                // Heal coroutines are restarted on every add. Because HealAbsoluteHP heals before
                // its first wait, each new stack triggers an immediate heal.
                StopCoroutine("HealAbsoluteHP");
                StartCoroutine("HealAbsoluteHP");
                break;
            case ABILITY.RecoveryHPRate:
                StopCoroutine("HealRate");
                StartCoroutine("HealRate");
                break;
            case ABILITY.Bleed:
                // Dot loops start only for the first instance; later stacks join the running loop,
                // which re-reads the whole list every tick.
                if (false == isBuffExist)
                {
                    StopCoroutine("Bleed");
                    StartCoroutine("Bleed");
                }
                break;
            case ABILITY.Fright:
                if (false == isBuffExist)
                {
                    StopCoroutine("Fright");
                    StartCoroutine("Fright");
                }
                break;
            case ABILITY.Burn:
                if (false == isBuffExist)
                {
                    StopCoroutine("Burn");
                    StartCoroutine("Burn");
                }
                break;
            case ABILITY.Chill:
                // Chill restarts on every add, and Chill deals its damage before waiting, so each
                // new Chill stack causes an immediate tick.
                StopCoroutine("Chill");
                StartCoroutine("Chill");
                break;
            case ABILITY.Poison:
                if (false == isBuffExist)
                {
                    StopCoroutine("Poison");
                    StartCoroutine("Poison");
                }
                break;
            case ABILITY.Curse:
                if (false == isBuffExist)
                {
                    StopCoroutine("Curse");
                    StartCoroutine("Curse");
                }
                break;
            case ABILITY.Shock:
                if (false == isBuffExist)
                {
                    StopCoroutine("Shock");
                    StartCoroutine("Shock");
                }
                break;
            case ABILITY.BerserkerDot:
                if (false == isBuffExist)
                {
                    StopCoroutine("BerserkerDot");
                    StartCoroutine("BerserkerDot");
                }
                break;

            case ABILITY.Cleanse:
                // Cleanse removes every type whose IsBuff is false, and Cancel removes every type
                // whose IsBuff is true. Keys are queued, not deleted, so the table is never
                // modified while RemoveBuff enumerates it.
                RemoveBuff(false);
                break;
            case ABILITY.Cancel:
                RemoveBuff(true);
                break;
            case ABILITY.Polymorph:
                ai.StartPolymorph();
                break;
            case ABILITY.Web:
                ai.StartWebPolymorph();
                break;
            case ABILITY.ScaleUp:
            case ABILITY.ScaleUp02:
                // The scale is the sum of Param1 over all instances of the type, not just the new
                // one.
                ai.SetScaleUp(GetBuffParam(type));
                break;
            case ABILITY.ScaleDown:
            case ABILITY.ScaleDownBuff:
            case ABILITY.ScaleDown02:
                ai.SetScaleDown(GetBuffParam(type));
                break;
            case ABILITY.Immune:
                // Param1 holds the ability id to become immune to; AddImmuneList also ends any
                // instances of that ability already present.
                AddImmuneList((ABILITY)buffData.Param1);
                break;
            case ABILITY.Invisibility:
                ai.aniCtrl.SendShaderSignal(ShaderController.ShaderType.Alpha, buffData.Param1, true);

                break;
            case ABILITY.Silence:
                if (ai.IsPlayingPlayer())
                {
                    LevelUIManager.Instance.EnableSkillButton(false);
                }
                break;
            case ABILITY.SummonStatic:
                ai.SummonMobWithBuffData(buffData);
                break;
            case ABILITY.Suicide:
                ai.GotoDie(ai, true, true);
                break;
            case ABILITY.CooltimeReset:
                ai.skillManager.ResetCooltime((int)buffData.Param1);
                break;
            case ABILITY.Revival:
                // Param1 is a fraction of max HP. For example, 0.3 with MaxHp 1000 revives with
                // 300 HP.
                ai.GotoRevive((int)(buffData.Param1 * ai.status.MaxHp), buffData.Param2);
                break;
            case ABILITY.CoolTimeDown:
            case ABILITY.CoolTimeUp:
            case ABILITY.ConvertCoolTimeDown:
                ai.skillManager.OnChangedCoolTimeRate();
                break;
            case ABILITY.UnionCoolTimeDown:
            case ABILITY.UnionCoolTimeUp:
                if (LevelManager.Instance)
                {
                    // The union cooldown rate is pushed only when this AI is the active hero.
                    if (ai == LevelManager.Instance.GetActiveHeroAI())
                    {
                        LevelManager.Instance.Cooltime.OnChangeUnionCooltimeRate(ai.status.UnionCooltimeRate);

                    }
                }
                break;
            case ABILITY.Transform:
                TransformationBehaviour.Begin(ai, buffData.Time);
                break;
            case ABILITY.AccumDamage:
            case ABILITY.AccumDamagePhysical:
            case ABILITY.AccumDamageEnergy:
            case ABILITY.AccumPureDamage:
            case ABILITY.AccumPureDamagePhysical:
            case ABILITY.AccumPureDamageEnergy:
                // Every accumulated-damage variant resets both the physical and energy counters.
                ai.skillManager.AccumDamagePhysic = 0;
                ai.skillManager.AccumDamageEnergy = 0;
                break;
            case ABILITY.AccumGiveDamage:
                ai.skillManager.AccumGiveDamage = 0;
                ai.skillManager.AccumGiveDamageMax = (int)buffData.Param2;
                break;
            case ABILITY.AccumGivePureDamage:
                ai.skillManager.AccumGivePureDamage = 0;
                ai.skillManager.AccumGivePureDamageMax = (int)buffData.Param2;
                break;
            case ABILITY.Provoke:
                // Targets the caster; the Provoke coroutine then watches that caster and ends the
                // provocation if it dies or deactivates.
                ai.ProvokeTarget(buffData.caster);
                StopCoroutine("Provoke");
                StartCoroutine("Provoke");
                break;
            case ABILITY.OrderToAI_PhaseIndex:
                AIOrder.OrderToMobGroup(AIOrder.Type.SelectPhaseOfAIComponent, (int)buffData.Param1, (int)buffData.Param2);
                break;
            case ABILITY.OrderToAI_SkillIndex:
                AIOrder.OrderToMobGroup(AIOrder.Type.UseSkill, (int)buffData.Param1, (int)buffData.Param2);
                break;
            case ABILITY.ApplyOtherByTarget:
                Debug.LogError("이 디버프가 직접 Add 되면 않됨, 타겟 대상이 항상 필요한 디버프임", LogFilter.SYSTEM);
                break;
            case ABILITY.ShieldBreak:
                OnBeginShieldBreak(buffData);
                break;
            case ABILITY.HPRateUp:
                // Scales current HP and truncates. For example, 800 HP with Param1 0.25 becomes
                // 1000; OnRemoveBuff divides by the same factor, giving 800 back if HP did not
                // change meanwhile.
                int newHp = (int)(ai.GetHP() * (1f + buffData.Param1));
                ai.UpdateHP(newHp);
                break;
            case ABILITY.DurationUp:
                IncreaseDuration(type, buffData);
                break;
        }

        // A dead AI gets no step effect, effect, icon or auto-ability trigger, although the switch
        // above has already run.
        if (ai.IsDead() == false)
        {
            // 연출 AddStepEffectData -> buffData.param1을 기준으로 해당 AI가 연출용 버프이펙트를 들고 있게 하는 함수. 이펙트 연출 처리와 버프의 적용을 다르게 하기 위해 임시적으로 추가한 함수이다.
            ai.AddStepEffectData(buffData);

            bool noEffect = Ability.NoEffectAndIcon(type);
            // The start effect is added only for the first instance of a type and only when the
            // ability is not flagged as having no effect or icon.
            if (false == isBuffExist && false == noEffect)
            {
                bool effectVisible = buffData.IsEffectVisible;
                if (effectVisible == true)
                    AddEffect(buffData);
            }

            // Icons are shown for every add, so repeat stacks refresh the icon.
            if (buffData.IsIconDisplay && false == noEffect)
            {
                bool isComicsCardSkill = (buffData.skillKind == SKILL_KIND.ComicsCardSkill);
                ai.ShowBuffIcon(buffData, showIcon, isComicsCardSkill);
            }

            ai.CheckAutoAbiliby(AUTOABILITY_CONDITION.HitAbility, ai, null, false, (int)type);
        }
    }

    /// <summary>
    /// Extends buffs that already exist by Param2 seconds. Param1 names the target type.
    /// ABILITY.None targets every type, but then debuffs are skipped; a named type is extended
    /// whether it is a buff or a debuff. Instances with no time left are left alone. For example,
    /// Param1 None and Param2 3 add 3 s to each timed non-debuff.
    /// </summary>
    private void IncreaseDuration(ABILITY ability, HitBuffInfo buffData)
    {
        ABILITY anyAbilityIfNone = (ABILITY)buffData.Param1;
        var listBuffs = GetBuffList(anyAbilityIfNone);

        if (listBuffs == null)
            return;

        int listBuffsCnt = listBuffs.Count;
        for (int i = 0; i < listBuffsCnt; i++)
        {
            var itemBuff = listBuffs[i];
            if (itemBuff.Time <= 0)
                continue;

            if ((ABILITY)anyAbilityIfNone == ABILITY.None)
            {
                if (itemBuff.IsDebuff())
                    continue;
            }

            if (ability == ABILITY.DurationUp)
                itemBuff.Time += buffData.Param2;
        }
    }

    /// <summary>
    /// Extends an incoming timed buff before it is stored. A debuff uses the DurationUp buffs of
    /// its caster; any other buff uses this AI's own. Only the first matching DurationUp applies.
    /// </summary>
    private void IncreaseDuration(HitBuffInfo buffData)
    {
        List<HitBuffInfo> holderDurationUp = null;

        // Debuff의 경우 내가 걸어준 놈의 DurationUp 능력을 기반으로계산해준다.   
        if (buffData.IsDebuff())
        {
            if (buffData.caster.HasAI())
                holderDurationUp = buffData.caster.ai.buffManager.GetBuffList(ABILITY.DurationUp);
        }
        else
        {
            holderDurationUp = GetBuffList(ABILITY.DurationUp);
        }

        if (holderDurationUp != null)
        {
            for (int i = 0, length = holderDurationUp.Count; i < length; ++i)
            {
                var item = holderDurationUp[i];
                var abilityType = (ABILITY)item.Param1;

                // The break makes list order decide. For example, with DurationUp entries [None,
                // +2] then [Burn, +5], an incoming Burn gets only +2.
                if (abilityType == ABILITY.None || abilityType == buffData.Type)
                {
                    buffData.Time += item.Param2;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Undoes one instance's side effects. isRemoveEffect stops the type's start effect; callers
    /// pass true only when no other instance of the type remains. A visible buff plays its end
    /// effect, and isRemoveIcon removes its icon. The switch then reverses the ability-specific
    /// changes.
    /// </summary>
    private void OnRemoveBuff(HitBuffInfo buff, bool isRemoveEffect, bool isRemoveIcon = true)
    {
        string effectString = null;
        bool effectVisible = buff.IsEffectVisible;

        if (isRemoveEffect)
            RemoveEffect(buff.Type);  // validity check

        if (effectVisible == true)
        {
            bool applyEffectShader = false;
            // The end effect drives the shader only when no buff of greater priority is active.
            if (false == AbilityPriority.HasGreaterPeriority(this, buff))
                applyEffectShader = true;

            if (buff.Data != null && false == string.IsNullOrEmpty(buff.EndEffect))
            {
                ai.aniCtrl.SendEffectSignal(buff.EndEffect, EFFECTSIGNAL_OPTION.None, applyEffectShader);
            }
            else
            {
                effectString = buff.GetEndEffect();
                if (false == string.IsNullOrEmpty(effectString))
                    if (effectString.Length > 2)
                        ai.aniCtrl.SendEffectSignal(effectString, EFFECTSIGNAL_OPTION.None, applyEffectShader);
            }
        }

        if (isRemoveIcon)
        {
            ai.RemoveBuffIcon(buff);
        }

        switch (buff.Type)
        {
            case ABILITY.Polymorph:
                ai.EndPolymorph();
                break;
            case ABILITY.ScaleUp02:
            case ABILITY.ScaleUp:
                ai.ResetScaleUp(0f);
                break;
            case ABILITY.ScaleDownBuff:
            case ABILITY.ScaleDown02:
            case ABILITY.ScaleDown:
                ai.ResetScaleDown(0f);
                break;
            case ABILITY.Immune:
                // The immunity named by this buff's Param1 is removed, parsed back to an
                // ability id.
                RemoveImmuneList(((int)buff.Param1).ToString());

                break;
            case ABILITY.Invisibility:
                ai.aniCtrl.SendShaderSignal(ShaderController.ShaderType.Alpha, 1, true);
                break;
            case ABILITY.Web:
                ai.EndPolymorph();
                break;
            case ABILITY.Silence:
                if (ai.IsPlayingPlayer())
                {
                    LevelUIManager.Instance.EnableSkillButton(true, true);
                }
                break;
            case ABILITY.Stun:
                ai.PlayDefaultAni();
                break;
            case ABILITY.Bind:
            case ABILITY.Snare:
                ai.PlayDefaultAni();
                break;
            case ABILITY.SummonStatic:
                ai.EndSummonMob((int)buff.Param1);
                break;
            case ABILITY.TransformEnd:
                TransformationBehaviour.End(ai);
                break;
            case ABILITY.Provoke:
                ai.ProvokeTarget(TargetObject.NULL);
                break;
            case ABILITY.ShieldBreak:
                OnEndShieldBreak(buff);
                break;
            case ABILITY.HPRateUp:
                // Reverses the multiplication from OnAddBuff with truncation, so HP lost while the
                // buff was active is scaled down too.
                int newHp = (int)(ai.GetHP() / (1f + buff.Param1));
                ai.UpdateHP(newHp);
                break;
        }

        // 힘의 악수 이펙트 사라지도록 수정
        ai.aniCtrl.SendEffectStopSignal("humanBomb");

        // 연출 Buff만 이펙트 삭제
        ai.RemoveStepEffectData(buff);
    }


    /// <summary>
    /// Removes every buff that was added by the given trigger object. Passing null matches every
    /// buff without a trigger.
    /// </summary>
    public void RemoveBuffFromTrigger(GameObject trigger)
    {
        if (buffTable == null) return;

        var e = buffTable.GetEnumerator();
        List<HitBuffInfo> removeBuffList = new List<HitBuffInfo>();

        while (e.MoveNext())
        {
            var list = e.Current.Value;
            foreach (HitBuffInfo hitBuffInfo in list)
            {
                // color_only ABILITY.ScaleUp02 버프가 청량음료 트리거에 의해 추가되지만
                // 청량음료는 끝나는데 remove 되지 않는 문제
                if (hitBuffInfo.trigger == trigger)
                {
                    removeBuffList.Add(hitBuffInfo);
                }
            }
        }

        // Matches are collected first and removed afterwards, because RemoveBuff changes the same
        // lists the loop above enumerates.
        foreach (var hitBuffInfo in removeBuffList)
        {
            RemoveBuff(hitBuffInfo);
        }
    }

    /// <summary>
    /// Removes whole ability types whose IsBuff result equals the argument, with effects and icons.
    /// It queues the keys so the dictionary is untouched during the enumeration.
    /// </summary>
    private void RemoveBuff(bool isSelfBuff)
    {
        if (buffTable == null) return;

        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            if (AbilityCachedData.IsBuff(e.Current.Key) != isSelfBuff)
                continue;

            var list = e.Current.Value;
            RemoveBuffList(ref list, e.Current.Key, true);
        }
    }

    /// <summary>
    /// Removes the instance at idx and returns idx minus one, so a caller's ++i revisits the slot
    /// that the next element shifts into. For example, in a list of three, removing index 1 returns
    /// 0 and the loop then reads the former third item. An out-of-range idx changes nothing and is
    /// returned as is.
    /// </summary>
    public int RemoveBuffAt(ref List<HitBuffInfo> buffList, int idx)
    {
        if (buffList == null) return idx;

        ABILITY abilityType = ABILITY.None;
        int totalBuffs = buffList.Count;

        if (idx < totalBuffs)
        {
            abilityType = buffList[idx].Type;
            // Count is taken before removal, so the start effect stops only when this is the last
            // instance.
            OnRemoveBuff(buffList[idx], buffList.Count <= 1);
            buffList[idx].Dealloc();
            buffList.RemoveAt(idx--);
        }

        if (buffList.Count == 0)
            removeBuffTypeList.Add(abilityType);

        return idx;
    }

    /// <summary>
    /// Finds the stored instance with the same uid in the live list. It runs OnRemoveBuff with the
    /// passed instance and deallocates the stored one; when the type empties, its key waits in the
    /// queue until the next Update flush.
    /// </summary>
    public void RemoveBuff(HitBuffInfo buff)
    {
        if (buffTable == null) return;

        var abilityType = buff.Type;
        var buffList = GetBuffList(abilityType);

        if (buffList == null)
            return;

        for (int i = 0, length = buffList.Count; i < length; ++i)
        {
            if (buffList[i].uid == buff.uid)
            {
                OnRemoveBuff(buff, buffList.Count <= 1);
                buffList[i].Dealloc();
                buffList.RemoveAt(i);
                break;
            }
        }

        if (buffList.Count == 0)
            removeBuffTypeList.Add(abilityType);
    }

    /// <summary>
    /// Removes every instance of each listed type one at a time through RemoveBuff, collecting
    /// first so the lists are not modified during enumeration.
    /// </summary>
    public void RemoveBuff(List<ABILITY> removeBuffList)
    {
        if (buffTable == null) return;

        var e = buffTable.GetEnumerator();
        List<HitBuffInfo> removeList = new List<HitBuffInfo>();

        while (e.MoveNext())
        {
            foreach (HitBuffInfo hitBuffInfo in e.Current.Value)
            {
                if (removeBuffList.Contains(e.Current.Key))
                {
                    removeList.Add(hitBuffInfo);
                }
            }
        }

        foreach (var hitBuffInfo in removeList)
        {
            RemoveBuff(hitBuffInfo);
        }
    }

    /// <summary>
    /// Decides by the ability keys only, so a key whose list has emptied but is still queued counts
    /// as well.
    /// </summary>
    public bool HasDebuff()
    {
        if (buffTable == null) return false;

        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            if (AbilityCachedData.IsDebuff(e.Current.Key))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Mirror of HasDebuff: true when any key, even one with an emptied list, is not a debuff type.
    /// </summary>
    public bool HasBuff()
    {
        if (buffTable == null) return false;

        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            if (AbilityCachedData.IsDebuff(e.Current.Key) == false)
                return true;
        }

        return false;
    }

    // 피격물만 무력화 가능한지 (data.noHardHitAbill == false 가능) (data.noHardHitAbill == true 무력화 불가능)
    public bool IsImpossibleToCancelHit()
    {
        if (buffTable == null)
            return false;

        var e = buffTable.GetEnumerator();

        while (e.MoveNext())
        {
            if (Ability.IsImpossibleToCancelHit(e.Current.Key) == true)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Like HasDebuff, this checks keys only, not whether their lists still hold instances.
    /// </summary>
    public bool HasDot()
    {
        if (buffTable == null) return false;

        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            if (AbilityCachedData.IsDot(e.Current.Key))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Clears every damage-over-time type with effects and icons. The running dot coroutines then
    /// find no list at their next tick and end.
    /// </summary>
    public void RemoveDots()
    {
        if (buffTable == null) return;

        var e = buffTable.GetEnumerator();

        while (e.MoveNext())
        {
            if (AbilityCachedData.IsDot(e.Current.Key) == false)
                continue;

            var list = e.Current.Value;
            RemoveBuffList(ref list, e.Current.Key, true);
        }
    }

    /// <summary>
    /// Ends any current instances of the ability and then records the immunity, so new instances
    /// are rejected by IsImmuneAgainstAbility. Because each ability is stored once, a single Immune
    /// removal lifts it even if two Immune buffs granted it.
    /// </summary>
    private void AddImmuneList(ABILITY ability)
    {
        if (immuneList == null)
            immuneList = new List<ABILITY>();

        // buff table의 ability 제거
        RemoveBuffAllWithType(ability);

        if (!immuneList.Contains(ability))
            immuneList.Add(ability);
    }

    /// <summary>
    /// Takes comma-separated ability ids and drops empty entries. int.Parse throws a
    /// FormatException on a non-numeric entry.
    /// </summary>
    private void RemoveImmuneList(string abilityIds)
    {
        if (immuneList == null)
            return;

        var ids = abilityIds.Split(CommonUtil.split_comma, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0, length = ids.Length; i < length; ++i)
            immuneList.Remove((ABILITY)int.Parse(ids[i]));
    }

    /// <summary>
    /// Heals every tick for each RecoveryHPAdd instance by Param1 times RecoveryRate. The wait is
    /// the first instance's Tick times the time rate; for example, Tick 1 with rate 2 waits 2 s.
    /// The loop ends once the type has no instances.
    /// </summary>
    private IEnumerator HealAbsoluteHP()
    {
        float timeRate = BattleBalanceData.BufftimeRate;

        var buffList = GetBuffList(ABILITY.RecoveryHPAdd);
        while (buffList != null)
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                // While control is disabled it polls once per second and ends if the heal
                // disappeared meanwhile.
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.RecoveryHPAdd);
                if (buffList == null || buffList.Count == 0)
                    yield break;
            }

            float tick = buffList[0].Tick * timeRate;
            int cnt = buffList.Count;
            for (int i = 0; i < cnt; i++)
            {
                var buff = buffList[i];
                ai.AddHpByHealWithValue(buff.Param1 * ai.status.RecoveryRate);

                // G30DEF-892 Heal_1
                if (buff.KeepWhenTagging && ai.IsMyPlayer())
                {
                    int playerCount = LevelManager.Instance.GetHeroSlotAICount();
                    // Goes through playerCount - 1 inactive slots. For example, three hero slots
                    // give inactive slots 0 and 1, which each receive the same heal and have their
                    // tag-button HP refreshed.
                    for (int slotNumber = 0; slotNumber < playerCount - 1; slotNumber++)
                    {
                        AI partyAI = LevelManager.Instance.GetInactiveHeroAI(slotNumber);
                        if (partyAI == null)
                            continue;

                        partyAI.AddHpByHealWithValue(buff.Param1 * ai.status.RecoveryRate);
                        if (LevelUIManager.Instance.tagButtonList[slotNumber])
                        {
                            LevelUIManager.Instance.tagButtonList[slotNumber].SetHP(partyAI.GetHP(), partyAI.status.MaxHp);
                        }
                    }
                }
            }
            yield return new WaitForSeconds(tick);

            buffList = GetBuffList(ABILITY.RecoveryHPAdd);
        }
    }

    /// <summary>
    /// One pass over the RecoveryHPRate instances without waiting between them. Each instance heals
    /// Param1, normalized to a percent, times MaxRecoveryRate, and the same heal reaches inactive
    /// party members for KeepWhenTagging buffs. It does not repeat; a new pass starts only when
    /// OnAddBuff restarts it.
    /// </summary>
    private IEnumerator HealRate()
    {
        var buffList = GetBuffList(ABILITY.RecoveryHPRate);

        int cnt = buffList.Count;

        for (int i = 0; i < cnt; i++)
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.RecoveryHPRate);
                if (buffList == null || buffList.Count == 0)
                    yield break;

                // 다시 인덱스 처음부터...
                i = 0;
            }

            if (ai == null)
                yield break;

            cnt = buffList.Count;

            var buff = buffList[i];
            float mulPer = CommonUtil.GetNormalizedToPercent(buff.Param1) * BattleBalanceData.MaxRecoveryRate;
            ai.AddHpByHealWithPercent(mulPer, true);

            // G30DEF-892 Heal_1
            if (buff.KeepWhenTagging && ai.IsMyPlayer())
            {
                int playerCount = LevelManager.Instance.GetHeroSlotAICount();
                for (int slotNumber = 0; slotNumber < playerCount - 1; slotNumber++)
                {
                    AI partyAI = LevelManager.Instance.GetInactiveHeroAI(slotNumber);
                    if (partyAI == null)
                        continue;

                    partyAI.AddHpByHealWithPercent(mulPer, true);
                    if (LevelUIManager.Instance.tagButtonList[slotNumber])
                    {
                        LevelUIManager.Instance.tagButtonList[slotNumber].SetHP(partyAI.GetHP(), partyAI.status.MaxHp);
                    }
                }
            }
        }

        yield return 0;
    }

    /// <summary>
    /// Deals each tick the summed TempParam1 of all Bleed instances, credited to the first
    /// instance's caster. For example, stacks holding 12 and 8 deal 20 per tick. A kill ends the
    /// loop, and the loop also ends once the type is gone.
    /// </summary>
    private IEnumerator Bleed()
    {
        float timeRate = BattleBalanceData.BufftimeRate;

        var buffList = GetBuffList(ABILITY.Bleed);
        while (buffList != null)
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.Bleed);
                if (buffList == null || buffList.Count == 0)
                    yield break;
            }

            float tick = buffList[0].Tick * timeRate;

            ai.AddAbsoluteHp((int)-GetBuffParam(buffList, -1), true, buffList[0].caster.ai);
            if (ai.IsDead() == true)
            {
                ai.GotoDie(buffList[0].caster.ai);
                yield break;
            }

            yield return new WaitForSeconds(tick);

            buffList = GetBuffList(ABILITY.Bleed);
        }
    }

    /// <summary>
    /// Same loop as Bleed, but each tick also makes every stack's damage grow through
    /// DotDamageUpForPoison. The growth runs before the death check, so it happens on the killing
    /// tick too.
    /// </summary>
    private IEnumerator Poison()
    {
        float timeRate = BattleBalanceData.BufftimeRate;

        var buffList = GetBuffList(ABILITY.Poison);
        while (buffList != null)
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.Poison);
                if (buffList == null || buffList.Count == 0)
                    yield break;
            }

            float tick = buffList[0].Tick * timeRate;

            ai.AddAbsoluteHp((int)-GetBuffParam(buffList, -1), true, buffList[0].caster.ai);
            DotDamageUpForPoison(ABILITY.Poison, buffList);

            if (ai.IsDead() == true)
            {
                ai.GotoDie(buffList[0].caster.ai);
                yield break;
            }

            yield return new WaitForSeconds(tick);

            buffList = GetBuffList(ABILITY.Poison);
        }
    }

    /// <summary>
    /// Same structure as Bleed: summed TempParam1 damage each tick, credited to the first caster,
    /// ending on death or once the type is gone.
    /// </summary>
    private IEnumerator Burn()
    {
        float timeRate = BattleBalanceData.BufftimeRate;

        var buffList = GetBuffList(ABILITY.Burn);


        while (buffList != null)
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.Burn);
                if (buffList == null || buffList.Count == 0)
                    yield break;
            }

            float tick = buffList[0].Tick * timeRate;

            ai.AddAbsoluteHp((int)-GetBuffParam(buffList, -1), true, buffList[0].caster.ai);

            if (ai.IsDead())
            {
                ai.GotoDie(buffList[0].caster.ai);
                yield break;
            }

            yield return new WaitForSeconds(tick);

            buffList = GetBuffList(ABILITY.Burn);
        }
    }

    /// <summary>
    /// Each instance deals its own TempParam1 and credits its own caster. A living caster's drain
    /// is that damage times Param2, capped at the caster's missing HP. The drain heals only when
    /// Param3 is above zero; then the total drained, kept in TempParam2, is capped at Param3 times
    /// the caster's MaxHp.
    /// </summary>
    private IEnumerator Curse()
    {
        float timeRate = BattleBalanceData.BufftimeRate;

        var buffList = GetBuffList(ABILITY.Curse);
        while (buffList != null)
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.Curse);
                if (buffList == null || buffList.Count == 0)
                    yield break;
            }

            float tick = buffList[0].Tick * timeRate;
            bool isDie = false;

            foreach (var buff in buffList)
            {
                int dotDamage = (int)buff.TempParam1;
                ai.AddAbsoluteHp(-dotDamage, true, buff.caster.ai);
                AI casterAi = buff.caster.ai;
                if (casterAi != null && !casterAi.IsDead())
                {
                    float drainHp = dotDamage * buff.Param2;
                    float maxDrainHp = buff.Param3 * casterAi.status.MaxHp;

                    if (casterAi.GetHP() + drainHp > casterAi.status.MaxHp)
                    {
                        drainHp = casterAi.status.MaxHp - casterAi.GetHP();
                    }


                    // 드레인 최대값이 있는 경우 (기본값 0)
                    if (buff.Param3 > 0 && buff.TempParam2 < maxDrainHp)
                    {
                        buff.TempParam2 += drainHp;

                        // 최대 허용치를 넘은 드레인 힐 보정
                        if (maxDrainHp < buff.TempParam2)
                        {
                            // Worked case: the cap is 100, TempParam2 is 80 and the drain is 50.
                            // TempParam2 rises to 130, so the drain is cut by 30 to 20 before
                            // RecoveryRate is applied.
                            drainHp -= buff.TempParam2 - maxDrainHp;
                        }

                        casterAi.AddHpByHealWithValue((int)(drainHp * casterAi.status.RecoveryRate));
                    }
                }

                // The first kill stops both the per-instance loop and the coroutine; later
                // instances deal no damage that tick.
                if (ai.IsDead())
                {
                    ai.GotoDie(casterAi);
                    isDie = true;
                    break;
                }
            }

            if (isDie)
                yield break;

            yield return new WaitForSeconds(tick);

            buffList = GetBuffList(ABILITY.Curse);
        }
    }

    /// <summary>
    /// Same damage loop as Bleed. Because OnAddBuff restarts it on every Chill add, its tick timing
    /// restarts with each stack.
    /// </summary>
    private IEnumerator Chill()
    {
        float timeRate = BattleBalanceData.BufftimeRate;

        var buffList = GetBuffList(ABILITY.Chill);
        while (buffList != null)
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.Chill);
                if (buffList == null || buffList.Count == 0)
                    yield break;
            }

            float tick = buffList[0].Tick * timeRate;

            ai.AddAbsoluteHp((int)-GetBuffParam(buffList, -1), true, buffList[0].caster.ai);
            if (ai.IsDead() == true)
            {
                ai.GotoDie(buffList[0].caster.ai);
                yield break;
            }

            yield return new WaitForSeconds(tick);

            buffList = GetBuffList(ABILITY.Chill);
        }
    }

    /// <summary>
    /// Unlike the other dots, it waits out disabled control without re-reading. It then re-reads
    /// the list before every tick and plays the shock reaction together with the damage.
    /// </summary>
    private IEnumerator Shock()
    {
        var buffList = GetBuffList(ABILITY.Shock);
        float timeRate = BattleBalanceData.BufftimeRate;

        while (buffList.Valid())
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);
            }

            buffList = GetBuffList(ABILITY.Shock);
            if (buffList.Valid() == false)
                yield break;

            var buffData = buffList[0];
            float tick = buffData.Tick * timeRate;

            ai.AddAbsoluteHp((int)-GetBuffParam(buffList, -1), true, buffData.caster.ai);
            ai.GotoShock();

            if (ai.IsDead())
            {
                ai.GotoDie(buffData.caster.ai);
                yield break;
            }

            yield return new WaitForSeconds(tick);

            buffList = GetBuffList(ABILITY.Shock);
        }
    }

    /// <summary>
    /// Deals no damage; each tick it adds Param1 and Param2 of the first instance into that
    /// instance's TempParam1 and TempParam2. For example, Param1 5 raises TempParam1 by 15 after
    /// three ticks.
    /// </summary>
    private IEnumerator BerserkerDot()
    {
        float timeRate = BattleBalanceData.BufftimeRate;

        var buffList = GetBuffList(ABILITY.BerserkerDot);
        while (buffList.Valid())
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);
            }

            buffList = GetBuffList(ABILITY.BerserkerDot);
            if (buffList.Valid() == false)
                yield break;

            buffList[0].TempParam1 += buffList[0].Param1;
            buffList[0].TempParam2 += buffList[0].Param2;

            float tick = buffList[0].Tick * timeRate;


            yield return new WaitForSeconds(tick);
        }
    }

    /// <summary>
    /// Triggers the fright reaction once per second whatever the buff's Tick, for as long as any
    /// Fright instance exists.
    /// </summary>
    private IEnumerator Fright()
    {
        var buffList = GetBuffList(ABILITY.Fright);
        while (buffList.Valid())
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);

                buffList = GetBuffList(ABILITY.Fright);
                if (buffList.Valid() == false)
                    yield break;
            }

            ai.GotoFright();
            yield return new WaitForSeconds(1.0f);

            buffList = GetBuffList(ABILITY.Fright);
        }
    }

    /// <summary>
    /// Checks once per second whether the first Provoke instance's caster is still active and
    /// alive. If not, it removes that instance and ends, so any further Provoke instances are not
    /// watched by this loop.
    /// </summary>
    private IEnumerator Provoke()
    {
        var buffList = GetBuffList(ABILITY.Provoke);
        while (buffList.Valid())
        {
            // 설정에우므로 대기
            while (!LevelManager.Instance.isControlEnabled())
            {
                yield return new WaitForSeconds(1.0f);
            }

            buffList = GetBuffList(ABILITY.Provoke);
            if (buffList.Valid() == false)
                yield break;

            if (!buffList[0].caster.IsActive() || buffList[0].caster.IsDead())
            {
                RemoveBuff(buffList[0]);
                yield break;
            }

            yield return new WaitForSeconds(1.0f);

            buffList = GetBuffList(ABILITY.Provoke);
        }
    }

    public bool HasUnmovable()
    {
        return HasUnmovableWithExclude(ABILITY.None);
    }

    /// <summary>
    /// Looks only at the first instance of each type and lets the highest priority seen so far
    /// decide. A higher priority resets the answer, and an immovable buff at that priority sets it.
    /// For example, a priority 5 Stun then a priority 7 movable buff gives false. Because the
    /// answer follows dictionary order, equal priorities accumulate.
    /// </summary>
    public bool HasUnmovableWithExclude(ABILITY excludeAbiliy)
    {
        if (null == buffTable) return false;

        int maxPriority = -1;
        bool hasUnmovable = false;
        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            if (excludeAbiliy == e.Current.Key)
                continue;

            if (e.Current.Value.Count <= 0)
                continue;

            HitBuffInfo buffData = e.Current.Value[0];

            if (buffData.GetPeriority() > maxPriority)
            {
                maxPriority = buffData.GetPeriority();
                hasUnmovable = false;        // 버프 새로 등록
            }

            if (buffData.GetPeriority() >= maxPriority && !buffData.IsMovable())
                hasUnmovable = true;    // 이동 불가 버프 
        }

        return hasUnmovable;
    }

    /// <summary>
    /// Same highest-priority rule as HasUnmovableWithExclude, but for hit-motion skipping.
    /// SuperArmor is ignored when the given hit penetrates it.
    /// </summary>
    public bool HasHitMotionSkip(HitData hitData)
    {
        if (null == buffTable) return false;

        int maxPriority = -1;
        bool hasHitMotionSkip = false;

        var iter = buffTable.GetEnumerator();
        while (iter.MoveNext())
        {
            // HitData의 슈퍼아머 관통 여부 판단.
            if (hitData != null)
            {
                if (iter.Current.Key == ABILITY.SuperArmor && hitData.IsPenetrated(ABILITY.SuperArmor))
                    continue;
            }

            if (iter.Current.Value.Count <= 0)
                continue;

            var buffData = iter.Current.Value[0];

            if (buffData.GetPeriority() > maxPriority)
            {
                maxPriority = buffData.GetPeriority();
                hasHitMotionSkip = false;        // 버프 새로 등록
            }

            if (buffData.GetPeriority() >= maxPriority && buffData.IsHitMotionSkip())
                hasHitMotionSkip = true;
        }

        return hasHitMotionSkip;
    }

    /// <summary>
    /// Unlike HasHitMotionSkip, no priority applies: any type whose first instance forces the skip
    /// answers true.
    /// </summary>
    public bool HasForceHitMotionSkip()
    {
        if (buffTable == null) return false;

        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            var buffList = e.Current.Value;

            if (buffList.Count > 0 && buffList[0].IsForceHitMotionSkip())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns 0 when the type has no instances; otherwise the sum described in the list overload.
    /// </summary>
    public float GetBuffParam(ABILITY buffType, int param = 1)
    {
        var buffList = GetBuffList(buffType);
        if (null == buffList)
            return 0f;

        return GetBuffParam(buffList, param);
    }

    /// <summary>
    /// Sums stackCount over the valid instances cast by the given skill id; returns 0 when the type
    /// is absent.
    /// </summary>
    public int GetStackCount(ABILITY abiliy, int skillId)
    {
        List<HitBuffInfo> buffList = GetBuffList(abiliy);
        int stackCount = 0;
        if (buffList == null)
            return stackCount;

        for (int i = 0, max = buffList.Count; i < max; ++i)
        {
            HitBuffInfo currBuff = buffList[i];
            if (false == currBuff.Valid())
                continue;

            if (currBuff.skillId != skillId)
                continue;

            stackCount += currBuff.stackCount;
        }
        return stackCount;
    }


    public enum CONDITION_COMPARE_TYPE { Equal, ContainDigit }
    /// <summary>
    /// Sums one field over the valid instances: param 1 to 3 pick Param1 to Param3, -1 and -2 pick
    /// TempParam1 and TempParam2, and any other value picks Param4. conditionParam 0 applies no
    /// filter; 1 to 3 filter on that Param field; any other value skips every instance and yields
    /// 0.
    /// </summary>
    public float GetBuffParam(List<HitBuffInfo> buffList, int param, int conditionParam = 0, float conditionValue = 0, CONDITION_COMPARE_TYPE conditionCompareType = CONDITION_COMPARE_TYPE.Equal)
    {
        if (buffList == null)
            return 0f;

        float buffParam = 0f;

        for (int i = 0, length = buffList.Count; i < length; ++i)
        {
            var item = buffList[i];
            if (item.Valid() == false)
                continue;

            if (conditionParam > 0)
            {
                if (conditionCompareType == CONDITION_COMPARE_TYPE.Equal)
                {
                    if (conditionParam == 1)
                    {
                        if (item.Param1 != conditionValue)
                            continue;
                    }
                    else if (conditionParam == 2)
                    {
                        if (item.Param2 != conditionValue)
                            continue;
                    }
                    else if (conditionParam == 3)
                    {
                        if (item.Param3 != conditionValue)
                            continue;
                    }
                    else
                    {
                        continue;
                    }
                }
                else if (conditionCompareType == CONDITION_COMPARE_TYPE.ContainDigit)
                {
                    // ContainDigit compares the decimal text of truncated integers. For example,
                    // Param1 1203 with conditionValue 20 matches because "1203" contains "20",
                    // while a Param1 of 2.9 becomes "2".
                    if (conditionParam == 1)
                    {
                        string param1Str = string.Format("{0}", (int)item.Param1);
                        string value = string.Format("{0}", (int)conditionValue);

                        if (!param1Str.Contains(value))
                            continue;
                    }
                    else if (conditionParam == 2)
                    {
                        string param1Str = string.Format("{0}", (int)item.Param2);
                        string value = string.Format("{0}", (int)conditionValue);

                        if (!param1Str.Contains(value))
                            continue;
                    }
                    else if (conditionParam == 3)
                    {
                        string param1Str = string.Format("{0}", (int)item.Param3);
                        string value = string.Format("{0}", (int)conditionValue);

                        if (!param1Str.Contains(value))
                            continue;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            if (param == 1)
                buffParam += item.Param1;
            else if (param == 2)
                buffParam += item.Param2;
            else if (param == 3)
                buffParam += item.Param3;
            else if (param == -1)
                buffParam += item.TempParam1;
            else if (param == -2)
                buffParam += item.TempParam2;
            else
                buffParam += item.Param4;
        }

        return buffParam;
    }

    /// <summary>
    /// Only Poison grows. Each stack's TempParam1 rises by its own value times Param2, rounded. For
    /// example, with Param2 0.2: 10 becomes 12, then 14, then 17.
    /// </summary>
    public void DotDamageUpForPoison(ABILITY abilityId, List<HitBuffInfo> buffList)
    {
        if (abilityId == ABILITY.Poison)
        {
            int buffCount = buffList.Count;
            for (int i = 0; i < buffCount; ++i)
            {
                HitBuffInfo buffData = buffList[i];
                int percentIncrementStack = CommonUtil.RoundToInt(buffData.TempParam1 * buffData.Param2);
                buffData.TempParam1 += percentIncrementStack;
            }
        }
    }

    // 정수만 필요하면 TempParam?을 사용할 수도 있겠지만... 아직 투명도가 Param1, 돌진 횟수가 Param2임
    public string GetBuffParam1String(ABILITY buffType)
    {
        // Joins the Param1 of every instance with commas in insertion order; returns an empty
        // string when the type is absent.
        var buffList = GetBuffList(buffType);
        if (null == buffList)
            return string.Empty;

        StringBuilder result = new StringBuilder();
        for (int i = 0, length = buffList.Count; i < length; ++i)
        {
            if (i > 0)
                result.Append(",");
            result.Append(buffList[i].Param1);
        }


        return result.ToString();
    }

    // 정수만 필요하면 TempParam?을 사용할 수도 있겠지만... 아직 투명도가 Param1, 돌진 횟수가 Param2임
    public string GetBuffParamString(ABILITY buffType)
    {
        // Joins each instance's ParamString with commas in insertion order; returns an empty
        // string when the type is absent.
        var buffList = GetBuffList(buffType);
        if (null == buffList)
            return string.Empty;

        StringBuilder result = new StringBuilder();
        for (int i = 0, length = buffList.Count; i < length; ++i)
        {
            if (i > 0)
                result.Append(",");
            result.Append(buffList[i].ParamString);
        }


        return result.ToString();
    }

    /// <summary>
    /// Returns which immunity blocks the ability, or ABILITY.None. The order is animation-signal CC
    /// immunity, Immune buffs, element immunity for dots, then the AI data's all-debuff and
    /// crowd-control flags.
    /// </summary>
    public ABILITY IsImmuneAgainstAbility(ABILITY type)
    {
        if (immuneListByAniSignal != null)
        {
            if (immuneListByAniSignal.Contains(type))
                return type;
        }

        if (immuneList != null)
        {
            if (immuneList.Contains(type))
                return type;
        }

        ABILITY immuneType = GetImmuneTypeWithDotType(type);
        // The element check rolls dice in IsImmuned, so the same dot can be blocked on one call
        // and admitted on the next.
        if (IsImmuned(immuneType))
            return immuneType;

        if (ai.data.isAllImmune && AbilityCachedData.IsDebuff(type))
            return type;
        else if (ai.data.isCCImmune && AbilityCachedData.IsCC(type))
            return type;

        return ABILITY.None;
    }

    public void Log()
    {
        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            float param_temp = 0;
            for (int j = 0, length = e.Current.Value.Count; j < length; ++j)
            {
                param_temp += e.Current.Value[j].Param1;
            }
        }
    }

    /// <summary>
    /// Stores a buff in its type's list and applies the storage-time rules: debuff time reduction,
    /// DurationUp extension, and replacement for non-stackable types. removed reports whether
    /// existing instances were replaced.
    /// </summary>
    private void AddTable(HitBuffInfo buff, ref bool removed)
    {
        // 제거가 안되고 스택만 쌓이는 문제
        if (Ability.IsImmediateEffect(buff.Type))
            return;

        // When debuff time reduction is active for this AI, the stored time comes from it, and the
        // count for this type is raised after each application.
        if (buff.Time > 0 && DebuffTimeReduce.IsUse(ai))
        {
            buff.Time = DebuffTimeReduce_.GetDebuffApplyTime(buff.Type, buff.Time);
            DebuffTimeReduce_.IncreaseCount(buff.Type);
        }

        // Only timed buffs can be extended; untimed ones are stored as they are.
        if (buff.Time > 0) // 지속시간이 있는 구현에서 처리함
            IncreaseDuration(buff);

        bool exist = buffTable.ContainsKey(buff.Type);
        if (!exist)
        {
            buffTable.Add(buff.Type, new List<HitBuffInfo>());
            buffTable[buff.Type].Add(buff);
        }
        else
        {
            if (buff.AttributeData == null || buff.AttributeData.IsStackable() == false)
            {
                // A repeat RecoveryHPAdd whose Tick equals its Time heals Param1 as a percent at
                // once, and for inactive party members too. It is not stored, so the running heal
                // loop keeps its instances.
                if (buff.Type == ABILITY.RecoveryHPAdd && buff.Tick == buff.Time)
                {
                    ai.AddHpByHealWithPercent(buff.Param1, true);
                    if (buff.KeepWhenTagging && ai.IsMyPlayer())
                    {
                        int playerCount = LevelManager.Instance.GetHeroSlotAICount();
                        for (int slotNumber = 0; slotNumber < playerCount - 1; slotNumber++)
                        {
                            AI partyAI = LevelManager.Instance.GetInactiveHeroAI(slotNumber);
                            if (partyAI == null)
                                continue;

                            partyAI.AddHpByHealWithPercent(buff.Param1, true);
                            LevelUIManager.Instance.tagButtonList[slotNumber].SetHP(partyAI.GetHP(), partyAI.status.MaxHp);
                        }
                    }
                    return;
                }

                // v10.2.1 이펙트 관련 버그인 것 같습니다.
                // 이펙트 관련 구조 리펙토링을 권장합니다.
                if (buff.Type != ABILITY.Immune)
                {
                    // Non-stackable types replace earlier instances as chosen by
                    // IsRemoveBySkillKind, while Immune instances always stack. The start effect
                    // is kept so the new instance carries it on.
                    var list = buffTable[buff.Type];
                    RemoveBuffList_CheckSkillKind(ref list, ABILITY.None, buff.skillKind, false);
                    removed = true;
                }
            }
            else
            {
                if (buff.AttributeData != null && buff.AttributeData.IsStackableWithEqualParam1())
                {
                    var buffList = buffTable[buff.Type];
                    // Stackable-with-equal-Param1 types drop the earlier instances whose Param1
                    // equals the new one. With ABILITY.None passed, the call always reports false,
                    // so removed stays false on this path.
                    removed = RemoveBuffList_EqualParam1(ref buffList, ABILITY.None, true, buff.Param1);
                }
            }



            buffTable[buff.Type].Add(buff);
        }
    }

    /// <summary>
    /// Runs OnRemoveBuff and Dealloc on every instance, then empties the list object in place. The
    /// table keeps the same, now empty, list until the queued key is flushed. Repeated RemoveEffect
    /// calls after the first find nothing to stop.
    /// </summary>
    private void RemoveBuffList(ref List<HitBuffInfo> buffList, ABILITY ability, bool isRemoveEffect)
    {
        for (int i = 0, length = buffList.Count; i < length; ++i)
        {
            OnRemoveBuff(buffList[i], isRemoveEffect, isRemoveEffect);
            buffList[i].Dealloc();
        }

        // v10.2.1 에러가 남으면 클리어를 해준다.
        buffList.Clear();

        if (ABILITY.None != ability)
            removeBuffTypeList.Add(ability);
    }

    /// <summary>
    /// Decides whether an existing instance gives way to an incoming buff of the given skill kind.
    /// Proportion-damage instances always go. A fixed-icon kind replaces only instances of the same
    /// kind. Any other kind replaces only instances whose kind has no fixed icon.
    /// </summary>
    private bool IsRemoveBySkillKind(SKILL_KIND skillKind, HitBuffInfo buff)
    {
        if (Ability.IsProportionDamage(buff.Type))
        {
            return true;
        }

        if (HUDBuffIcon.IsFixedBuffIcon(skillKind))
        {
            if (buff.skillKind == skillKind)
            {
                return true;
            }
        }
        else if (!HUDBuffIcon.IsFixedBuffIcon(buff.skillKind)) // Heal2 시전스킬에 힐버프 상태에서 맞으면 상대편 유니폼 스킬도 썸네일 사라지는 문제예상
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the instances chosen by IsRemoveBySkillKind. RemoveAll re-evaluates the predicate on
    /// instances that were already deallocated, so Dealloc must leave their type and skill kind
    /// readable for the same set to be removed.
    /// </summary>
    private bool RemoveBuffList_CheckSkillKind(ref List<HitBuffInfo> buffList, ABILITY ability, SKILL_KIND skillKind, bool isRemoveEffect)
    {
        for (int i = 0, length = buffList.Count; i < length; ++i)
        {
            if (IsRemoveBySkillKind(skillKind, buffList[i]))
            {
                OnRemoveBuff(buffList[i], isRemoveEffect);
                buffList[i].Dealloc();
            }
        }

        buffList.RemoveAll(d => IsRemoveBySkillKind(skillKind, d));

        if (ABILITY.None != ability && 0 == buffList.Count)
        {
            removeBuffTypeList.Add(ability);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes the instances whose Param1 exactly equals the given value, comparing floats for
    /// equality. As with the skill-kind variant, the predicate is evaluated again after Dealloc.
    /// The return value is true only when a named ability's list empties.
    /// </summary>
    private bool RemoveBuffList_EqualParam1(ref List<HitBuffInfo> buffList, ABILITY ability, bool isRemoveEffect, float param1)
    {
        for (int i = 0, length = buffList.Count; i < length; ++i)
        {
            var buff = buffList[i];
            if (buff.Param1 == param1)
            {
                OnRemoveBuff(buff, isRemoveEffect, isRemoveEffect);
                buff.Dealloc();
            }
        }

        buffList.RemoveAll(d => d.Param1 == param1);

        if (ABILITY.None != ability && 0 == buffList.Count)
        {
            removeBuffTypeList.Add(ability);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Deletes the queued keys from the table and broadcasts them. When the table is already empty
    /// it returns early and leaves the queue for the next flush; removing a key that is absent or
    /// listed twice does nothing.
    /// </summary>
    private void RemoveBuffTypeList()
    {
        if (buffTable.Count <= 0) return;

        for (int i = 0, length = removeBuffTypeList.Count; i < length; ++i)
        {
            buffTable.Remove(removeBuffTypeList[i]);
        }

        ai.BroadcastRemoveBuff(removeBuffTypeList);
        removeBuffTypeList.Clear();
    }

    /// <summary>
    /// Ends every instance of one type with effects and icons, acting on the live list, and queues
    /// its key.
    /// </summary>
    public void RemoveBuffAllWithType(ABILITY ability)
    {
        if (null == buffTable)
            return;

        // mc로 가서 로직을 바꾸면 GetBuffListReference를 사용하도록 바꿀 수 있겠습니다.
        var buffList = GetBuffList(ability);
        if (null == buffList)
            return;

        RemoveBuffList(ref buffList, ability, true);

    }

    /// <summary>
    /// Builds an AbilityGroupData from the database entry, copying its ability id, tagging flag,
    /// the first three params and its time. It then wraps it in a HitBuffInfo and adds it with
    /// immunity checks. Deallocating right after AddBuff works because every add path stores or
    /// waits on a clone. An unknown id only logs an error.
    /// </summary>
    public static void AddBuffWithAbilityGroupId(AI targetAi, int AbilityGroupId, bool isShowIcon)
    {
        var abilityGroupData = Global.db.GetAbilityGroupData(AbilityGroupId);
        if (abilityGroupData != null)
        {
            BuffData buff = new BuffData();

            AbilityGroupData data = new AbilityGroupData();
            data.groupId = AbilityGroupId;
            data.abilityId = abilityGroupData.abilityId;
            data.keepWhenTagging = abilityGroupData.keepWhenTagging;
            data.param[0] = abilityGroupData.param[0];
            data.param[1] = abilityGroupData.param[1];
            data.param[2] = abilityGroupData.param[2];
            data.time = abilityGroupData.time;

            buff.Data = data;

            HitBuffInfo hitBuff = HitBuffInfo.Alloc(buff);
            targetAi.buffManager.AddBuff(hitBuff, isShowIcon, true);
            hitBuff.Dealloc();
        }
        else
        {
            Debug.LogError(string.Format("No in abilityGroupData, AbilityGroupId = {0}", AbilityGroupId), LogFilter.SYSTEM);
        }
    }

    /// <summary>
    /// Chooses the reflection list for a hit. General Reflection wins; otherwise the
    /// element-specific reflect type; otherwise energy or physical reflect by attack type. It
    /// returns a live table list or null.
    /// </summary>
    public List<HitBuffInfo> GetBuffListForReflect(HitData hitData)
    {
        List<HitBuffInfo> list = GetBuffList(ABILITY.Reflection);

        if (hitData != null && null == list)
        {
            SKILL_ELEMENT element = hitData.GetElement();
            if (element != SKILL_ELEMENT.None)
            {
                ABILITY abilityType = GetReflectType(element);
                list = GetBuffList(abilityType);

                if (null != list)
                    return list;
            }

            if (hitData.IsAtkTypeEnergy())
                list = GetBuffList(ABILITY.EnergyReflect);
            else if (hitData.IsAtkTypePhysic())
                list = GetBuffList(ABILITY.PhysicalReflect);
        }

        return list;
    }

    /// <summary>
    /// Maps an element to its reflect ability; any other element maps to ABILITY.None, which has no
    /// list.
    /// </summary>
    public ABILITY GetReflectType(SKILL_ELEMENT element)
    {
        switch (element)
        {
            case SKILL_ELEMENT.Fire:
                return ABILITY.FireReflect;
            case SKILL_ELEMENT.Cold:
                return ABILITY.IceReflect;
            case SKILL_ELEMENT.Lighting:
                return ABILITY.ElectricReflect;
            case SKILL_ELEMENT.Poison:
                return ABILITY.PoisonReflect;
            case SKILL_ELEMENT.Mind:
                return ABILITY.SpiritReflect;
            default:
                return ABILITY.None;
        }
    }

    /// <summary>
    /// Maps an element to its element immunity ability, with ABILITY.None for anything else.
    /// </summary>
    public ABILITY GetImmuneType(SKILL_ELEMENT element)
    {
        switch (element)
        {
            case SKILL_ELEMENT.Fire:
                return ABILITY.ImmuneFire;
            case SKILL_ELEMENT.Cold:
                return ABILITY.ImmuneIce;
            case SKILL_ELEMENT.Lighting:
                return ABILITY.ImmuneElectric;
            case SKILL_ELEMENT.Poison:
                return ABILITY.ImmunePoison;
            case SKILL_ELEMENT.Mind:
                return ABILITY.ImmuneSpirit;
            default:
                return ABILITY.None;
        }
    }

    /// <summary>
    /// Maps each elemental dot to the element immunity that blocks it; other abilities get
    /// ABILITY.None, which IsImmuned treats as not immune.
    /// </summary>
    private ABILITY GetImmuneTypeWithDotType(ABILITY dotAbilityId)
    {
        switch (dotAbilityId)
        {
            case ABILITY.Burn:
                return ABILITY.ImmuneFire;
            case ABILITY.Chill:
                return ABILITY.ImmuneIce;
            case ABILITY.Shock:
                return ABILITY.ImmuneElectric;
            case ABILITY.Poison:
                return ABILITY.ImmunePoison;
            case ABILITY.Curse:
                return ABILITY.ImmuneSpirit;
        }

        return ABILITY.None;
    }

    /// <summary>
    /// Computes, without applying it, the HP that life-steal buffs return for a hit. Each instance
    /// gives damage times Param1 times RecoveryRate, capped at Param2 times MaxHp when Param2 is
    /// positive. For example, 200 damage at 0.1 gives 20, capped to 10 by Param2 0.01 and MaxHp
    /// 1000. The total never exceeds the missing HP.
    /// </summary>
    public float Vampire(int damage)
    {
        List<HitBuffInfo> buffList = GetBuffList(ABILITY.Vampire);
        if (null == buffList)
            return 0;

        BattleStatus bs = ai.status;

        float healHp = 0;
        int loopCount = buffList.Count;
        for (int i = 0; i < loopCount; ++i)
        {
            var buff = buffList[i];
            float tempHp = damage * buff.Param1 * bs.RecoveryRate;
            //흡수하를 한계치를 넘어서지 않도록 (량만큼) 수정
            if (buff.Param2 > 0)
                tempHp = Mathf.Min(tempHp, (bs.MaxHp * buff.Param2));

            healHp += tempHp;
            if (ai.GetHP() + healHp > bs.MaxHp)
                return bs.MaxHp - ai.GetHP();
        }

        return healHp;
    }

    public void OnSignal_CCImmune(bool isOn)
    {
        if (isOn)
        {
            if (immuneListByAniSignal == null)
            { 
                immuneListByAniSignal = new List<ABILITY>();
            }
            // The list is filled by reference with the crowd-control abilities; switching off
            // clears it but keeps the list.
            AbilityCachedData.SetCCList(ref immuneListByAniSignal);
        }
        else
        {
            if (immuneListByAniSignal != null)
            {
                immuneListByAniSignal.Clear();
            }
        }
    }

    /// <summary>
    /// Expires every non-persistent buff at once. The next Update with control enabled removes them
    /// through the normal expiry path, with end effects and side-effect undo.
    /// </summary>
    public void SetBuffTimeZero()
    {
        if (buffTable == null) return;

        var e = buffTable.GetEnumerator();
        while (e.MoveNext())
        {
            var list = e.Current.Value;
            for (int i = 0; i < list.Count; ++i)
            {
                var buff = list[i];
                if (null == buff)
                    continue;

                if (buff.IsPersist)
                    continue;

                buff.Time = 0;
            }
        }
    }

    public bool HasImmuneGuardBreak()
    {
        return IsExist(ABILITY.ImmuneGuardBreak);
    }

    /// <summary>
    /// Each instance rolls an integer from 0 to 100 inclusive and blocks when the roll is at most
    /// Param1 times 100, truncated. Param1 0.3 therefore blocks 31 of 101 rolls. Several instances
    /// roll in turn until one blocks. A hit that penetrates the immunity skips all rolls.
    /// </summary>
    public bool IsImmuned(ABILITY immuneAbilityId, HitData hitData = null)
    {
        if (immuneAbilityId == ABILITY.None) return false;

        List<HitBuffInfo> results = GetBuffList(immuneAbilityId);

        if (results != null)
        {
            if (hitData != null)
            {
                // 히트하는 버프에 의해 강제로 Penetrate 될 수 있다.
                if (hitData.IsPenetrated(immuneAbilityId))
                    return false;
            }

            for (int i = 0, total = results.Count; i < total; ++i)
            {
                var immuneBuffData = results[i];
                if (immuneBuffData == null) continue;

                if (UnityEngine.Random.Range(0, 100 + 1) <= (int)(immuneBuffData.Param1 * 100))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Chooses the start effect in order: the AI's step effect for this type, then the buff data's
    /// common effect, then the ability's own effect. The shader is driven only when no buff of
    /// greater priority is active.
    /// </summary>
    private void AddEffect(HitBuffInfo buff)
    {
        string effect;
        var stepEffectData = ai.GetStepEffectData(buff.Type);
        if (stepEffectData != null && !string.IsNullOrEmpty(stepEffectData.effect))
        {
            effect = stepEffectData.effect;
        }
        else if (buff.Data != null && !string.IsNullOrEmpty(buff.CommonEffect))
        {
            effect = buff.CommonEffect; // 연출 시 param1에 의해 이펙트를 바꿈
        }
        else
        {
            effect = buff.GetEffect();  // 디버프 등의 이펙트는 능력 효과 단위로 관리되므로 능력에 의해 이펙트 정함
        }

        bool applyEffectShader = false;
        if (false == AbilityPriority.HasGreaterPeriority(this, buff))
            applyEffectShader = true;

        AddEffect(buff.Type, effect, applyEffectShader, buff.GetPeriority());
    }

    /// <summary>
    /// Plays nothing for effect names of two characters or fewer, or when this type already has a
    /// start effect playing.
    /// </summary>
    private void AddEffect(ABILITY ability, string effect, bool applyEffectShader, int periority)
    {
        if (null != effect && effect.Length > 2 && false == effectList.ContainsKey(ability)) {
			effectList.Add (ability, effect);
			ai.aniCtrl.SendEffectSignal (effect, EFFECTSIGNAL_OPTION.None, applyEffectShader, periority);
		}
    }

    private void RemoveEffect(HitBuffInfo buff)
    {
        RemoveEffect(buff.Type);
    }

    /// <summary>
    /// Stops and forgets the type's recorded start effect; a type without one is left alone.
    /// </summary>
    private void RemoveEffect(ABILITY ability)
    {
        if (effectList.ContainsKey(ability))
        {
            string startEffect = effectList[ability];
            ai.aniCtrl.SendEffectStopSignal(startEffect);
            effectList.Remove(ability);
        }
    }

    //BuffTable로 넘어간 이펙트의 갱신, RemoveBuffIcon , AddBuffIcon , RemoveBuff , AddBuff
    public void UpdateEffect(ABILITY ability, string effect, int periority)
    {
        // An empty effect name changes nothing. The same name already playing is kept, a different
        // one is stopped and replaced, and a replacement never drives the shader.
        if (false == string.IsNullOrEmpty(effect))
        {
            // 기존 이펙트가 있는 경우는 지정된 이펙트 정보가 다를 경우만 변경한다.
            if (effectList.ContainsKey(ability))
            {
                if (effectList[ability] == effect)
                {
                    return;
                }

                RemoveEffect(ability);
            }

            AddEffect(ability, effect, false, periority);
        }
    }

    #region ShieldBreak
    // 보스부채 UI인지?
    private bool IsUseBossHp
    {
        // True only when the level has a boss HP bar and this AI's data asks for it; the shield
        // gauge then takes the boss bar's place.
        get
        {
            if (bossHP == null)
                return false;

            if (ai == null)
                return false;

            if (ai.data == null)
                return false;

            return ai.data.IsUseBossHp;
        }
    }

    private Transform bossHP
    {
        get
        {
            if (LevelUIManager.Instance == null)
                return null;

            if (LevelUIManager.Instance.bossHPBar == null)
                return null;

            return LevelUIManager.Instance.bossHPBar.transform;
        }
    }

    /// <summary>
    /// Shows the shield gauge for a ShieldBreak buff. It is created once, next to the boss HP bar
    /// at its position when the boss bar is used, otherwise under the HUD root. A missing HUD root,
    /// prefab, instance or component stops it silently. The boss bar is hidden while the gauge is
    /// shown.
    /// </summary>
    public void OnBeginShieldBreak(HitBuffInfo buff)
    {
        if (HUDRoot.go == null)
            return;

        if (shieldBreakGauge == null)
        {
            GameObject prefab = null;
            GameObject instance = null;

            // 보스 체력바를 사용할 때
            if (IsUseBossHp)
            {
                prefab = AssetBundleLoader.Load<GameObject>("ui/AccumDamageGageBoss.prefab");
                if (prefab == null)
                    return;

                instance = NGUITools.AddChild(bossHP.parent.gameObject, prefab);
                instance.transform.position = bossHP.position;
            }
            else
            {
                prefab = AssetBundleLoader.Load<GameObject>("ui/AccumDamageGage.prefab");
                if (prefab == null)
                    return;

                instance = NGUITools.AddChild(HUDRoot.go, prefab);
            }

            if (instance == null)
                return;

            shieldBreakGauge = instance.GetComponent<AccumDamageGage>();
            if (shieldBreakGauge == null)
                return;
        }

        if (IsUseBossHp)
        {
            if (LevelUIManager.Instance.bossHPBar != null)
                LevelUIManager.Instance.bossHPBar.HideTooltip();

            bossHP.gameObject.SetActive(false);
        }

        shieldBreakGauge.SetData(ai, buff);
    }

    public void OnEndShieldBreak(HitBuffInfo buff)
    {
        // The boss bar comes back only if it is still linked to this AI, so another boss's bar is
        // left hidden.
        if (IsUseBossHp && LevelUIManager.Instance.bossHPBar.LinkedAI == ai)   // 중복 보스 방지
            bossHP.gameObject.SetActive(true);

        if (shieldBreakGauge != null)
        {
            shieldBreakGauge.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies every ShieldBreak instance to incoming damage. Each absorbs part of it, and damage
    /// shrinks as it goes when onShield is set, so later instances see less. Broken instances are
    /// removed and their Param3 ids collected; the total absorbed is returned.
    /// </summary>
    public int CheckShieldBreak(ATTACKTYPE attackType, ref int damage, bool onShield = true)
    {
        if (IsExist(ABILITY.ShieldBreak))
        {
            // v10.2.1 => 천체크 코드가 클리어 처리가 안되있었음...
            int totalDamage = 0;

            var buffList = GetBuffList(ABILITY.ShieldBreak);

            List<int> idList = null;
            for (int i = 0; i < buffList.Count; ++i)
            {
                var item = buffList[i];

                int shield = 0;
                if (ShieldBreak(item, attackType, damage, ref shield) == true)
                {
                    if (idList == null)
                        idList = new List<int>();
                    idList.Add((int)item.Param3);

                    // RemoveBuffAt works on the live table list and steps the index back, so the
                    // loop continues with the element that shifted in.
                    i = RemoveBuffAt(ref buffList, i);
                }

                if (onShield == true)
                    damage -= shield;
                totalDamage += shield;
            }

            if (idList == null)
                return totalDamage;

            foreach (var id in idList)
            {
                // Id 0 cancels the AI's current skill; any other id is added as a new buff with
                // immunity checks turned off.
                if (id == 0)
                {
                    // 강제중단
                    ai.skillManager.CancelSkill();
                }
                else
                {
                    BuffData buffData = new BuffData(id);
                    HitBuffInfo hitBuffInfo = HitBuffInfo.Alloc(buffData);
                    AddBuff(hitBuffInfo, true, false);
                }
            }

            return totalDamage;
        }

        return 0;
    }

    /// <summary>
    /// Accumulates damage into TempParam1 until it reaches the cap and reports whether the shield
    /// broke; shield returns the part of damage the shield absorbs. Param1 picks which attack types
    /// count and how the cap in Param2 is read.
    /// </summary>
    private bool ShieldBreak(HitBuffInfo buff, ATTACKTYPE attackType, int damage, ref int shield)
    {
        SHIELDBREAK_WAY shieldBreakWay = (SHIELDBREAK_WAY)buff.Param1;
        float shieldDamage = 0;

        switch (shieldBreakWay)
        {
            case SHIELDBREAK_WAY.None:
            case SHIELDBREAK_WAY.None_Hp:
            case SHIELDBREAK_WAY.None_RemainHp:
                shieldDamage = damage;
                break;
            case SHIELDBREAK_WAY.Physical:
            case SHIELDBREAK_WAY.Physical_Hp:
            case SHIELDBREAK_WAY.Physical_RemainHp:
                if (attackType == ATTACKTYPE.Physical)
                {
                    shieldDamage = damage;
                }
                else
                {
                    ai.hudText.ShowBuffText(Localization.Get("SHILED_BREAK_ENERGY"), ai.IsMyOrPvPPlayer() ? HUDTextController.GetColor(ABILITY.ShieldBreak) : Color.gray, 0.2f);
                }
                break;
            case SHIELDBREAK_WAY.Energy:
            case SHIELDBREAK_WAY.Energy_Hp:
            case SHIELDBREAK_WAY.Energy_RemainHp:
                if (attackType == ATTACKTYPE.Energy)
                {
                    shieldDamage = damage;
                }
                else
                {
                    ai.hudText.ShowBuffText(Localization.Get("SHILED_BREAK_PHYSICAL"), ai.IsMyOrPvPPlayer() ? HUDTextController.GetColor(ABILITY.ShieldBreak) : Color.gray, 0.2f);
                }
                break;
        }

        // Damage of the wrong attack type is absorbed entirely without filling the gauge; this
        // also covers damage of zero or less.
        if (shieldDamage <= 0)
        {
            shield = damage;
            return false;
        }

        float maxDamage = buff.Param2;
        switch (shieldBreakWay)
        {
            case SHIELDBREAK_WAY.None_Hp:
            case SHIELDBREAK_WAY.Physical_Hp:
            case SHIELDBREAK_WAY.Energy_Hp:
                if (ai.status.MaxHp == 0)
                    return false;
                // Hp variants read Param2 as a fraction of max HP. For example, 0.2 with MaxHp
                // 5000 gives a cap of 1000. RemainHp variants use current HP, so their cap shrinks
                // as the AI loses HP. A zero base leaves shield at 0.
                maxDamage *= ai.status.MaxHp;
                break;
            case SHIELDBREAK_WAY.None_RemainHp:
            case SHIELDBREAK_WAY.Physical_RemainHp:
            case SHIELDBREAK_WAY.Energy_RemainHp:
                if (ai.GetHP() == 0)
                    return false;
                maxDamage *= ai.GetHP();
                break;
        }

        buff.TempParam1 += shieldDamage;

        if (shieldBreakGauge != null)
        {
            shieldBreakGauge.UpdateSlider();
        }

        if (buff.TempParam1 >= maxDamage)
        {
            // Only damage beyond the cap passes through. For example, with cap 250, TempParam1 at
            // 200 and a 100 hit, the total reaches 300, so shield is 50 and 50 damage goes on.
            shield = damage - (int)(buff.TempParam1 - maxDamage);
            return true;
        }
        shield = damage;
        return false;
    }
    #endregion
}
