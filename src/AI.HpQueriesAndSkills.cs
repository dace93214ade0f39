/*
 * Handles hit points, default animations, skill hit detection, skill use and the identity checks
 * (player, mob, team, control) that the rest of the AI class relies on. AddHpByHealWithPercent and
 * AddAbsoluteHp clamp each change to the 0..MaxHp range and pass it to UpdateHP. UpdateHP gates
 * the change, stores it through SetHP and then refreshes the HP bar, HUD and warning UI according
 * to the game mode. UseSkill_internal picks or keeps a target and checks range, then either starts
 * the skill on skillManager or passes the skill index to the current state through SendMessage.
 * SendHitMessage and GetAIListInSkillCollision both use HitRoutine, which adds struck AIs to a
 * list owned by the caller so a non-projectile hit does not strike the same AI twice. The root
 * transform used for positions is taken from this component's parent and cached on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Monster;

/// <summary>
/// 플레이어들의AI를 대표하여 중계하는 AI입니다.
/// 파티시스템, 플레이어 4명(또는 PVP) 중계,
/// 멀티인 경우 다른사람(혹은 서버) 컨트롤 여부에 따른 이동-콜리젼 체크 등을 담당합니다.
/// </summary>
public partial class AI : MonoBehaviour
{
    /// <summary>
    /// Heals or damages by a percentage of MaxHp. It returns without any change, and without
    /// healing the party, when the status, animation controller or HUD text is missing, when the AI
    /// is dead, or when the percent is zero.
    /// </summary>
    public void AddHpByHealWithPercent(float addedPercent, bool bParty)
	{
		if (status_ == null)
		{
			return;
		}

		if ( aniCtrl == null )
		{
			return ;
		}

		if (hudText == null)
		{
			return ;
		}

		if (true == IsDead())
		{
			return;
		}

		if (addedPercent == 0.0f)
		{
			return;
		}
	
		if (addedPercent > 0.0f)
		{
			if (false == this.IsFullHP())
			{
				// The heal is scaled by RecoveryRate, truncated to int and capped at the missing
				// HP. For example, MaxHp 1000 at 10 percent with RecoveryRate 1.5 gives 150, but
				// at 900 HP it becomes 100.
				int _addHP = (int)(status_.MaxHp * addedPercent / 100.0f * status_.RecoveryRate);
				if (GetHP() + _addHP > status_.MaxHp)
				{
					_addHP = status_.MaxHp - GetHP();
				}

				UpdateHP(GetHP() + _addHP);

				// The heal text and effect show for mobs, for the playing player, and for everyone
				// in PvP. Other party members are healed without them.
				if (IsPlayer() == false || IsPlayingPlayer() || LevelPlayData.IsPvP())
				{
					if (_addHP != 0)
					{
						hudText.AddHp(_addHP, IsPlayer());
						aniCtrl.SendEffectSignal("heal", EFFECTSIGNAL_OPTION.None); //heal성공시 생성되는 이펙트
					}
				}
			}

			// The party heal runs even when this AI is already full. Each linked member is called
			// with bParty false, so the heal spreads one level and does not pass on through the
			// members' own links.
			if (true == bParty)
			{
				if (linkedObjects != null)
				{
					for (int i = 0; i < linkedObjects.Length; i++)
					{
						if (null == linkedObjects[i])
						{
							continue;
						}

						AI partyAI = linkedObjects[i].GetComponentInChildren<AI>();
						if (null != partyAI)
						{
							partyAI.AddHpByHealWithPercent(addedPercent, false);
						}
					}
				}
			}
		}
		else
		{
			//체력이 줄어드는 경로.
			int _addHP = (int)(status_.MaxHp * addedPercent / 100.0f);
			// The damage path does not use RecoveryRate and is clamped so HP never goes below
			// zero. For example, MaxHp 1000 at -25 percent gives -250, but with 100 HP left it
			// becomes -100.
			if (GetHP() + _addHP < 0)
			{
				_addHP = -GetHP();
			}

			hudText.AddHp(_addHP, IsPlayer());

			UpdateHP(GetHP() + _addHP);
		}
	}
	/// <summary>
	/// While the stage is finishing (FinishReq or FinishOk), AIs other than the playing player and
	/// Chaotic-mode friend summons play "idle" when the controller has a "succ02" clip, and "wait"
	/// when it does not. In every other case "wait" plays.
	/// </summary>
	public void PlayDefaultAni(bool blend = true, bool immediately = false)
	{
		if (LevelPlayData.Progress == STAGE_PROGRESS.FinishReq || LevelPlayData.Progress == STAGE_PROGRESS.FinishOk )
		{
			if (false == IsPlayingPlayer() && false == IsSummonFriend())
			{
				if (true == aniCtrl.IsExist("succ02"))
				{
					aniCtrl.PlayWithCheckLoop("idle", blend, false, true, immediately);
				}
				else
				{
					aniCtrl.PlayWithCheckLoop("wait", blend, false, true, immediately);
				}

				return;
			}
		}

		aniCtrl.PlayWithCheckLoop("wait", blend, false, true, immediately);
	}

	/// <summary>
	/// True while either of the clips that PlayDefaultAni can choose is playing.
	/// </summary>
	public bool IsPlayingDefaultAni()
	{
		return aniCtrl.IsPlaying("idle") || aniCtrl.IsPlaying("wait");
	}

	/// <summary>
	/// Makes the same clip choice as PlayDefaultAni, but queues the clip behind the current
	/// animation instead of playing it through PlayWithCheckLoop.
	/// </summary>
	public void PlayDefaultAniQueued()
	{
		if (LevelPlayData.Progress == STAGE_PROGRESS.FinishReq || LevelPlayData.Progress == STAGE_PROGRESS.FinishOk)
		{
			if (false == IsPlayingPlayer() && false == IsSummonFriend())
			{
				if (true == aniCtrl.IsExist("succ02"))
				{
					aniCtrl.PlayQueued("idle");
				}
				else
				{
					aniCtrl.PlayQueued("wait");
				}

				return;
			}
		}

		aniCtrl.PlayQueued("wait");
	}

	/// <summary>
	/// Passes only the clip name and the blend flag to the controller.
	/// </summary>
	public void PlayWithCheckLoop(string ani, bool blend = false)
	{
		aniCtrl.PlayWithCheckLoop(ani, blend);
	}

	/// <summary>
	/// Changes HP by a fixed amount: positive values heal, and zero or negative values take the
	/// damage branch. A dead AI returns early, and damage is dropped entirely when
	/// IsNotReceiveDamage holds, before any logging or HUD output.
	/// </summary>
	public void AddAbsoluteHp(int _addHP, bool bParty = true, AI hitter = null)
    {
        if (IsDead())
        {
            return;
        }

        if (_addHP < 0)
        {
            if (IsNotReceiveDamage())
            {
                return;
            }
        }

		// The editor test-player log records only damage with a known hitter, as a positive
		// amount.
		if (Global.TestPlayer.IsTestPlayerForEditor)
		{
			if ( _addHP < 0 && hitter != null)
			{
				Global.TestPlayer.LogDamageReportDot(hitter, this, (-_addHP));
			}
		}

		int addHP = _addHP;

        // Zero falls through to the damage branch, where it stays zero and still reaches
        // OnReciveDamage and UpdateHP.
        if (addHP > 0.0f)
        {
            if (false == IsFullHP())
            {
                if (GetHP() + addHP > status_.MaxHp)
                {
                    addHP = status_.MaxHp - GetHP();
                }

                // OnReciveDamage gets the heal as a negative value, the mirror of the damage
                // branch. It runs before UpdateHP, so it sees HP from before the change.
                OnReciveDamage(hitter, -addHP);
                UpdateHP(GetHP() + addHP);

                if (IsPlayer() == false || IsPlayingPlayer())
                {
                    if (addHP != 0)
                    {
                        if (hudText != null)
                        {
                            hudText.AddHp(addHP, IsPlayer());
                        }
                        aniCtrl.SendEffectSignal("heal", EFFECTSIGNAL_OPTION.None); //heal성공시 생성되는 이펙트
                    }
                }
            }

            // Party members get the clamped amount: a request of 500 with only 120 missing passes
            // 120 on. When this AI is already full, the requested value is passed unchanged.
            if (true == bParty)
            {
                if (linkedObjects != null)
                {
                    for (int i = 0; i < linkedObjects.Length; i++)
                    {
                        if (null == linkedObjects[i])
                        {
                            continue;
                        }

                        AI partyAI = linkedObjects[i].GetComponentInChildren<AI>();
                        if (null != partyAI)
                        {
                            partyAI.AddAbsoluteHp(addHP, false, partyAI);
                        }
                    }
                }
            }
        }
        else
        {
            //체력이 줄어드는 경로.
            if (GetHP() + addHP < 0)
            {
                // Damage is clamped to the remaining HP, so 30 HP hit for 80 records -30.
                addHP = -GetHP();
            }

            if (hudText != null)
            {
                // In PvP the HUD side flag comes from not being on the Enemy side, not from
                // IsPlayer.
                if (LevelPlayData.IsPvP())
                {
                    hudText.AddHp(addHP, !IsEnemy());
                }
                else
                {
                    hudText.AddHp(addHP, IsPlayer());
                }
            }

            // OnReciveDamage gets the damage as a positive value and runs before the HP is
            // written.
            OnReciveDamage(hitter, -addHP);

            UpdateHP(GetHP() + addHP);
        }
    }

    /// <summary>
    /// Shows or hides the low-HP warning on the HP bar and the level UI. Only the AI this client
    /// controls drives it: IsMyControl decides in PvP and IsMyPlayer elsewhere. Skill-summoned mobs
    /// never change it.
    /// </summary>
    public void UpdateHPWarning()
    {
        if (LevelPlayData.IsPvP())
        {
            if (!IsMyControl())
            {
                return;
            }
        }
        else if (false == IsMyPlayer())
        {
            return;
        }

        bool isWarning;
        if (IsSummonMobBySkill())
        {
            return;
        }
        else
        {
            // The threshold is 30 percent with integer division. MaxHp 1005 gives 3015 / 10 = 301,
            // so the warning shows at 300 HP and below.
            isWarning = GetHP() < status_.MaxHp * 3 / 10 ? true : false;
        }

        if (hpBar != null)
        {
            hpBar.ShowWarning(isWarning);
        }

        LevelUIManager.Instance.ShowWarning(isWarning);
    }

    /// <summary>
    /// The argument counts tenths of MaxHp: 3 with MaxHp 1000 means below 300.
    /// </summary>
    public bool IsHPWarning(int percent)
    {
        return (GetHP() < status_.MaxHp * percent / 10 ? true : false);
    }

    /// <summary>
    /// Any HP at or above MaxHp counts as full.
    /// </summary>
    public bool IsFullHP()
    {
        return (GetHP() < status_.MaxHp ? false : true);
    }

    /// <summary>
    /// Returns 0 when status is missing or MaxHp is not positive, which avoids dividing by zero.
    /// Otherwise it returns HP over MaxHp, for example 250/1000 gives 0.25.
    /// </summary>
    public float GetHpRate()
    {
        if (status_ != null)
        {
			if (status_.MaxHp <= 0)
			{
				return 0.0f;
			}
            return (float)GetHP() / (float)status_.MaxHp;
        }

        return 0.0f;
    }

    /// <summary>
    /// Formats the HP as current/max, for example "250/1000". status_ must be set.
    /// </summary>
    public string GetHpString()
    {
        return string.Format("{0}/{1}", GetHP(), status_.MaxHp);
    }

    /// <summary>
    /// 지정된 그룹의 대기 상태 몬스터들을 타겟 상태로 세팅합니다.
    /// </summary>
    /// <param name="hitterObject"></param>
    public void SetGroupTarget(TargetObject hitterObject)
    {
        // Only mobs that were not summoned by a skill alert their group. Every mob in the round
        // list with the same mobGroup, this one included, is sent to its targeted state if it is
        // idle. Mobs in any other state are left alone.
        if (IsMob() && !IsSummonMobBySkill())
        {
            List<AI> aiList = LevelRoundData.Instance.GetMobAIList();

            int aiCount = aiList.Count;
            for (int index = 0; index < aiCount; index++)
            {
                AI mob = aiList[index];

                if (mob.data.mobGroup != this.data.mobGroup)
                {
                    continue;
                }

                if (mob.IsIdleState())
                {
                    mob.GotoTargetedState(hitterObject);
                }
            }
        }
    }

    /// <summary>
    /// 단일 타겟 및 다중 타겟 스킬의 hit 처리 루틴.
    /// isGotoHitState가 true이면 맞은 AI를 Hit 상태로 보냅니다.
    /// 맞은 AI는 _hittedList에 추가됩니다.
    /// </summary>
    /// <param name="hitData"></param>
    /// <param name="target"></param>
    private void HitRoutine(HitData hitData, TargetObject target, Boolean isGotoHitState, ref List<AI> _hittedList)
    {
        // Hit AIs are added to _hittedList only for non-projectile hits. So projectile hits never
        // block later hits, while melee and area hits skip any AI already in the list. With
        // isGotoHitState false the routine only collects AIs, which is how
        // GetAIListInSkillCollision uses it. NoHit skills resolve nothing.
        if (hitData.multiTargetType == MULTITARGET_TYPE.NoHit)
        {
            //타격 보내지 않음.
            return;
        }

        TargetObject hitterObject;
        hitterObject = new TargetObject();
        hitterObject.Init(this);

        // For projectile hits the target is passed to GotoHitState as the moving object; otherwise
        // TargetObject.NULL is passed.
        TargetObject hitMovingObject = hitData.projectile ? target : TargetObject.NULL;

        if (hitterObject.IsNull()) return;

        //타겟 AI에게만 히트 보낸다.
        if (hitData.IsTargeting())
        {
            // Targeting hits strike only the given target: mobs without further checks, and other
            // AIs only when CanBeTarget holds. The hitted list is not checked here, and no area
            // search is done.
            if (target.ai != null && !target.IsTargetOffMobLv2())
            {
                if ((!target.ai.IsDead()))
                {
                    if (target.ai.IsMob())
                    {
                        if (isGotoHitState == true)
                        {
                            target.ai.GotoHitState(hitterObject, hitData, hitMovingObject);
                        }

                        if (!hitData.projectile)
                        {
                            _hittedList.Add(target.ai);
                        }
                    }
                    else if (target.ai.CanBeTarget())
                    {
                        if (isGotoHitState == true)
                        {
                            target.ai.GotoHitState(hitterObject, hitData, hitMovingObject);
                        }

                        if (!hitData.projectile)
                        {
                            _hittedList.Add(target.ai);
                        }
                    }
                }
            }
        }
        else
        {
            // For area hits, a center transform is chosen by type. Target uses the target's
            // object, SavedPosition uses a temporary object at fixedTargetPos facing back toward
            // this AI, other melee types use this AI's root, and other projectile types use the
            // target's object.
            GameObject hitTarget = null;
            Transform hitTargetTransform = null;
            
            if (!hitData.projectile)
            {
                // The Target type strikes the target directly before the sweep. Because that adds
                // it to the list, the sweep below skips it.
                if (hitData.multiTargetType == MULTITARGET_TYPE.Target)
                {
                    if (target.obj != null)
                    {
                        hitTargetTransform = target.obj.transform;
                    }
                    if (target.ai != null && !target.ai.IsDead() && !_hittedList.Contains(target.ai))
                    {
                        if (isGotoHitState == true)
                        {
                            target.ai.GotoHitState(hitterObject, hitData, hitMovingObject);
                        }

                        if (!hitData.projectile)
                        {
                            _hittedList.Add(target.ai);
                        }
                    }
                }
                else if (hitData.multiTargetType == MULTITARGET_TYPE.SavedPosition)
                {
                    // This temporary object exists only for the collision tests and is destroyed
                    // at the end of the routine.
                    hitTarget = new GameObject();
                    hitTargetTransform = hitTarget.transform;

                    hitTargetTransform.position = hitData.fixedTargetPos;
                    hitTargetTransform.rotation = QuaternionWrapper.LookRotation((GetPosition() - hitData.fixedTargetPos).normalized);
                    hitTargetTransform.parent = LevelManager.Instance.UnitGroup.transform;

                    target.SetNull();
                }
                else
                {
                    hitTargetTransform = GetRootGameObjectTransform();
                    target.SetNull();
                }

            }
            else if (hitData.multiTargetType == MULTITARGET_TYPE.SavedPosition)
            {
                hitTarget = new GameObject();
                hitTargetTransform = hitTarget.transform;

                hitTargetTransform.position = hitData.fixedTargetPos;
                hitTargetTransform.rotation = QuaternionWrapper.LookRotation((GetPosition() - hitData.fixedTargetPos).normalized);
                hitTargetTransform.parent = LevelManager.Instance.UnitGroup.transform;

                target.SetNull();
            }
            else
            {
                // Projectile hits of other types need target.obj to be set.
                hitTargetTransform = target.obj.transform;
            }

            
            if (hitTargetTransform != null)
            {
                // GetTargetAIList writes its result into the targetAIList field, based on
                // hitData.targetHitType.
                LevelManager.Instance.GetTargetAIList(this, hitData.targetHitType, ref targetAIList);

                int listCount = targetAIList.Count;

                for (int i = 0; i < listCount; i++)
                {
                    AI missileCollisionAI = targetAIList[i];
                    if (missileCollisionAI == null)
                    {
                        continue;
                    }                    

                    if (missileCollisionAI.CanBeTarget())
                    {
                        float checkSkillCollisionRadius = 0.0f;

                        // Each candidate is tested with its own NavRadius as the collision radius.
                        checkSkillCollisionRadius = missileCollisionAI.NavRadius;

                        if (!hitData.projectile && _hittedList.Contains(missileCollisionAI))
                        {
                            continue;
                        }

                        if (SimpleCollision.check(hitTargetTransform, missileCollisionAI.GetRootGameObjectTransform(), checkSkillCollisionRadius, hitData) == true)
                        {
                            // The collision center is stored on hitData before GotoHitState is
                            // called.
                            hitData.SetCollisionCenter(hitTargetTransform.transform);

                            if (isGotoHitState == true)
                            {
                                missileCollisionAI.GotoHitState(hitterObject, hitData, hitMovingObject);
                            }

                            if (!hitData.projectile)
                            {
                                _hittedList.Add(missileCollisionAI);
                            }
                        }
                    }
                }
            }

            // Only the SavedPosition temporary object is destroyed; the other centers belong to
            // live objects.
            if (hitTarget != null)
            {
                Destroy(hitTarget);
            }
        }
    }

    /// <summary>
    /// Resolves a skill hit unless a Blind buff causes a miss. A skill preview never misses.
    /// </summary>
    public void SendHitMessage(HitData hitData, TargetObject targetObject)
    {
        bool bMiss = false;

        if (!LevelPlayData.IsSkillPreview())
        {
            {
                List<HitBuffInfo> buffList = buffManager.GetBuffList(ABILITY.Blind, false);
                if (buffList != null)
                {
                    // Random.Range with int bounds returns 1 to 100, so a buff parameter of 0.3
                    // gives 30 and a 30 percent miss chance.
                    bMiss = UnityEngine.Random.Range(1, 101) <= buffManager.GetBuffParam(buffList, 1, 0, 0.0f) * 100;
                }
            }
        }

        if (true == bMiss)
        {
            hudText.Miss(IsMyOrPvPPlayer());
        }
        else
        {
            // The list is fetched by hitData.skillFrom and passed by ref, so HitRoutine appends to
            // that same list.
            List<AI> _hittedList = GetHittedAIListIfNothingAdd(hitData.skillFrom);

            HitRoutine(hitData, targetObject, true, ref _hittedList);
        }              
    }

    /// <summary>
    /// 스킬을 사용했을 경우 스킬로 인한 타격 대상에 있느냐를 파악해서 전달.
    /// aiList : 타격 대상 AI가 추가되는 목록.
    /// 
    /// </summary>
    /// <param name="aiList"></param>
    /// <param name="skillIndex"></param>
    /// <returns> HitData</returns>
    public HitData GetAIListInSkillCollision(ref List<AI> aiList, int skillIndex)
    {
        // For non-projectile skills, runs HitRoutine without sending hits, so aiList gains only
        // the AIs the skill would strike right now. For projectile skills aiList is left
        // unchanged, and only the new hit data is returned.
        HitData _hitData = skillManager.CreateHitData(skillIndex, false, SkillFrom.SkillSignal);

        if (!_hitData.projectile)
        {
            HitRoutine(_hitData, targetObject, false, ref aiList);

            TargetObject hitterObject;
            hitterObject = new TargetObject();
            hitterObject.Init(this);
        }

        return _hitData;
    }

    /// <summary>
    /// Positive infinity always passes, even with no target. Otherwise both NavRadius values are
    /// added: range 2 with radii 0.5 and 0.5 becomes 3, and the squared distance from this AI's
    /// parent to the target object is compared with 9.
    /// </summary>
    public bool CheckTargetDistance(float distance)
    {
        if (distance == float.PositiveInfinity) return true;

        if (targetObject.IsNull())
        {
            return false;
        }

        distance += NavRadius;
        if (null != targetObject.ai)
            distance += targetObject.ai.NavRadius;

        //제곱 거리로 비교.
        return ((transform.parent.position - targetObject.obj.transform.position).sqrMagnitude <= (distance * distance));
    }

    /// <summary>
    /// Returns -1 when there is no living target. Otherwise it returns the center distance minus
    /// the target's NavRadius, floored at 0; this AI's own radius is not subtracted.
    /// </summary>
    public float DistanceToTarget()
    {
        if (targetObject.IsExist() && false == targetObject.IsDead())
        {
            float distance = Vector3.Distance(this.transform.parent.position, targetObject.obj.transform.position);
            return Mathf.Max(0.0f, distance - targetObject.ai.NavRadius);
        }

        return -1;
    }

    /// <summary>
    /// Adds only this AI's NavRadius, not any radius at pos.
    /// </summary>
    public bool IsInRange(float range, Vector3 pos)
    {
        range += NavRadius;

        return ((transform.parent.position - pos).sqrMagnitude <= (range * range));
    }

    /// <summary>
    /// Caches this component's parent as the root object. When there is no parent it returns null
    /// without caching, so a later call tries again.
    /// </summary>
    public GameObject GetRootGameObject()
    {
        if (rootObject == null)
        {
            if (base.transform == null || base.transform.parent == null)
            {
                return null;
            }

            rootObject = base.transform.parent.gameObject;
            if (rootObject != null)
            {
                rootTransform = rootObject.transform;
            }
        }

        return rootObject;
    }

    /// <summary>
    /// When the cached transform is null (never set, or its Unity object destroyed), both cache
    /// fields are reset and rebuilt from the current parent. The result can still be null.
    /// </summary>
    public Transform GetRootGameObjectTransform()
    {
        if (rootTransform == null)
        {
            rootObject = null;
            rootTransform = null;

            GetRootGameObject();
        }

        return rootTransform;
    }

    /// <summary>
    /// Throws a NullReferenceException when there is no root transform.
    /// </summary>
    public Vector3 GetPosition()
    {
        Transform rootTransform = GetRootGameObjectTransform();

        return rootTransform.position;
    }

    /// <summary>
    /// Returns Vector3.zero, not the root position, when SpineTM is missing. offsetY raises only
    /// the returned copy.
    /// </summary>
    public Vector3 GetCenterPosition(float offsetY = 0.0f)
    {
        if (SpineTM == null)
        {
            return Vector3.zero;
        }

        Vector3 position = SpineTM.position;
        position.y += offsetY;

        return position;
    }

    public Quaternion GetRotation()
    {
        Transform rootTransform = GetRootGameObjectTransform();

        return rootTransform.rotation;
    }

    /// <summary>
    /// Tagging is unavailable when the AI is dead or acting as striker or union.
    /// </summary>
    public bool IsTagEnable()
    {
        if (IsDead() || isStriker || isUnion)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A tag is needed only when the die state is active and HP is zero, and isDieAndRevival is not
    /// set.
    /// </summary>
    public bool IsNeedToTag()
    {
        if (IsDieState() && IsDead() && !isDieAndRevival)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts as dying if this AI, its transform origin or its transformed form is in its die
    /// state, so either half of a transformation gives the same answer.
    /// </summary>
    public bool IsDieState()
    {
        bool isDieState = (curState != null && curState == dieState ? true : false);

        if (transformInfo != null)
        {
            AI originAI = transformInfo.originAI;
            AI transAI = transformInfo.transformAI;

            if (originAI != null && originAI.curState != null)
            {
                isDieState |= (originAI.curState == originAI.dieState);
            }

            if (transAI != null && transAI.curState != null)
            {
                isDieState |= (transAI.curState == transAI.dieState);
            }
        }

        return isDieState;
    }

    public Die GetDieState()
    {
        if (dieState == null)
        {
            return null;
        }

        // The as cast returns null when dieState is not a Die.
        return dieState as Die;
    }

    public Appearance GetAppearanceState()
    {
        if (appearState == null)
        {
            return null;
        }

        return appearState as Appearance;
    }

    /// <summary>
    /// Without a status the AI is never dead. While waitDeadPacket is set, it stays alive even at
    /// zero HP.
    /// </summary>
    public bool IsDead()
    {
        if (status_ == null)
        {
            return false;
        }

        if(waitDeadPacket)
        {
            return false;
        }
        return (GetHP() <= 0 ? true : false);
    }

    /// <summary>
    /// Every character type that is not a monster type counts as a player.
    /// </summary>
    public bool IsPlayer()
    {
        return !CommonUtil.IsMonsterType(characterType);
    }

    public bool IsPvPPlayer()
    {
        return characterType == CHARACTER_TYPE.Player;
    }

    public bool IsEnemy()
    {
        return characterType == CHARACTER_TYPE.Enemy;
    }

    public bool IsPlayerOrEnemy()
    {
        return characterType == CHARACTER_TYPE.Player || characterType == CHARACTER_TYPE.Enemy;
    }

    /// <summary>
    /// In PvP two AIs are allies when both or neither are on the player side, meaning a PvP player
    /// or a player-summoned mob; a gimmick as this AI has no allies. Outside PvP, the player side
    /// rejects mobs that were not player-summoned, mobs reject players and player summons, and
    /// every other pair counts as allied.
    /// </summary>
    public bool IsAllyAi(AI targetAi)
    {
        if (LevelPlayData.IsPvP())
        {
            if (IsGimmick())
            {
                return false;
            }

            bool thisIsMyTeam = IsPvPPlayer() || IsMobPlayerTeam();

            bool targetIsMyTeam = targetAi.IsPvPPlayer() || targetAi.IsMobPlayerTeam();

            return (thisIsMyTeam == targetIsMyTeam);
        }

        if (IsPlayer() || IsMobPlayerTeam())
        {
            if (IsGimmick())
            {
                return false;
            }

            if (targetAi.IsMob() && !targetAi.IsMobPlayerTeam())
            {
                return false;
            }
        }
        else if (IsMob())
        {
            if (targetAi.IsPlayer() || targetAi.IsMobPlayerTeam())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Judged from the active hero's side; false when there is no active hero.
    /// </summary>
    public bool IsPlayerTeam()
    {
        AI playerAi = LevelManager.Instance.GetActiveHeroAI();
        if (null != playerAi)
        {
            return playerAi.IsAllyAi(this);
        }

        return false;
    }

    /// <summary>
    /// With a network connection, host-controlled players that have no signal are excluded first.
    /// PvP then defers to the party index. Otherwise player characters count unless they are
    /// Chaotic-mode friend summons or intrusion allies.
    /// </summary>
    public bool IsMyPlayer()
    {
        if (MonsterNetwork.isConnected)
        {
            if (IsHostedPlayerWithNoSignal() || IsRemoteHostedPlayerWithNoSignal())
                return false;
        }
        if (LevelPlayData.IsPvP())
        {
            return PartyIndex.IsPvPHero(partyIndex);
        }

        return IsPlayer() && !IsSummonFriend() && partyIndex != PartyIndex.TYPE.IntrusionAlly;
    }

    /// <summary>
    /// 3vs3 PvP never reports local control. Battle-world PvP accepts this client's playing hero or
    /// its own AIs through IsPlayingPlayer(true). Everything else counts as controlled unless it is
    /// Enemy.
    /// </summary>
    public bool IsMyControl()
    {
		if(LevelPlayData.IsPvp3vs3()) {
			return false;
		}

        if (LevelPlayData.IsPVPBattleWorld())
        {
            return IsPlayingPlayer(true);
        }

        return !IsEnemy();
    }

    public bool IsMyOrPvPPlayer()
    {
        return LevelPlayData.IsPvP() ? IsPvPPlayer() : IsMyPlayer();
    }

    /// <summary>
    /// When there is no active hero, falls back to the party index. Without a LevelManager it
    /// returns false.
    /// </summary>
    public bool IsPlayingPlayer(bool isIncludeMyAI = false)
    {
        if (!IsMyPlayer())
        {
            return false;
        }

        if (LevelManager.Instance != null)
        {
            AI activeHeroAI = LevelManager.Instance.GetActiveHeroAI();
            if (null != activeHeroAI)
            {
                if (isIncludeMyAI)
                {
                    return activeHeroAI.IsMyAI(this); 
                }

                return activeHeroAI == this;
            }

            return PartyIndex.IsControlHero(partyIndex);
        }

        return false;

    }

    /// <summary>
    /// Friend summons exist only in Chaotic mode; the same party indexes return false in other
    /// modes.
    /// </summary>
    public bool IsSummonFriend()
    {
        return LevelPlayData.GameMode == GAMEMODE.Chaotic && (partyIndex == PartyIndex.TYPE.Friend || partyIndex == PartyIndex.TYPE.FriendTransform);
    }

    public bool IsIntrusionAlly()
    {
        return LevelPlayData.GameMode == GAMEMODE.Chaotic && partyIndex == PartyIndex.TYPE.IntrusionAlly;
    }

    /// <summary>
    /// Requires Chaotic mode plus data and regenData; any missing link returns false.
    /// </summary>
    public bool IsIntrusionEnemy()
    {
        if (LevelPlayData.GameMode == GAMEMODE.Chaotic)
        {
            if (null != this.data)
            {
                if (null != this.data.regenData)
                {
                    if (this.data.regenData.IsIntrusion)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public bool IsCharacter()
    {
        return !IsGimmick();
    }

    public bool IsGimmick()
    {
        return characterType == CHARACTER_TYPE.Gimmick;
    }

    /// <summary>
    /// A mob is a non-gimmick character that is not a player. The regen-data checks below build on
    /// this and return false or 0 for players, gimmicks or missing data.
    /// </summary>
    public bool IsMob()
    {
        return IsCharacter() && !IsPlayer();
    }

    public bool IsMobPlayerTeam()
    {
        return IsEqualMobType(MOB_TYPE.SummonByPlayer);
    }

    public bool IsBoss()
    {
        return IsMob() && (null != data && null != data.regenData && data.regenData.IsBossMob);
    }

    public bool IsEqualMobType(MOB_TYPE type)
    {
        return IsMob() && null != data && null != data.regenData && data.regenData.mobType == type;
    }

    public bool IsSummonMobBySkill()
    {
        return IsMob() && (null != data && null != data.regenData && data.regenData.IsSummonMobBySkill);
    }

    public int GetMobId()
    {
        if (IsMob() && null != data && null != data.regenData)
        {
            return data.regenData.mob;
        }

        return 0;
    }

    /// <summary>
    /// Returns data.scale; data must be set.
    /// </summary>
    public float IsScale()
    {
        return data.scale;
    }

    /// <summary>
    /// Only mobs outside Chaotic mode give score.
    /// </summary>
    public bool EnableScore()
    {
        return (LevelPlayData.GameMode != GAMEMODE.Chaotic && IsMob());
    }

    /// <summary>
    /// Sends the message to each linked member's current state, skipping members with no AI or no
    /// state. Receivers without the method ignore it.
    /// </summary>
    public void SendMessageToParty(string methodName, object param)
    {
        if (linkedObjects != null)
        {
            for (int i = 0; i < linkedObjects.Length; i++)
            {
                if (null == linkedObjects[i])
                {
                    continue;
                }

                AI partyAI = linkedObjects[i].GetComponentInChildren<AI>();
                if (null != partyAI && null != partyAI.curState)
                {
                    partyAI.curState.SendMessage(methodName, param, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

	/// <summary>
	/// skipDamage and skill previews always make the AI immune. In PvP only strikers are immune;
	/// elsewhere union members, strikers and some party indexes are immune too.
	/// </summary>
	bool IsNotReceiveDamage()
    {
        if (skipDamage)
        {
            return true;
        }

        if (LevelPlayData.IsSkillPreview())
        {
            return true;
        }

        if (LevelPlayData.IsPvP())
        {
            if (isStriker)
            {
                return true;
            }
        }
        else
        {
            if (isUnion || isStriker || PartyIndex.IsNotReceiveDamage(partyIndex))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Applies a new HP value, and the order of steps matters. A decrease is dropped for immune
    /// AIs, and every change is dropped after stage game-over. In multi-AI battles, except for die
    /// packets, only the difference goes to the HUD manager and this AI's HP stays untouched. After
    /// that the tutorial or editor adjustments run, HP is floored at 0, stored, and the UI
    /// refreshed.
    /// </summary>
    public void UpdateHP(int newHp, bool isDiePacket = false)
    {
        if (GetHP() > newHp && IsNotReceiveDamage())
        {
            return;
        }

        if(LevelManager.Instance != null && LevelManager.Instance.IsStageGameOver())
		{
            return;//게임 완전 종료 시 발생 현상.
		}
        
		if (LevelPlayData.IsMultipleAIBattle() && !isDiePacket)
        {
            // Positive for damage: going from 500 to 380 sends 120.
            int hpDamage = GetHP() - newHp;
            HUDManager.Instance.UpdateHP(hpDamage, IsEnemy());
            return;
        }
        
		if (LevelPlayData.IsTutorial())
        {
            if (IsPlayingPlayer() || (IsBoss() && Global.Tutorial.IsStage1()))
            {
                // In the tutorial, the playing player, and the boss on stage 1, never drop below
                // 30 percent of MaxHp (300 of 1000). The cast truncates.
                newHp = Mathf.Max(newHp, (int)(status_.MaxHp * 0.3f));
            }
        }
		else if (Global.TestPlayer.IsTestPlayerForEditor)
		{
			Global.TestPlayer.UpdateHp(this, ref newHp);
		}
		
		// Flooring after the adjustments means none of them can pass a negative value to SetHP.
		newHp = Mathf.Max(0, newHp);

        SetHP(newHp, isDiePacket);

        if (null != hpBar)
        {
            hpBar.SetMaxHp(status_.MaxHp);
            hpBar.SetHp(GetHP(), status_.MaxHp);
        }

        if (LevelPlayData.GameMode == GAMEMODE.Chaotic)
        {
            if (IsPlayingPlayer())
            {
                HUDManager.Instance.UpdateHP(characterId, GetHP(), status_.MaxHp, IsEnemy());
                UpdateHPWarning();
            }
            else
            {
                // For Chaotic-mode players that are not playing, finds the tag slot: the click tag
                // index in multiplayer, or the inactive hero slot for single-player party members.
                // A result of -1 means no slot, and nothing is updated.
                int tagIndex = -1;

                if (IsPlayer())
                {
                    if (LevelPlayData.IsMulti())
                    {
                        tagIndex = LevelUIManager.Instance.GetClickTagIndex(characterId);
                    }
                    else
                    {
                        if (isParty)
                        {
                            tagIndex = LevelManager.Instance.GetInactiveHeroSlot(characterId);
                        }
                    }
                }

                if (tagIndex != -1)
                {
                    LevelUIManager.Instance.UpdateTagHP(tagIndex, GetHP(), status_.MaxHp);
                }
            }
        }
        else if (LevelPlayData.IsPvP())
        {
            HUDManager.Instance.UpdateHP(characterId, GetHP(), status_.MaxHp, IsEnemy());
            // In PvP every AI updates the HUD, but only the locally controlled one drives the
            // warning.
            if (IsMyControl())
            {
                UpdateHPWarning();
            }
        }
        else
        {
            if (IsPlayingPlayer())
            {
                HUDManager.Instance.UpdateHP(characterId, GetHP(), status_.MaxHp, IsEnemy());
                UpdateHPWarning();
            }
        }
    }

    void OnTargetDead()
    {
        targetObject.SetNull();
    }

    /// <summary>
    /// Converts a skill id to a slot index and uses that slot; the result is the same as
    /// UseSkill's.
    /// </summary>
    public bool UseSkillWithSkillId(int skillId)
    {
        int skillIndex = skillManager.GetSkillIndexFromSkillId(skillId);

        return UseSkill(skillIndex);
    }

    /// <summary>
    /// For skill 0 with random combos, two passes are made. First, the first combo whose range
    /// condition passes returns the range CheckConditon wrote into comboRange. Failing that, the
    /// first passing combo without a range condition returns its combo skill range. Otherwise the
    /// skill's own range is used.
    /// </summary>
    public float GetSkillRangeWithCheckRandomCombo(int skillIndex)
    {
        if(skillIndex == 0 && data.randomCombo != null)
        {
            float comboRange = 0.0f;

            int randomComboCount = data.randomCombo.Length;
            for (int i = 0; i < randomComboCount; i++)
            {
                if (data.randomCombo[i].HasConditonRange() && data.randomCombo[i].CheckConditon(this, ref comboRange, true))
                {
                    return comboRange;
                }
            }

            randomComboCount = data.randomCombo.Length;
            for (int i = 0; i < randomComboCount; i++)
            {
                if (!data.randomCombo[i].HasConditonRange() && data.randomCombo[i].CheckConditon(this, ref comboRange, true))
                {
                    return data.randomCombo[i].GetComboSkillRange(this);
                }
            }
        }

        return skillManager.GetSkillRange(skillIndex);
    }

    /// <summary>
    /// Returns true only for SUCCESS. FAIL_RANGE, where the state was notified instead, also
    /// returns false.
    /// </summary>
    public virtual bool UseSkill(int skillIndex, bool byClickSkill = false)
    {
        USE_SKILL_RESULT result = UseSkill_internal( skillIndex, byClickSkill);
        if( result == USE_SKILL_RESULT.SUCCESS)
            return true;

        return false;
    }

    /// <summary>
    /// The checks run in order, and any failure returns FAIL before any side effect. They cover the
    /// manager, being alive, general and per-skill usability, not already being the using or origin
    /// skill, having a current state, and an input-mode rule. Only after all of them are the hit
    /// count reset, SkillSequenceId advanced and targeting done.
    /// </summary>
    private USE_SKILL_RESULT UseSkill_internal(int skillIndex, bool byClickSkill)
    {
        if (this.skillManager == null)
        {
            return USE_SKILL_RESULT.FAIL;
        }

        if (true == IsDead())
        {
            return USE_SKILL_RESULT.FAIL;
        }

        if (false == IsSkillUseable())
        {
            return USE_SKILL_RESULT.FAIL;
        }

        if (false == skillManager.IsUseable(skillIndex, true))
        {
            return USE_SKILL_RESULT.FAIL;
        }

        //현재 Animation에서 스킬을 사용중이면 사용하지 않음
        if (skillManager.GetUsingSkillIndex() == skillIndex)
        {
            return USE_SKILL_RESULT.FAIL;
        }

        if (skillManager.GetOriginSkillIndex() == skillIndex)
        {
            return USE_SKILL_RESULT.FAIL;
        }

        if (curState == null)
        {
            return USE_SKILL_RESULT.FAIL;
        }

        // With the virtual pad, the basic attack (index 0) cannot interrupt a running skill.
        // Without it, no skill starts while an active skill that is not movable is running.
        if (true == ConfigUI.IsVPad)
        {
            if (skillManager.IsUsingSkill() == true)
            {
                if (skillIndex == 0)
                {
                    return USE_SKILL_RESULT.FAIL;
                }
            }
        }
        else
        {
            if (true == skillManager.IsUsingActiveSkill())
            {
                if (false == skillManager.IsMovable())
                {
                    return USE_SKILL_RESULT.FAIL;
                }
            }
        }

        if (InGameHitCount.IsUse())
        {
            if (null != InGameHitCount.Instance)
            {
                if (IsPlayingPlayer())
                {
                    InGameHitCount.Instance.ResetHitCount();
                }
            }
        }

        if (Global.TestPlayer.IsTestPlayerForEditor)
		{
			Global.TestPlayer.LogSkillReport(this, skillManager.GetSkillData(skillIndex));
		}

        // Increments for every attempt that passes the checks, including attempts that end in
        // FAIL_RANGE.
        SkillSequenceId++;

        float skillRange = GetSkillRangeWithCheckRandomCombo(skillIndex);
        // An infinite range skips targeting and the distance check and casts at once.
        if (skillRange < float.PositiveInfinity)
        {
            //타겟몹 없을시 주변 몹 찾도록
            if (targetObject.IsNull() || IsRetargetingByProvoke())
            {
                // Without the virtual pad the search distance stays 0. With it, the base is half
                // the dash range for the basic attack and the full dash range otherwise, then the
                // larger of that and the skill range, plus twice NavRadius. For example, dash 4,
                // index 0, range 3 and radius 0.5 give max(2, 3) + 1 = 4.
                float checkSkillDistance = 0.0f;

                if (ConfigUI.IsVPad)
                {
                    if (skillIndex <= 0)
                    {
                        checkSkillDistance = GetDashRange() * 0.5f;
                    }
                    else
                    {
                        checkSkillDistance = GetDashRange();
                    }

                    checkSkillDistance = Mathf.Max(checkSkillDistance, skillRange) + NavRadius * 2f;
                }

                TargetObject newTarget;
                if (LevelPlayData.IsPvP())
                {
                    newTarget = FindTargetForPvP();
                }
                else
                {
                    newTarget = FindClosestTarget(checkSkillDistance, skillIndex, false, byClickSkill);
                }

                SetTargetObject(newTarget);

                LevelUIManager.Instance.SetMonsterTarget(targetObject);
            }

            // Non-party AIs enter the targeted state with whatever target resulted from the
            // search.
            if (!isParty)
            {
                GotoTargetedState(targetObject);
            }

            bool checkDistance = CheckTargetDistance(skillRange);

            // Direct input also requires skillManager.CanMoveToTarget; clicked skills rely on
            // distance alone.
            if (checkDistance && !byClickSkill)
            {
                checkDistance = skillManager.CanMoveToTarget(skillIndex);
            }

            if (checkDistance)
            {
                // The random combo substitute is picked only at cast time. When out of range, the
                // state gets the original index unless there is no target.
                int index = GetRandomComboSkillIndex(skillIndex, true);

                skillManager.UseSkill(index, false, true);
                return USE_SKILL_RESULT.SUCCESS;

            }
            else
            {
                if (targetObject.IsNull())
                {
                    skillIndex = GetRandomComboSkillIndex(skillIndex, true);
                }

                if (byClickSkill)
                { 
                    curState.SendMessage("OnUseSkillByClickSkill", skillIndex, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    curState.SendMessage("OnUseSkill", skillIndex, SendMessageOptions.DontRequireReceiver);

                }
                // When out of range, the current state receives the skill index through
                // SendMessage, and states without a handler ignore it.
                return USE_SKILL_RESULT.FAIL_RANGE;
            }
        }
        else
        {
            skillManager.UseSkill(GetRandomComboSkillIndex(skillIndex, true), false, true);
            return USE_SKILL_RESULT.SUCCESS;

        }
    }

    /// <summary>
    /// Casts this AI's part of a union skill through the striker path, with the union's delay. No
    /// cooldown is checked here.
    /// </summary>
    public virtual bool UseUnionSkill(UnionSkillInfo unionData)
    {
        if (true == IsDead())
        {
            return false;
        }

        UseStrikerSkill(unionData.GetSkillIndex(this), unionData.afterDelay);
        return true;
    }

    /// <summary>
    /// This AI's own union skill is blocked while the shared union cooldown runs. IsUnionCaster is
    /// set after the cast call, whatever that call returns.
    /// </summary>
    public virtual bool UseUnionSkill()
    {
        if (true == IsDead())
        {
            return false;
        }

        if (LevelManager.Instance.Cooltime.IsUnionSkillCooltimeRunning())
        {
            return false;
        }

        UseUnionSkill(this.skillManager.unionData.GetSkillIndex(this), this.skillManager.unionData.afterDelay);
        IsUnionCaster = true;
        return true;
    }

    /// <summary>
    /// Checks the index against SkillList and logs an error when it is out of bounds. Unlike the
    /// union and tag paths, OnUseSkill reaches the state before the range check, whether or not the
    /// cast then succeeds.
    /// </summary>
    public virtual bool UseStrikerSkill(int skillIndex, float afterDelay)
    {
        if (true == IsDead())
        {
            return false;
        }

        if (skillIndex < 0 ||
            skillIndex >= skillManager.SkillList.Length)
        {
            Debug.LogError("[E] Striker Skill Error> skill index:" + skillIndex + " doesn't exist");
            return false;
        }

        float skillRange = skillManager.GetSkillRange(skillIndex);
        if (skillRange < float.PositiveInfinity)
        {
            if (targetObject.IsNull() || IsRetargetingByProvoke())
            {
                SetTargetObject(FindClosestTarget(0.0f, -1, false, false));
            }
            curState.SendMessage("OnUseSkill", skillIndex, SendMessageOptions.DontRequireReceiver);

            if (CheckTargetDistance(skillRange))
            {
                skillManager.UseSummonSkill(skillIndex, afterDelay);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            skillManager.UseSummonSkill(skillIndex, afterDelay);
            return true;
        }
    }

    /// <summary>
    /// When out of range, only OnUseUnionSkill is sent to the state and false is returned; the
    /// skill is not cast here.
    /// </summary>
    public virtual bool UseUnionSkill(int skillIndex, float afterDelay)
    {
        if (true == IsDead())
        {
            return false;
        }

        float skillRange = skillManager.GetSkillRange(skillIndex);
        
        if (skillRange < float.PositiveInfinity)
        {
            if (targetObject.IsNull() || IsRetargetingByProvoke())
            {
                SetTargetObject(FindClosestTarget(0.0f, -1, false, false));
            }

            if (CheckTargetDistance(skillRange))
            {
                skillManager.UseUnionSkill(skillIndex, afterDelay);
                return true;
            }
            else
            {
                curState.SendMessage("OnUseUnionSkill", skillIndex, SendMessageOptions.DontRequireReceiver);
                return false;
            }
        }
        else
        {
            skillManager.UseUnionSkill(skillIndex, afterDelay);
            return true;
        }
    }

    /// <summary>
    /// Tag skills use the plain skill path without random combos, and this path null-checks
    /// curState before notifying it.
    /// </summary>
    public virtual bool UseTagSkill(int skillIndex)
    {
        if (true == IsDead())
        {
            return false;
        }

        float skillRange = skillManager.GetSkillRange(skillIndex);
        if (skillRange < float.PositiveInfinity)
        {
            if (targetObject.IsNull() || IsRetargetingByProvoke())
            {
                SetTargetObject(FindClosestTarget(0.0f, -1, false, false));
            }

            if (CheckTargetDistance(skillRange))
            {
                skillManager.UseSkill(skillIndex, false, false);
                return true;
            }
            else
            {
                if (null != curState)
                {
                    curState.SendMessage("OnUseTagSkill", skillIndex, SendMessageOptions.DontRequireReceiver);
                }
                return false;
            }
        }
        else
        {
            skillManager.UseSkill(skillIndex, false, false);
            return true;
        }
    }

    /// <summary>
    /// Passes a PvP skill index straight to the current state; curState must be set.
    /// </summary>
    public void OnUseSkill_PVPPlay(int skillIndex)
    {
        curState.SendMessage("OnUseSkill", skillIndex, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// 이동 가능 여부를 반환합니다.
    /// 사망, 발사체 탑승, unmovable 버프 등을 체크합니다.
    /// </summary>
    /// <returns></returns>
    public bool IsMovable()
    {
        if (IsDead())
        {
            return false;
        }

        // A missing buff manager counts as unable to move.
        if (buffManager == null)
        {
            return false;
        }

        if(RideOnProjectile) 
        {
            return false;
        }

        if (buffManager.HasUnmovable())
        {
            return false;
        }

        return true;
    }

}
