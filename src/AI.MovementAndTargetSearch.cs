/*
 * Switches an AI's state components when network ownership changes, and handles HP bookkeeping,
 * NavMeshAgent movement, step-effect buff refresh and enemy target search. Ownership callbacks
 * pick between the local mob states (FirstState) and the party-move states, and apply the same
 * choice to the paired transformation AI. The movement methods share forceNavAgentUpdate and
 * hasPathFlag with IsUpdatePosition: stops and resets force the next SetDest to repath, and a
 * direct Move reports one frame of movement. FindTarget, ShouldEscape and both FindClosestTarget
 * overloads all refill the shared targetAIList field, so its contents belong to whichever of them
 * ran last.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Monster;

public partial class AI : MonoBehaviour 
{
    void ChangeState(ref State curState, string scriptName)
    {
        // GetComponent(string) looks the component up by type name on curState's GameObject; the
        // cast yields null if nothing matches or the match is not a State.
        State newState = curState.GetComponent(scriptName) as State;
        if (newState == null)
        {
            curState = AddState(curState, scriptName);
        }
        else
        {
            // The requested state is already the current one, so nothing is swapped.
            if( newState == curState )
            {
                return;
            }

            // The new state takes over the enabled flag of the one it replaces, so swapping does
            // not by itself turn a running state on or off. The old component's own enabled flag
            // is left as it was.
            var enabled = curState.enabled;
            curState = newState;
            curState.enabled = enabled;
        }
    }

    public void SetRemoteStates( bool on )
    {
        if( on )
        {
            // Each non-null slot gets AddState's result for "Remote". When on is true but this AI
            // is not remote, only a hosted player with no signal changes state.
            if( isRemote )
            {
                if (idleState != null)
                {
                    idleState = AddState(idleState, "Remote");
                }
                if (targetedState != null)
                {
                    targetedState = AddState(targetedState, "Remote");
                } 
                if (hitState != null)
                {
                    hitState = AddState(hitState, "Remote");
                }
            }
            else if (IsHostedPlayerWithNoSignal())
            {
                SetStateHostedPlayerWithNoSignal();
            }
        }
        else
        {
            // Turning remote states off sets party-move and hit states without searching for a
            // target. SetStateHostedPlayerWithNoSignal_internal sets the same states and then also
            // searches.
            if (idleState != null)
            {
                ChangeState(ref idleState, "PartyMove");
            }
            if (targetedState != null)
            {
                ChangeState(ref targetedState, "PartyMove");
            }
            if (hitState != null)
            {
                ChangeState(ref hitState, "Hit");
            }
        }
    }

    public void OnMonsterNet_ViewOwnerChanged()
    {
        // Nothing changes once the game is over, not even the forward to networkCtrl.
        if (Monster.MonsterNetwork.isGameOver)
        { 
            return;
        }

        if (isNetworkMine)
        {
            // The hosted-player check comes first, so a hosted player with no signal gets
            // party-move states even if its view is in the summon object group.
            if (IsHostedPlayerWithNoSignal())
            {
                SetStateHostedPlayerWithNoSignal();
            } 
            else if(netView.group == eObjectGroup.OG_SummonObject)
            {
                SetStateMineMob();
            }

            // A death that was waiting for a packet is carried out as soon as this client owns the
            // view.
            if(isWaitDeadPacket)
            {
                GotoDie(null, false, true);
            }
        }

        if (networkCtrl != null)
        {
            // Runs whenever this client does not own the view, as long as the game is not over.
            networkCtrl.OnMonsterNet_ViewOwnerChanged();
        }
    }

    public void OnMonsterNet_ViewOwnerRemoved()
    {
        if (Monster.MonsterNetwork.isGameOver)
        {
            return;
        }
        
        if (isNetworkMine)
        {
            // Unlike the ownership-change path, the summon group is checked first, and any enemy
            // gets the no-signal states without IsHostedPlayerWithNoSignal being checked.
            if(netView.group == eObjectGroup.OG_SummonObject)
            {
                SetStateMineMob();
            }
            else if (IsEnemy())
            {
                SetStateHostedPlayerWithNoSignal();
            }

            if (isWaitDeadPacket)
            {
                GotoDie(null, false, true);
            }

        }

        if (networkCtrl != null)
        {
            // View removal goes to networkCtrl through its ownership-changed handler.
            networkCtrl.OnMonsterNet_ViewOwnerChanged();
        }
    }

    public void OnBecomeMasterClient()
    {
        // Does not check isNetworkMine or game-over, so every AI that receives this call resets to
        // its first states.
        SetStateMineMob();
    }

    // 호스트 아님
    // 1. HostedPlayer일 경우 대비 (계정연동) -> ViewOwnerChanged(case : multiple hosted player)
    // 2. 소환몬스터일경우 대비 -> ViewOwnerChanged(case : only one hosted player + controlled summon mon)
    void SetStateMineMob()
    {
        // Sets this AI first, then the other half of its transformation pair, so both forms hold
        // matching states.
        SetStateMineMob_internal();

        AI ai = GetTransformationAI();
        if (ai != null)
        {
            ai.SetStateMineMob_internal();
        }
    }

    void SetStateHostedPlayerWithNoSignal()
    {
        SetStateHostedPlayerWithNoSignal_internal();
        // The paired AI also runs its own nearest-target search, from its own position.
        AI ai = GetTransformationAI();
        if (ai != null)
        {
            ai.SetStateHostedPlayerWithNoSignal_internal();
        }
    }

    // 강제로 idle(로컬을 기다림) 바로 로컬처럼 행동
    void SetStateMineMob_internal()
    {
        if (idleState != null)
        {
            // FirstState is applied to each state slot that exists; slots that are null stay null.
            FirstState(ref idleState);
        }
        if (targetedState != null)
        {
            FirstState(ref targetedState);
        }
        if (hitState != null)
        {
            FirstState(ref hitState);
        }
    }

    void SetStateHostedPlayerWithNoSignal_internal()
    {
        if (idleState != null)
        {
            ChangeState(ref idleState, "PartyMove");
        }
        if (targetedState != null)
        {
            ChangeState(ref targetedState, "PartyMove");
        }
        if (hitState != null)
        {
            ChangeState(ref hitState, "Hit");
        }


        // With default arguments sight is 0, so FindTargetWithTargetList sets no distance limit.
        // The result can be an empty TargetObject when no enemy qualifies, and it is passed to
        // GotoTargetedState as it is.
        TargetObject temp_target = FindClosestTarget();
        GotoTargetedState(temp_target);

    }

    AI GetTransformationAI()
    {
        // With no transformation data there is no partner.
        if (transformInfo == null)
        {
            return null;
        }

        // The origin is checked first. If this AI is not the origin, originAI is returned even
        // when it is null. The transform AI is returned only when this AI is the origin. If both
        // refer to this AI, the result is null.
        if (transformInfo.originAI != this)
        {
            return transformInfo.originAI;
        }
        else if (transformInfo.transformAI != this)
        {
            return transformInfo.transformAI;
        }

        return null;
    }

    public int GetHP()
    {
        // Returns 0 when there is no status, so callers see a missing status the same as an empty
        // HP bar.
        return status_ == null ? 0 : status_.Hp;
    }

    public int GetMaxHP()
    {
        return status_ == null ? 0 : status_.MaxHp;
    }

    public void SetHP(int hp, bool isDiePacket = false)
    {
        // Negative input is clamped, for example -15 becomes 0, so the stored HP is never below 0.
        hp = Mathf.Max(0, hp);

        // 죽은 패킷을 받았으면 HP=0 명시적으로 설정. 로컬이 check하지 않더라도..
        // 리모트는 hp가 음수로 감. 죽은건지 -hp인건지 모르기땜에.

        if (isDiePacket || isNetworkMine)
        {
            // An explicit death packet, or an AI this client owns, settles the outcome, so any
            // pending wait for a death packet is cleared.
            waitDeadPacket = false;
        }
        // 리모트 플레이어의 경우 HP == 0의 값이 들어오면 죽은게 아닐 수 있는데도 체력이 바뀌어버림
        // 따로 bool변수를 두어서 처리
        else if (isRemotePlayer && hp == 0 && GetHP() > 0)
        {
            // GetHP still returns the old value at this point. A remote player that drops from a
            // positive HP to 0 is marked as waiting for the death packet instead of being treated
            // as dead.
            waitDeadPacket = true;
        }

        // Unlike GetHP, this write has no null check on status_, so SetHP requires a status to
        // exist.
        status_.Hp = hp;
    }

    // CSPEEDINFOTABLE 수정
    public float GetSpeed(SPEED_TYPE type)
    {
        // Each type's base speed from data is scaled by the status MoveSpeed multiplier. For
        // example, walkSpeed 3, addSpeed 1 and MoveSpeed 1.5 give 6 for WALK_ADD. Any type not
        // listed falls back to plain walk speed.
        switch (type)
        {
            case SPEED_TYPE.DASH:
                return data.dashSpeed * status_.MoveSpeed;
            case SPEED_TYPE.WALK_ADD:
                return (data.walkSpeed + data.addSpeed) * status_.MoveSpeed;
            case SPEED_TYPE.DASH_ADD:
                return (data.dashSpeed + data.addSpeed) * status_.MoveSpeed;
            default:
                return data.walkSpeed * status_.MoveSpeed;
        }
    }

    public bool SetDest(Vector3 target, SPEED_TYPE type)
    {
        return SetDest(target, GetSpeed(type));
    }

    public bool SetDest(Vector3 target, float speed)
    {
        // Remote AIs are moved by network position updates, so they never take a local
        // destination.
        if (isRemote)
        {
            return false;
        }

        if (null == navAgent || !navAgent.enabled)
        {
            return false;
        }

        // Agent-driven position and rotation are turned back on here because IsUpdatePosition
        // reports no movement while updatePosition is off.
        navAgent.updatePosition = true;
        navAgent.updateRotation = true;
        navAgent.speed = speed;

        // Repathing is skipped when the target is within the sync precision of the current
        // destination. A preceding MoveStop or ResetPath sets forceNavAgentUpdate so that the same
        // destination is requested again.
        if (forceNavAgentUpdate ||
            !target.AlmostEquals(navAgent.destination, Monster.MonsterNetwork.precisionForVectorSynchronization))
        {
            // The agent must be on, or snapped onto, the NavMesh before SetDestination is called.
            // If it cannot be placed, the force flag stays set and the call returns false.
            if (SetWarpOnNavMesh())
            {
                forceNavAgentUpdate = false;
                return navAgent.SetDestination(target);
            }
        }

        return false;
    }

    public bool SetWarpOnNavMesh(bool navWarp = false)
    {
        NavMeshHit hit;
        // A Check_navMesh_range of 0 or less turns the check off, and the method reports success
        // without sampling.
        if (Global.constant.Check_navMesh_range > 0)
        {
            // A radius of 0 tests whether the current position already lies on the NavMesh (area
            // mask bit 1). Only when it does not is a wider search made within
            // Check_navMesh_range.
            if (!NavMesh.SamplePosition(GetPosition(), out hit, 0.0f, 1))
            {
                if (NavMesh.SamplePosition(GetPosition(), out hit, Global.constant.Check_navMesh_range, 1))
                {
                    if (navWarp)
                    {
                        // Only when navWarp is set is the agent warped as well. The object
                        // position is snapped to the sampled point either way.
                        navAgent.Warp(hit.position);
                    }
                    SetPosition(hit.position);
                }
                else
                {
                    // False means no NavMesh point exists within range. Callers such as SetDest
                    // and MoveStop then skip their agent calls.
                    return false;
                }
            }
        }
        return true;
    }

    // NavMeshAgent에 현재 오프셋만큼 더함
    public void SetMove(Vector3 offset, float speed)
    {
        if(isRemote)
        {
            return;
        }

        if (null == navAgent || !navAgent.enabled)
        {
            return;
        }

        // A speed of 0 or less keeps the agent's current speed. SetMove(offset) passes -1 for a
        // zero offset.
        if (speed > 0)
        {
            navAgent.speed = speed;
        }

        // The squared length is compared with the precision value itself, not its square. For
        // example, with a precision of 0.01, offsets shorter than 0.1 units are ignored.
        if (offset.sqrMagnitude > Monster.MonsterNetwork.precisionForVectorSynchronization)
        {
            // navAgent.Move creates no path, so this flag lets IsUpdatePosition report movement
            // once for the next check.
            hasPathFlag = true;
            navAgent.Move(offset);
        }
    }

    public void SetMove(Vector3 offset)
    {
        float distance = offset.magnitude;
        // Speed is the offset length per frame time, with the frame time floored at 0.01 s. For
        // example, 0.5 units at deltaTime 0.02 gives 25, while 0.5 units at deltaTime 0.005 gives
        // 50 rather than 100.
        float speed = distance > 0 ? distance / Mathf.Max(Time.deltaTime, 0.01f) : -1;
        SetMove(offset, speed);
    }

    public void SetRemotePosition(Vector3 dest)
    {
        Vector3 destPosition = Vector3.zero;

        // If no NavMesh point lies within 1 unit of dest, the position is left unchanged.
        if (EnableMove(ref destPosition, dest))
        {
            SetPosition(destPosition);
        }
    }

    public bool EnableMove(ref Vector3 hitPosition, Vector3 origin)
    {
        NavMeshHit hit;
        // Searches within a radius of 1 unit on area mask bit 1. On failure, hitPosition keeps
        // whatever value the caller passed in.
        if (!NavMesh.SamplePosition(origin, out hit, 1.0f, 1))
        {
            return false;
        }

        hitPosition = hit.position;
        return true;
    }

    public void MoveStop(bool allowSmallStop)
    {
        if (navAgent == null || !navAgent.enabled)
        {
            return;
        }

        // If the agent cannot be placed on the NavMesh, no stop is issued and the force flag stays
        // as it was.
        if (SetWarpOnNavMesh())
        {
            // Forces the next SetDest to repath even when it asks for the destination the agent
            // already holds.
            forceNavAgentUpdate = true;

            navAgent.Stop(allowSmallStop);
        }
    }

    public void MoveStop()
    {
        if (navAgent == null || !navAgent.enabled)
        {
            return;
        }

        if (SetWarpOnNavMesh())
        {
            // Same sequence as the overload above, but calls the agent's Stop without an argument.
            forceNavAgentUpdate = true;

            navAgent.Stop();
        }
    }

    public void ResetPath()
    {
        if (navAgent == null || !navAgent.enabled)
        {
            return;
        }

        // Unlike MoveStop, there is no NavMesh placement check before the path is cleared.
        forceNavAgentUpdate = true;
        navAgent.ResetPath();
    }

    public bool IsUpdatePosition()
    {
        if (isRemote)
        {
            return false;
        }

        if (null == navAgent)
        {
            return false;
        }

        if (!navAgent.enabled)
        {
            return false;
        }

        // 미리 updatePosition 설정하는 경우
        if (!navAgent.updatePosition)
        {
            return false;
        }

        // An active or pending path counts as movement. Without one, a single SetMove since the
        // last check still counts once.
        if (navAgent.hasPath || navAgent.pathPending)
        {
            return true;
        }
        else if (hasPathFlag)
        {
            // The flag is consumed, so one SetMove produces exactly one true result from this
            // branch.
            hasPathFlag = false;
            return true;
        }

        return false;
    }

    StepEffectHeroData stepEffectHeroData
    {
        get
        {
            // The lookup runs once. The search flag stops later calls from retrying even when the
            // result was null.
            if (!stepEffectHeroDataSearch)
            {
                stepEffectHeroDataSearch = true;

                // 몬스터는 변신 제외
                if (!CommonUtil.IsMonsterType(characterType))
                {
                    HeroData heroData = Global.db.GetHeroData(characterId);
                    if (heroData != null)
                    {
                        stepEffectHeroData_ = Global.db.GetStepEffectHeroData(heroData.groupId);
                    }
                }
            }

            return stepEffectHeroData_;
        }
    }

    public StepEffectData UpdateStepEffectData(ABILITY ability)
    {
        // Returns null when the character has no step-effect data, or when its data has no entry
        // for this ability.
        if (stepEffectHeroData == null)
        {
            return null;
        }

        StepEffectAbilityData abilityData = stepEffectHeroData.GetAbilityData(ability);
        if (abilityData == null)
        {
            return null;
        }

        return abilityData.GetEffectData(this);
    }

    void UpdateStepEffect()
    {
        if (stepEffectHeroData == null)
        {
            return;
        }

        if (IsDead())
        {
            return;
        }

        // Visits every ability that currently has buffs. Abilities without step-effect data are
        // skipped.
        IEnumerator<KeyValuePair<ABILITY, List<HitBuffInfo>>> itr = buffManager.BuffTable.GetEnumerator();
        while (itr.MoveNext())
        {
            ABILITY ability = itr.Current.Key;
            StepEffectData currentEffectData = UpdateStepEffectData(ability);
            if (currentEffectData == null)
            {
                continue;
            }

            // 텍스트팝업
            if (currentEffectData.showText == true)
            {
                // Reading the stored value inserts 0 when there is none. For example, a first new
                // value of 15 differs from 0, so "15" pops up and 15 is stored.
                float currentValueForText = GetStoredStepEffectValue(ability);
                float newValueForText = currentEffectData.GetCurrentValue(ability, this);

                if (currentValueForText != newValueForText)
                {
                    // The float is truncated for display, so 12.7 shows as 12.
                    hudText.StepEffectValueText((int)newValueForText);
                    applyStepEffectValue[ability] = newValueForText;
                }
            }
            

            // 단계효과 능력치 업데이트
            if (applyStepEffect.ContainsKey(ability))
            {
                // buffManager.UpdateEffect is called only when the step data applied for this
                // ability changes. The same data seen again is skipped.
                if (applyStepEffect[ability] == currentEffectData)
                {
                    continue;
                }
                else
                {
                    applyStepEffect[ability] = currentEffectData;
                }
            }
            else
            {
                applyStepEffect.Add(ability, currentEffectData);
            }

            List<HitBuffInfo> list = itr.Current.Value;
            // Priority is taken from the first buff in the ability's list. It is 0 when the list
            // is null or empty.
            int prio = 0;
            if (list != null && list.Count > 0)
            {
                prio = list[0].GetPeriority();
            }
            

            buffManager.UpdateEffect(ability, currentEffectData.effect, prio);
        }
    }

    public float GetStoredStepEffectValue(ABILITY ability)
    {
        // Reading has a side effect: a missing ability is stored with a default of 0.
        if (!applyStepEffectValue.ContainsKey(ability))
        {
            applyStepEffectValue.Add(ability, 0f);
        }

        return applyStepEffectValue[ability];
    }

    public void AddStepEffectData(HitBuffInfo buff)
    {
        // An ability that is already tracked is not overwritten.
        if (applyStepEffect.ContainsKey(buff.Type))
        {
            return;
        }

        StepEffectData currentEffectData = UpdateStepEffectData(buff.Type);
        if (currentEffectData != null)
        {
            // 새로운 값 갱신
            applyStepEffect.Add(buff.Type, currentEffectData);
        }
    }

    public void RemoveStepEffectData(HitBuffInfo buff)
    {
        if (!applyStepEffect.ContainsKey(buff.Type))
        {
            return;
        }

        // Clears both the applied data and the stored popup value, so a later re-add compares
        // against 0 again.
        applyStepEffect.Remove(buff.Type);
        applyStepEffectValue.Remove(buff.Type);
    }

    public StepEffectData GetStepEffectData(ABILITY abiliy)
    {
        if (!applyStepEffect.ContainsKey(abiliy))
        {
            return null;
        }

        return applyStepEffect[abiliy];
    }

    public SubHitFx GetSubHitFx()
    {
        return subHitFx;
    }
    public SubHitFx AttachSubHitFx()
    {
        if (subHitFx == null)
        {
            // Caches the first SubHitFx found under the root object. GetSubHitFx and OnHitEffect
            // read only this cached field and never search.
            subHitFx = GetRootGameObject().GetComponentInChildren<SubHitFx>();
        }
        return subHitFx;
    }

    void OnHitEffect(AI targetAI, HitData hitData)
    {
        // Hits without hit data, or with SubHitFxType.None, play no sub-effect.
        if (hitData == null || hitData.subHitFxType == SubHitFxType.None)
        {
            return;
        }

        SubHitFx subHitFx_ = GetSubHitFx();
        if( subHitFx_ != null )
        {
            subHitFx_.OnHitEffect(targetAI, hitData);
        }
    }

    public void GetEnemyTargetList(ref List<AI> list)
    {
        // The caller's list is cleared first, so it ends up holding only this call's results.
        list.Clear();

        if (LevelPlayData.IsPvP())
        {
            if (IsPvPPlayer() || IsMobPlayerTeam())
            {
                list.AddRange(LevelManager.Instance.GetEnemySlotAIList());
            }
            else if (IsEnemy() || !IsMobPlayerTeam())
            {
                list.AddRange(LevelManager.Instance.GetHeroSlotAIList());
            }
        }
        else
        {
            LevelManager.Instance.GetTargetAIList(this, TARGET_HITTYPE.Enemy, ref list);
        }
    }

    /// <summary>
    /// 내 타겟 리스트 소팅
    /// </summary>
    /// <param name="condition"></param>
    /// <param name="aiList"></param>
    /// <returns>true : 타겟 하나 존재 (정렬 안함)</returns>

    bool SortTargetList(AI_INSTRUCTION_CONDITION condition, ref List<AI> aiList)
    {
        if (aiList.Count > 0)
        {
            // Nulls, AIs that cannot be targeted and gimmicks are removed before any sorting.
            aiList.RemoveAll(ai => ai == null || !ai.CanBeTarget(true, false) || ai.IsGimmick());

            // AI, 1:1 PVP 전용
            if (aiList.Count > 1 && LevelPlayData.IsPVPBattleWorld()
                && findOtherTargetTime < 0 && lastHitTargetAI != null)
            {
                aiList.Remove(lastHitTargetAI);
            }
        }

        if (aiList.Count <= 0)
        {
            return false;
        }

        // The sorting lambdas capture retValue and set it to true as soon as any comparison is not
        // a tie. A list of two or more equal entries therefore returns false.
        bool retValue = true;

        switch (condition)
        {
            case AI_INSTRUCTION_CONDITION.FAR:
				  retValue =  (aiList.Count == 1) ? true : false;
                // Sorts by squared distance in descending order, so the farthest target comes
                // first.
                aiList.Sort((AI l, AI r) =>
                {

                    float lDist = (GetPosition() - l.GetPosition()).sqrMagnitude;
                    float rDist = (GetPosition() - r.GetPosition()).sqrMagnitude;
                    int ret = rDist.CompareTo(lDist);
                    if(ret!=0)
                        retValue = true;
                    return ret;
                });
                break;

            case AI_INSTRUCTION_CONDITION.HPDOWN:
				retValue =  (aiList.Count == 1) ? true : false;
                aiList.Sort((AI l, AI r) =>
                {
                    // Sorts by HP in ascending order, so the weakest target comes first.
                    int ret = l.GetHP().CompareTo(r.GetHP());
                    if(ret!=0)
                        retValue = true;
                    return ret;
                });
                break;

            case AI_INSTRUCTION_CONDITION.HPDOWN_10P:
                retValue =  (aiList.Count == 1) ? true : false;
                aiList.Sort((AI l, AI r) =>
                {
                    // Sorts like HPDOWN, but the result turns true only if a compared entry is
                    // below 10% of its max HP. For example, MaxHp 1000 and HP 90 gives 100 > 90,
                    // so it is true.
                    if(l.status.MaxHp * 0.1f>l.GetHP() || r.status.MaxHp * 0.1f > r.GetHP())
                        retValue = true;

                    return l.GetHP().CompareTo(r.GetHP());
                });
                break;

            case AI_INSTRUCTION_CONDITION.HPUP:
                retValue = (aiList.Count == 1) ? true : false;
                aiList.Sort((AI l, AI r) =>
                {
                    // Sorts by HP in descending order, so the healthiest target comes first.
                    int ret = r.GetHP().CompareTo(l.GetHP());
                    if(ret!=0)
                        retValue = true;
                    return ret;
                });
                break;

            case AI_INSTRUCTION_CONDITION.RANDOM:
                // retValue stays true, so a shuffled list counts as ordered.
                aiList.Shuffle();
                break;

            case AI_INSTRUCTION_CONDITION.SYNASTRY:
                retValue = (aiList.Count == 1) ? true : false;
                aiList.Sort((AI l, AI r) =>
                {
                    // Compares this AI's class and level against each candidate's class, with the
                    // highest factor first.
                    var lvValue = Global.db.GetSynastryFactor(status.heroClass, status.level, l.status.heroClass);
                    var rvValue = Global.db.GetSynastryFactor(status.heroClass, status.level, r.status.heroClass);
                    int ret = rvValue.CompareTo(lvValue);
                    if(ret!=0)
                        retValue = true;
                    return ret;
                });
                break;

            case AI_INSTRUCTION_CONDITION.ACCUM_DAMAGE:
                retValue = (aiList.Count == 1) ? true : false;
                aiList.Sort((AI l, AI r) =>
                {
                    // Targets with more accumulated damage against them come first. Targets with
                    // no damage record sort after those that have one, and two unrecorded targets
                    // tie.
                    var lad = accumDamageList.Find(a1 => a1.ai == l);
                    var rad = accumDamageList.Find(a1 => a1.ai == r);
                    if (lad == null) return rad == null ? 0 : 1;
                    if (rad == null) return -1;

                    int ret = rad.Damage.CompareTo(lad.Damage);
                    if(ret!=0)
                        retValue = true;
                    return ret;
                });
                break;

            case AI_INSTRUCTION_CONDITION.SUMMONER_BYPLAYER:
                retValue = (aiList.Count > 0) ? true : false;
                aiList.Sort((AI l, AI r) =>
                {
                    // Skill-summoned mobs come before everything else. Within each group, the
                    // farthest target comes first.
                    bool le = l.IsSummonMobBySkill();
                    bool re = r.IsSummonMobBySkill();

                    if (le && !re)
                    {
                        return -1;
                    }
                    else if (!le && re)
                    {
                        return 1;
                    }

                    float lDist = (GetPosition() - l.GetPosition()).sqrMagnitude;
                    float rDist = (GetPosition() - r.GetPosition()).sqrMagnitude;
                    return rDist.CompareTo(lDist);
                });
                break;

            default:
                retValue = (aiList.Count == 1) ? true: false;
                // By default the nearest target comes first.
                aiList.Sort((AI l, AI r) =>
                {
                    float lDist = (GetPosition() - l.GetPosition()).sqrMagnitude;
                    float rDist = (GetPosition() - r.GetPosition()).sqrMagnitude;
                    int ret = lDist.CompareTo(rDist);
                    if(ret!=0)
                        retValue = true;
                    return ret;
                });
                break;
        }
        // A single remaining target counts as sorted without any comparison.
        return (aiList.Count == 1) ? true : retValue;
    }

    public TargetObject FindTarget(AI_INSTRUCTION_CONDITION condition)
    {
        if (!enableUpdateTarget)
        {
            return TargetObject.NULL;
        }
        
        // Summoned skill mobs are added before sorting. SortTargetList's return value is not used;
        // only the list order and count matter here.
        GetEnemyTargetList(ref targetAIList);

        // 타겟하고 있는 리스트에 스킬 소환 된 몬스터 추가
        LevelManager.Instance.AddTargetSkillSummonMob(ref targetAIList);

        SortTargetList(condition, ref targetAIList);
        if (targetAIList.Count == 0)
        {
            return TargetObject.NULL;
        }

        // A provoke target that is still among the valid candidates takes priority over the top of
        // the sorted list.
        if (IsRetargetingByProvoke() && targetAIList.Contains(provokeTargetObject.ai))
        {
            return provokeTargetObject;
        }
        else
        {
            return new TargetObject(targetAIList[0]);
        }
    }

    /// <summary>
    /// Returns true only when, after removing AIs that fail CanBeTarget(true, true), some enemies
    /// remain and every one of them fails CanBeTarget(true, false).
    /// </summary>
    bool ShouldEscape()
    { 
        if (!enableUpdateTarget || !enableEscape)
        {
            return false;
        }

        // - PVP AI
        // 이동 중이 아니고, 스킬사용 중이 아니고, 주위에 끼어있고, 타격 부분에 머리가 있으면 회피기동
        if ( navAgent.hasPath || navAgent.pathPending )
        {
            // An agent that is already following or computing a path does not start an escape.
            return false;
        }

        if (skillManager.IsUsingSkill())
        {
            return false;
        }

        GetEnemyTargetList(ref targetAIList);
        // 타겟하고 있는 리스트에 스킬 소환 된 몬스터 추가
        LevelManager.Instance.AddTargetSkillSummonMob(ref targetAIList);
        if (targetAIList.Count <= 0)
        {
            return false;
        }

        targetAIList.RemoveAll(ai => ai == null || !ai.CanBeTarget(true, true) || ai.IsGimmick());

        if (targetAIList.Count <= 0)
        {
            return false;
        }

        targetAIList.RemoveAll(ai => ai.CanBeTarget(true, false) == false);

        return targetAIList.Count == 0;
        
    }

    void Escape()
    {
        // Builds three candidate points relative to the root's local rotation: left, right and
        // behind. For example, with range 3, no rotation and position at the origin, they are
        // (-3,0,0), (3,0,0) and (0,0,-3).
        float escapeRange = Global.constant.TOURNAMENT_PVP_ESCAPE_RANGE;

        Transform trans = GetRootGameObjectTransform();
        Vector3 currentPos = trans.position;

        if (temporaryList == null)
        {
            temporaryList = new BetterList<Vector3>();
        }
        else
        {
            temporaryList.Clear();
        }

        // 회피 방향
        temporaryList.Add(trans.localRotation * new Vector3(-escapeRange, 0, 0) + currentPos);
        temporaryList.Add(trans.localRotation * new Vector3(+escapeRange, 0, 0) + currentPos);
        temporaryList.Add(trans.localRotation * new Vector3(0, 0, -escapeRange) + currentPos);

        // The candidate order is randomised, so there is no fixed preference between left, right
        // and back.
        temporaryList.Shuffle();

        // The loop does not stop at the first reachable point. Each reachable candidate calls
        // SetDest in turn, so the last one in shuffled order becomes the destination.
        for (int i = 0, imax = temporaryList.size; i < imax; ++i)
        {
            if (EnableMove(ref currentPos, temporaryList[i]))
            {
                SetDest(currentPos, SPEED_TYPE.WALK_ADD);
                aniCtrl.Play("walk", false);

                // After a successful escape, ShouldEscape returns false until enableEscape is set
                // again.
                enableEscape = false;
            }
        }
    }

    public TargetObject FindTargetWithCondition(FindTargetCondition condition, float sight = 0, int skillIndex = -1, bool isPartyPlayer = false, bool checkAllTarget = false, GameObject excludeTargetRootGo = null)
    {
        if (!enableUpdateTarget)
        {
            return TargetObject.NULL;
        }

        // Unlike FindTarget, this uses LevelManager's enemy list directly and does not add
        // skill-summoned mobs.
        LevelManager.Instance.GetTargetAIList(this, TARGET_HITTYPE.Enemy, ref targetAIList);

        if (targetAIList == null || targetAIList.Count <= 0)
        {
            return TargetObject.NULL;
        }

        if (excludeTargetRootGo != null)
        {
            // Drops every candidate whose root object is the excluded one, for example a target
            // the caller wants to avoid.
            targetAIList.RemoveAll(d => d != null && d.GetRootGameObject() == excludeTargetRootGo);
        }

        switch (condition)
        {
            case FindTargetCondition.Closest:
                return FindTargetWithTargetList(targetAIList, condition, sight, skillIndex, isPartyPlayer,
                    checkAllTarget);
            case FindTargetCondition.Longest:
            {
                // Longest and Random first keep only targets within sight. With sight 0, only a
                // target at exactly the same position passes.
                float range = sight * sight;
                Vector3 pos = GetPosition();

                List<AI> filterByDistanceList = new List<AI>();
                for (int i = 0; i < targetAIList.Count; i++)
                {
                    AI ai = targetAIList[i];
                    if (ai == null)
                    {
                        continue;
                    }

                    float sqrDistance = (pos - ai.GetPosition()).sqrMagnitude;

                    if (range >= sqrDistance)
                    {
                        filterByDistanceList.Add(ai);
                    }
                }

                if (filterByDistanceList.Count > 0)
                {
                    return FindTargetWithTargetList(filterByDistanceList, condition, sight, skillIndex, isPartyPlayer,
                        checkAllTarget);
                }
            }
                break;
            case FindTargetCondition.Random:
            {
                float range = sight * sight;
                Vector3 pos = GetPosition();

                List<AI> filterByDistanceList = new List<AI>();
                for (int i = 0; i < targetAIList.Count; i++)
                {
                    AI ai = targetAIList[i];
                    if (ai == null)
                    {
                        continue;
                    }

                    float sqrDistance = (pos - ai.GetPosition()).sqrMagnitude;

                    if (range >= sqrDistance)
                    {
                        filterByDistanceList.Add(ai);
                    }
                }

                if (filterByDistanceList.Count > 0)
                {
                    // Shuffling the list first means FindTargetWithTargetList's early return on
                    // the first level-4 candidate picks one at random.
                    filterByDistanceList.Shuffle();
                    return FindTargetWithTargetList(filterByDistanceList, condition, sight, skillIndex, isPartyPlayer,
                        checkAllTarget);
                }
            }
                break;
        }

        return TargetObject.NULL;
    }

    public TargetObject FindClosestTarget(float sight = 0, int skillIndex = -1, bool isPartyPlayer = false, bool checkAllTarget = false)
    {
        return FindTargetWithCondition(FindTargetCondition.Closest, sight, skillIndex, isPartyPlayer, checkAllTarget);
    }

    //sight = 거리, skillIndex = 해당 인덱스의 스킬
    TargetObject FindTargetWithTargetList(List<AI> targetAiList, FindTargetCondition condition, float sight = 0, int skillIndex = -1, bool isPartyPlayer = false, bool checkAllTarget = false)
    {
        float range = sight * sight;
        float closestLevel4 = float.PositiveInfinity;
        if (sight != 0)
        {
            closestLevel4 = range;
        }
        // 레벨 파라미터가 INFINITY이면 거리제한이 없는 것임.
        float closestLevel3 = closestLevel4;
        float closestLevel2 = closestLevel4;

        float closestLevel1 = float.PositiveInfinity;
        float closestLevel0 = float.PositiveInfinity;


        // For Longest the limits of levels 2 to 4 become minimums starting at 0, so the greatest
        // distance wins. Levels 0 and 1 share the level-2 case there.
        if (condition == FindTargetCondition.Longest)
        {
            closestLevel4 = 0;
            closestLevel3 = 0;
            closestLevel2 = 0;

        }


        TargetObject closestAi = new TargetObject();

        // Only the local player, steering with the virtual pad and not acting as a party member,
        // uses the pad direction to rank targets.
        bool isPartyPlayerControlled = IsPlayingPlayer() && ConfigUI.IsVPad && !isPartyPlayer;

        int length = targetAiList.Count;

        //타겟할 수 있는 객체 중 가장 가까운 거리에 있는 객체를 찾기 위한 loop문
        int keyLevel = -1;
        int level = 0;
        // When all targets are checked, gimmicks are not skipped by the in-range branches.
        bool escapeCheck = !checkAllTarget;
        bool NTargetIgnoreGimmick = false;
        for (int i = 0; i < length; i++)
        {
            AI AiData = targetAiList[i];
            if (AiData == null)
            {
                continue;
            }
            level = 2;

            // Gimmicks are excluded from CanBeTarget unless all targets are being checked and the
            // candidate is a boss.
            NTargetIgnoreGimmick = !(checkAllTarget && AiData.IsBoss());

            // A provoking AI in the list returns the stored provoke target at once, ending the
            // search.
            if (IsProvokeAI(AiData))
            {
                return provokeTargetObject;
            }
            if (AiData.CanBeTarget(NTargetIgnoreGimmick))
            {
                float sqrDistance = (GetPosition() - AiData.GetPosition()).sqrMagnitude;
                // Only reachable with checkAllTarget: targets beyond sight are kept at a low level
                // instead of being dropped. Those within about 72° of forward (dot 0.3) rank 1,
                // and the rest rank 0.
                if (sqrDistance > range && checkAllTarget)
                {
                    if (AiData.IsGimmick())
                    {
                        continue;
                    }

                    // 각도를 따질때 - 각도 : dotValue
                    Vector3 forward = GetRootGameObjectTransform().forward;
                    Vector3 dirToObj = (AiData.GetPosition() - GetPosition());

                    float dotValue = Vector3.Dot(forward, dirToObj.normalized);
                    if (dotValue < 0.3f)
                    {
                        level = 0;
                    }
                    else
                    {
                        level = 1;
                    }
                }
                else if (isPartyPlayerControlled && IsMyControl())
                {
                    if (AiData.IsGimmick() && escapeCheck)
                    {
                        level = 2;
                    }
                    else
                    {
                        Vector3 dir = LevelManager.Instance.vpadDirection;
                        // With no pad direction every target ranks 4. Otherwise targets within
                        // about 45° of the pad direction (dot 0.7) rank 4, and the rest rank 3.
                        if (dir.Equals(Vector3.zero))
                        {
                            level = 4;
                        }
                        else
                        {
                            // 콘에 포함되었는지
                            float dotValue = Vector3.Dot(dir, (AiData.GetPosition() - GetPosition()).normalized);
                            level = (dotValue < 0.7f) ? 3 : 4;
                        }
                    }
                }
                else
                {
                    if (AiData.IsGimmick() && escapeCheck)
                    {
                        continue;
                    }
                    else
                    {
                        level = 4;
                    }
                }

                // A candidate whose level is lower than the best level already seen is ignored.
                if (keyLevel > level)
                {
                    continue;
                }

                keyLevel = level;

                if (condition == FindTargetCondition.Random)
                {
                    switch (level)
                    {
                        // For Random, the first level-4 candidate is returned at once. Candidates
                        // at lower levels overwrite the choice, so the last one seen at the top
                        // level wins.
                        case 4:
                            closestAi.Init(AiData);
                            return closestAi;
                        case 3:
                            closestAi.Init(AiData);
                            break;
                        default:
                            closestAi.Init(AiData);
                            break;
                    }
                }
                else if (condition == FindTargetCondition.Longest)
                {
                    switch (level)
                    {
                        case 4:
                            if (sqrDistance > closestLevel4)
                            {
                                closestAi.Init(AiData);
                                closestLevel4 = sqrDistance;
                            }

                            break;
                        case 3:
                            if (sqrDistance > closestLevel3)
                            {
                                closestAi.Init(AiData);
                                closestLevel3 = sqrDistance;
                            }

                            break;
                        default:
                            if (sqrDistance > closestLevel2)
                            {
                                closestAi.Init(AiData);
                                closestLevel2 = sqrDistance;
                            }

                            break;
                    }
                }
                else
                {
                    switch (level)
                    {
                        case 4:
                            // Levels 2 to 4 start at sight², so a target beyond sight is never
                            // picked at those levels when sight is non-zero. For example, sight 10
                            // and distance 12 give 144, which is not less than 100.
                            if (sqrDistance < closestLevel4)
                            {
                                closestAi.Init(AiData);
                                closestLevel4 = sqrDistance;
                            }

                            break;
                        case 3:
                            if (sqrDistance < closestLevel3)
                            {
                                closestAi.Init(AiData);
                                closestLevel3 = sqrDistance;
                            }

                            break;
                        case 1:
                            if (sqrDistance < closestLevel1)
                            {
                                closestAi.Init(AiData);
                                closestLevel1 = sqrDistance;
                            }

                            break;
                        case 0:
                            if (sqrDistance < closestLevel0)
                            {
                                closestAi.Init(AiData);
                                closestLevel0 = sqrDistance;
                            }

                            break;
                        default:
                            if (sqrDistance < closestLevel2)
                            {
                                closestAi.Init(AiData);
                                closestLevel2 = sqrDistance;
                            }

                            break;
                    }
                }
            }
        }
        // A provoke condition checked without a specific AI can still override the result after
        // the loop.
        if (IsProvokeAI(null))
        {
            return provokeTargetObject;
        }

        return closestAi;
    }

    public bool FindClosestTarget(ref float distance, ref TargetObject newTargetObject, float sight = 0, bool gimmickInclude = true)
    {
		if(!enableUpdateTarget)
			return false;

        // Uses LevelManager's list directly, without adding skill-summoned mobs.
        LevelManager.Instance.GetTargetAIList(this, TARGET_HITTYPE.Enemy, ref targetAIList);
        if (targetAIList == null)
            return false;

        float closestTargetRange = float.PositiveInfinity;

        // Clears the output first, so the caller gets an empty target when nothing qualifies.
        newTargetObject.SetNull();
        for (int i = 0, imax = targetAIList.Count; i < imax; i++)
        {
            AI AiData = targetAIList[i];
            if (AiData == null)
                continue;

            if (AiData.CanBeTarget(true))
            {
                // 벽 건축물은 제외
                if (!gimmickInclude && AiData.IsGimmick())
                {
                    continue;
                }

                float qrDist = (GetPosition() - AiData.GetPosition()).sqrMagnitude;

                // While the held target is the active hero object, the next valid candidate
                // replaces it whatever its distance.
                if (newTargetObject.obj == LevelManager.Instance.GetActiveHeroObject())
                {
                    newTargetObject.Init(AiData);
                    closestTargetRange = qrDist;
                }
                else if (qrDist < closestTargetRange)
                {
                    newTargetObject.Init(AiData);
                    closestTargetRange = qrDist;
                }
            }
        }

        // The output is a squared distance, and it stays positive infinity when no target was
        // found.
        distance = closestTargetRange;

        // The squared distance is compared with sight². With the default sight of 0 the method
        // returns false even when it found a target.
        if (closestTargetRange < sight * sight)
            return true;
        return false;
    }
}
