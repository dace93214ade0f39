/*
 * Spawns, tracks and recycles the mobs an AI summons through skill buffs. Mobs live in per-mob-id
 * stacks. PreLoad fills the stacks with inactive instances for the skill's first SummonStatic
 * buff. SummonMobWithBuffData loads the group's SummonData and spawns each entry, taking from the
 * pool or creating a new instance. When the owner has a network view, an entry can go through
 * CreateNetworkView instead, and the mob is later built from received data by
 * SummonMobWithSummonLoadData. Live mobs sit in summonAIList with their group id and return to the
 * pool on death or EndSummonMob. isTargetAble gates Update, targeting queries and commands.
 */
using System;
using System.Collections.Generic;
using Monster;
using UnityEngine;

public class SkillSummon : MonoBehaviour
{
    /// <summary>
    /// Recycles at most one mob per frame whose die animation has finished, then removes the
    /// owner's summon buff once no summons remain.
    /// </summary>
    private void Update()
    {
        if (this.summonAIList == null)
        {
            return;
        }
        if (LevelManager.IsTimeScaleZero())
        {
            return;
        }
        if (!this.isTargetAble)
        {
            return;
        }
        for (int i = 0; i < this.summonAIList.Count; i++)
        {
            AI ai = this.summonAIList[i].ai;
            if (!(ai == null))
            {
                if (ai.IsDead())
                {
                    Die dieState = ai.GetDieState();
                    if (dieState != null && dieState.IsDieAniEnded())
                    {
                        this.OnDieSummonMob(ai);
                        // OnDieSummonMob removes an entry from summonAIList, so iteration stops
                        // here.
                        break;
                    }
                }
            }
        }
        if (this.ownerAI != null)
        {
            if (this.ownerAI.buffManager != null)
            {
                if (this.summonAIList.Count <= 0)
                {
                    // summonAbilityId holds the buff type from the most recent SetSummonData call.
                    this.ownerAI.buffManager.RemoveBuffAllWithType(this.summonAbilityId);
                }
            }
        }
    }

    /// <summary>
    /// Creates the dictionary and the stack for mobId on demand. The dictionary is passed by ref so
    /// a new dictionary is stored back into the caller's field.
    /// </summary>
    private Stack<AI> GetAIPool(int mobId, ref Dictionary<int, Stack<AI>> pool)
    {
        if (pool == null)
        {
            pool = new Dictionary<int, Stack<AI>>();
        }
        if (!pool.ContainsKey(mobId))
        {
            Stack<AI> stack = new Stack<AI>();
            pool.Add(mobId, stack);
            return stack;
        }
        return pool[mobId];
    }

    private void PushPool(int mobId, AI ai, ref Dictionary<int, Stack<AI>> pool)
    {
        Stack<AI> aipool = this.GetAIPool(mobId, ref pool);
        aipool.Push(ai);
    }

    /// <summary>
    /// Returns null when the stack for mobId is empty; the stack itself is created if missing.
    /// </summary>
    private AI PopPool(int mobId, ref Dictionary<int, Stack<AI>> pool)
    {
        Stack<AI> aipool = this.GetAIPool(mobId, ref pool);
        if (aipool.Count > 0)
        {
            AI result = aipool.Pop();
            return result;
        }
        return null;
    }

    private void PushPool(int mobId, AI ai)
    {
        this.PushPool(mobId, ai, ref this.dicAiPool);
    }

    private AI PopPool(int mobId)
    {
        return this.PopPool(mobId, ref this.dicAiPool);
    }

    private List<SummonData> GetSummonDataList(int groupId)
    {
        if (this.dicSummonDataList.ContainsKey(groupId))
        {
            return this.dicSummonDataList[groupId];
        }
        return null;
    }

    /// <summary>
    /// Returns a new list that includes null or dead entries; null when nothing has been summoned
    /// yet.
    /// </summary>
    public List<AI> GetSummonAIList()
    {
        if (this.summonAIList == null)
        {
            return null;
        }
        List<AI> list = new List<AI>();
        int count = this.summonAIList.Count;
        for (int i = 0; i < count; i++)
        {
            list.Add(this.summonAIList[i].ai);
        }
        return list;
    }

    /// <summary>
    /// Unlike AddTargetSummonAIList, this adds every tracked entry with no alive, active or
    /// isTargetAble check.
    /// </summary>
    public void AddSummonAIToList(ref List<AI> list)
    {
        if (this.summonAIList == null)
        {
            return;
        }
        int count = this.summonAIList.Count;
        for (int i = 0; i < count; i++)
        {
            list.Add(this.summonAIList[i].ai);
        }
    }

    /// <summary>
    /// Adds only mobs that are non-null, alive, and whose root object is active.
    /// </summary>
    public void AddTargetSummonAIList(ref List<AI> aiList)
    {
        if (this.summonAIList == null)
        {
            return;
        }
        if (!this.isTargetAble)
        {
            return;
        }
        for (int i = 0; i < this.summonAIList.Count; i++)
        {
            AI ai = this.summonAIList[i].ai;
            if (!(ai == null))
            {
                GameObject rootGameObject = ai.GetRootGameObject();
                if (!(rootGameObject == null))
                {
                    if (!ai.IsDead())
                    {
                        if (rootGameObject.activeSelf)
                        {
                            aiList.Add(ai);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// StopMove is the only command acted on: each active mob's nav agent is stopped and its
    /// default animation played.
    /// </summary>
    public void CommandToAll(SkillSummon.Cmd cmdType)
    {
        if (this.summonAIList == null)
        {
            return;
        }
        if (!this.isTargetAble)
        {
            return;
        }
        for (int i = 0; i < this.summonAIList.Count; i++)
        {
            SkillSummon.Summoner summoner = this.summonAIList[i];
            AI ai = summoner.ai;
            if (this.IsActiveSummonMob(ai))
            {
                Cmd cmd = cmdType;
                if (cmd != SkillSummon.Cmd.StopMove)
                {
                    continue;
                }
                ai.StopNavMeshAgent();
                ai.PlayDefaultAni(true, false);
            }
        }
    }

    /// <summary>
    /// Matches by root GameObject identity, so a pooled mob that is no longer in summonAIList is
    /// not found.
    /// </summary>
    public bool ContainSummonMob(GameObject aiRootGo)
    {
        if (this.summonAIList == null)
        {
            return false;
        }
        for (int i = 0; i < this.summonAIList.Count; i++)
        {
            SkillSummon.Summoner summoner = this.summonAIList[i];
            AI ai = summoner.ai;
            if (ai != null)
            {
                if (ai.GetRootGameObject() == aiRootGo)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool IsActiveSummonMob(AI summonMobAI)
    {
        if (summonMobAI == null || summonMobAI.IsDead())
        {
            return false;
        }
        GameObject rootGameObject = summonMobAI.GetRootGameObject();
        return !(rootGameObject == null) && rootGameObject.activeSelf;
    }

    /// <summary>
    /// Destroys only the mobs in dicAiPool; dicNetAiPool and live summons are left as they are.
    /// </summary>
    public void DestroyPreLoad()
    {
        if (this.dicAiPool == null)
        {
            return;
        }
        var enumerator = this.dicAiPool.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Stack<AI> stack = enumerator.Current.Value;
            if (stack != null)
            {
                foreach (AI pooledAI in stack)
                {
                    if (!(pooledAI == null))
                    {
                        LevelLoader.DestroyAI(pooledAI);
                    }
                }
            }
        }
        this.dicAiPool.Clear();
    }

    /// <summary>
    /// Does nothing for an owner that is itself a summoned mob. Otherwise it sets ownerAI and
    /// preloads the mobs of the first SummonStatic buff only.
    /// </summary>
    public void PreLoad(AI _ownerAI, SkillInfo skillInfo)
    {
        if (skillInfo == null)
        {
            return;
        }
        if (_ownerAI == null)
        {
            return;
        }
        if (_ownerAI.IsSummonMobBySkill())
        {
            return;
        }
        this.ownerAI = _ownerAI;
        bool isMonsterSummon = false;
        // In PvP the side is taken from IsPvPPlayer, elsewhere from IsPlayer; it picks the enemy
        // or player summon mob type.
        if (LevelPlayData.IsPvP() == true)
        {
            isMonsterSummon = ownerAI.IsPvPPlayer() == false;
        }
        else
        {
            isMonsterSummon = _ownerAI.IsPlayer() == false;
        }
        for (int i = 0; i < skillInfo.buffList.Count; i++)
        {
            BuffData buffData = skillInfo.buffList[i];
            if (buffData.Type == ABILITY.SummonStatic)
            {
                this.SetSummonData((int)buffData.Param1, buffData.Type);
                List<SummonData> list = this.GetSummonDataList((int)buffData.Param1);
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j] != null)
                    {
                        if (!LevelLoader.Instance.LoadBundleWithCharacterId(list[j].mobId))
                        {
                            Debug.LogError("SkillSummon Load bundle failed, " + list[j].mobId,LogFilter.SYSTEM);
                            // A failed bundle load stops preloading the rest of this group.
                            break;
                        }
                        MOB_TYPE mobType = MOB_TYPE.SUMMON_MOB_ENEMY;
                        if (!isMonsterSummon)
                        {
                            mobType = MOB_TYPE.SUMMON_MOB_PLAYER;
                        }
                        MobRegenData regenData = MobRegenData.MakeMobRegenData(list[j], mobType, 50f, string.Empty);
                        AI ai = LevelRoundData.Instance.RegenInstanceMob(ownerAI, regenData, new Vector3(list[j].offsetX, 0f, list[j].offsetZ), false, 0);
                        if (ai != null)
                        {
                            ai.SetOwnerInfo(ownerAI);
                            // Preloaded mobs stay inactive in the pool until
                            // SummonMobWithSummonData pops and activates them.
                            ai.GetRootGameObject().SetActive(false);
                            this.PushPool(ai.GetMobId(), ai);
                        }
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Spawns every SummonData entry of the buff's group (Param1), using Param2 and Param3 as
    /// status and HP rates. It also lengthens buffData.Time by the owner's summoner buffs.
    /// </summary>
    public void SummonMobWithBuffData(AI _ownerAI, HitBuffInfo buffData)
    {
        if (buffData == null)
        {
            return;
        }
        if (_ownerAI == null)
        {
            return;
        }
        // An owner set earlier, for example by PreLoad, is kept.
        if (this.ownerAI == null)
        {
            this.ownerAI = _ownerAI;
        }
        this.SetSummonData((int)buffData.Param1, buffData.Type);
        if (this.dicSummonDataList == null)
        {
            return;
        }
        List<SummonData> summonDataList = this.GetSummonDataList((int)buffData.Param1);
        if (summonDataList == null)
        {
            return;
        }
        if (summonDataList.Count <= 0)
        {
            return;
        }
        if (this.summonAIList == null)
        {
            this.summonAIList = new List<SkillSummon.Summoner>();
        }
        int spawnedCount = 0;
        for (int i = 0; i < summonDataList.Count; i++)
        {
            if (summonDataList[i] != null)
            {
                // When CreateNetworkView returns true, the spawn is handled as a network object
                // and this entry is not spawned locally.
                if (this.ownerAI.hasView && this.CreateNetworkView(summonDataList[i], buffData))
                {
                    continue;
                }
                // Spawns under this.ownerAI, which is set in PreLoad, or from _ownerAI when PreLoad has not set it.
                AI ai = this.SummonMobWithSummonData(this.ownerAI, summonDataList[i], buffData.Param2, buffData.Param3);

                // During an active replay, a locally spawned mob without a view gets a replay
                // controller under the owner's replay player with a generated summon view id.
                if (Global.replay.IsActive && !ai.hasView)
                {
                    int memId = Replay.GetMemberIdFromCharacterType(ownerAI.characterType);
                    ReplayPlayer curPlayer = Global.replay.GetPlayer(memId);
                    ReplayController replayController = ReplayController.Create(curPlayer);
                    replayController.Attach(Global.replay.GenerateSummonViewID(), ai);
                }

                spawnedCount++;
            }
        }
        // Entries that went through the network path are not counted, so they do not set
        // isTargetAble here.
        if (spawnedCount > 0)
        {
            this.isTargetAble = true;
        }
        // The flat bonus is added before the rate is applied. Example: Time 10, SummonerAbilityUp
        // Param3 2 gives 12, then RateUp Param3 0.5 gives 18.
        HitBuffInfo firstBuff = _ownerAI.buffManager.GetFirstBuff(ABILITY.SummonerAbilityUp);
        if (firstBuff != null)
        {
            buffData.Time += firstBuff.Param3;
        }
        firstBuff = _ownerAI.buffManager.GetFirstBuff(ABILITY.SummonerAbilityRateUp);
        if (firstBuff != null)
        {
            buffData.Time *= 1f + firstBuff.Param3;
        }
    }

    /// <summary>
    /// Returns false when disconnected or when the pooled mob already has a view; that mob goes
    /// back to dicAiPool and the caller spawns locally. A missing or viewless mob is parked in
    /// dicNetAiPool. If the owner is the local network owner, a controller object is requested with
    /// the summon data, and the method returns true.
    /// </summary>
    public bool CreateNetworkView(SummonData summonData, HitBuffInfo buffData)
    {
        if (!Monster.MonsterNetwork.isConnected)
        {
            return false;
        }

        AI ai = PopPool(summonData.mobId); // 네트웍상의 오브젝트가 달려잇는 경우는 pool로 돌려보낸다.
        if (ai == null || !ai.hasView) // 네트웍뷰가 소환되기전에 지워졌을까봐 비상버전임
        {
            if (ai != null)
            {
                PushPool(summonData.mobId, ai, ref dicNetAiPool);
            }
            if (ownerAI.isNetworkMine)
            {
                SummonSkillLoadData summonSkillLoadData = new SummonSkillLoadData();
                summonSkillLoadData.groupId = summonData.groupId;
                summonSkillLoadData.mobId = summonData.mobId;
                summonSkillLoadData.offsetX = summonData.offsetX;
                summonSkillLoadData.offsetZ = summonData.offsetZ;
                summonSkillLoadData.appearSpeech = summonData.appearSpeech;
                summonSkillLoadData.disappearSpeech = summonData.disappearSpeech;
                summonSkillLoadData.statusRate = buffData.Param2;
                summonSkillLoadData.statusHpRate = buffData.Param3;
                summonSkillLoadData.callViewId = ownerAI.viewId;

                MonsterNetwork.netPeer.CreateViewObject(eObjectGroup.OG_SummonObject, "pve/NetworkController", Vector3.zero, Quaternion.identity, false, 0, SummonType.Skill, summonSkillLoadData);
            }

            return true;
        }
        PushPool(summonData.mobId, ai);

        return false;
    }

    /// <summary>
    /// Moves a mob parked in dicNetAiPool back to dicAiPool so SummonMobWithSummonData pops it. It
    /// then rebuilds a SummonData from the received fields and spawns from it.
    /// </summary>
    public AI SummonMobWithSummonLoadData(AI ownerAI, SummonSkillLoadData data)
    {
        if (this.summonAIList == null)
        {
            this.summonAIList = new List<SkillSummon.Summoner>();
        }
        AI ai = PopPool(data.mobId, ref dicNetAiPool); // 네트웍상에선 컨트롤러를 부르지만 재활용한다.
        if (ai != null)
        {
            PushPool(data.mobId, ai);
        }

        SummonData summonData = new SummonData();
        summonData.groupId = data.groupId;
        summonData.mobId = data.mobId;
        summonData.offsetX = data.offsetX;
        summonData.offsetZ = data.offsetZ;
        summonData.appearSpeech = data.appearSpeech;
        summonData.disappearSpeech = data.disappearSpeech;
        summonData.mobId = data.mobId;
        AI summonAI = this.SummonMobWithSummonData(ownerAI, summonData, data.statusRate, data.statusHpRate);
        if (summonAI.hasView)
        {
            MonsterNetwork.LogError("networkcontroller exist!");
        }
        // Set unconditionally, unlike SummonMobWithBuffData, which requires at least one spawn.
        this.isTargetAble = true;
        return summonAI;
    }
    /// <summary>
    /// A groupId of -1 ends every group; isTargetAble is cleared either way.
    /// </summary>
    public void EndSummonMob(int groupId = -1)
    {
        this.isTargetAble = false;
        if (this.summonAIList == null)
        {
            return;
        }
        for (int i = 0; i < this.summonAIList.Count; i++)
        {
            if (groupId != -1)
            {
                if (summonAIList[i].group != groupId)
                    continue;
            }

            AI ai = this.summonAIList[i].ai;
            // Decrementing i keeps the loop on the element that shifted into this slot.
            this.summonAIList.RemoveAt(i--);

            // Entries with no AI or no animation controller are dropped from the list without
            // being pooled.
            if (ai == null)
            {
                continue;
            }
            if (ai.aniCtrl == null)
            {
                continue;
            }
            bool hasDisAppearState = false;
            if (!ai.IsDead())
            {
                hasDisAppearState = ai.GotoDisAppearanceState();
                ai.aniCtrl.Play(SummonData.GetDisAppearAniName(), false);
            }
            // A mob that is already dead, or has no disappear state, is deactivated at once.
            // Otherwise it is pooled while still playing its disappear animation.
            if (!hasDisAppearState)
            {
                ai.SetInActiveForPlay();
            }
            this.PushPool(ai.GetMobId(), ai);
        }
    }

    /// <summary>
    /// Reads a group from the database only the first time its id is seen, but updates
    /// summonAbilityId on every call.
    /// </summary>
    private void SetSummonData(int _summonGroupId, ABILITY _summonAbilityId)
    {
        if (this.dicSummonDataList == null)
        {
            this.dicSummonDataList = new Dictionary<int, List<SummonData>>();
        }
        if (!this.dicSummonDataList.ContainsKey(_summonGroupId))
        {
            Global.db.GetSummonDataWithSummonGroupId(_summonGroupId, ref this.dicSummonDataList);
        }
        this.summonAbilityId = _summonAbilityId;
    }

    /// <summary>
    /// A pooled mob is reset, has battle abilities reapplied, has its custom component reset and
    /// enters the custom attack state; a new instance only gets the reset. The two shown callers
    /// create summonAIList before calling.
    /// </summary>
    public AI SummonMobWithSummonData(AI _ownerAI, SummonData data, float statusRate, float statusHpRate)
    {
        if (_ownerAI == null || data == null)
        {
            return null;
        }

        AI ai = this.PopPool(data.mobId);
        if (ai == null)
        {
            MOB_TYPE type = MOB_TYPE.SUMMON_MOB_ENEMY;
            // The team is taken from the _ownerAI parameter, but the instance is created under and
            // reset with the ownerAI field.
            if (_ownerAI.IsPlayerTeam())
            {
                type = MOB_TYPE.SUMMON_MOB_PLAYER;
            }
            MobRegenData regenData = MobRegenData.MakeMobRegenData(data, type, 50f, string.Empty);
            ai = LevelRoundData.Instance.RegenInstanceMob(this.ownerAI, regenData, new Vector3(data.offsetX, 0f, data.offsetZ), false, 0);
            ai.ResetForSummonMob(statusRate, statusHpRate, this.ownerAI);
        }
        else
        {
            ai.ResetForSummonMob(statusRate, statusHpRate, this.ownerAI);
            ai.ApplyBattleAbility();
            if (ai.CustomAIComponent != null)
            {
                ai.CustomAIComponent.ResetComponent();
            }
            ai.GotoStateCustomAttack();
        }
        GameObject rootGameObject = ai.GetRootGameObject();
        GameObject ownerRootObject = this.ownerAI.GetRootGameObject();
        if (rootGameObject != null && ownerRootObject != null)
        {
            // The mob starts at the owner's position and is then moved onto the navmesh at the
            // entry's X/Z offset from the owner.
            rootGameObject.transform.localPosition = ownerRootObject.transform.position;
            LevelManager.Instance.SetPositionOnNavmesh(data.offsetX, data.offsetZ, ownerRootObject, rootGameObject);
        }
        ai.GetRootGameObject().SetActive(true);
        this.summonAIList.Add(new SkillSummon.Summoner(ai, data.groupId));
        return ai;
    }

    /// <summary>
    /// Starts the disappear state for a mob that is still alive, returns it to the pool, and
    /// removes its first matching entry from summonAIList.
    /// </summary>
    private void OnDieSummonMob(AI mobAI)
    {
        if (this.summonAIList == null || mobAI == null)
        {
            return;
        }
        bool disappearing = false;
        if (!mobAI.IsDead())
        {
            disappearing = mobAI.GotoDisAppearanceState();
            if (mobAI.aniCtrl != null)
            {
                mobAI.aniCtrl.Play(SummonData.GetDisAppearAniName(), false);
            }
        }
        if (!disappearing)
        {
            mobAI.SetInActiveForPlay();
        }
        this.PushPool(mobAI.GetMobId(), mobAI);
        int count = this.summonAIList.Count;
        for (int i = 0; i < count; i++)
        {
            if (this.summonAIList[i].ai == mobAI)
            {
                this.summonAIList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Set by PreLoad or the first SummonMobWithBuffData call, and used as the owner for every
    /// later spawn.
    /// </summary>
    private AI ownerAI;

    /// <summary>
    /// Live summons with their group ids; created on the first spawn and null before it.
    /// </summary>
    private List<SkillSummon.Summoner> summonAIList;

    /// <summary>
    /// SummonData lists keyed by summon group id, filled from the database by SetSummonData.
    /// </summary>
    private Dictionary<int, List<SummonData>> dicSummonDataList;

    /// <summary>
    /// True after a counted spawn and false after EndSummonMob.
    /// </summary>
    private bool isTargetAble;

    private ABILITY summonAbilityId;

    /// <summary>
    /// Inactive mobs ready for reuse, keyed by mob id.
    /// </summary>
    private Dictionary<int, Stack<AI>> dicAiPool;

    /// <summary>
    /// Mobs set aside by CreateNetworkView until SummonMobWithSummonLoadData moves them back into
    /// dicAiPool.
    /// </summary>
    private Dictionary<int, Stack<AI>> dicNetAiPool;

    public enum Cmd
    {
        StopMove = 1
    }

    /// <summary>
    /// Pairs a summoned AI with its group id so EndSummonMob can end a single group.
    /// </summary>
    private struct Summoner
    {
        public Summoner(AI a, int g)
        {
            this.ai = a;
            this.group = g;
        }

        public AI ai;
        public int group;
    }
}
