/*
 * Holds one monster spawn entry: which mob, where and when it appears, how it patrols, its
 * triggers, its summons and its animation and speech strings, plus type checks derived from
 * mobType. SetSummonData and SetPatrolPoint parse text into the nested int collections.
 * CheckSummonCondition asks LevelRoundData to regenerate the summon groups for a matching
 * condition once, then drops summonList so it never fires again. The static MakeMobRegenData
 * builders create entries at runtime with a fresh regenNo. MobRegenDataEx pairs an entry with the
 * AI that summoned it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MobRegenData {
	public int regenNo;
    public int mob; // CSNPCBase.Key
    public float[] regenDelay; // time, interval, time, interval, ...
    /// <summary>
    /// GetStartRegenPoint and the skill-preview reset read only the first point of the first group.
    /// </summary>
    public List<List<int>> regenPoint; // {0, 1, 2}, { {1, 2}, {3, 45} }
	public bool firstAttack;
	public float sight;
	public MOB_TYPE mobType;
	public bool isKeyMob;
	public int bonus;
    public float[] patrolInterval; // time
    public float patrolDist;
    public PATROLCYCLE	patrolCycle;
    public int mobGroup = -1;
    public float scale = 1f;
    public bool hideHP;
    public bool hideEffect;
    public int stageGimmickId;
    public int[] enableAIPhase;
	public string aiPrefab;
    public int aiPrefabGroup = -1;    
    public int avoidancePriority = 50;
    public string appearAni;
    public string disappearAni;
    public string dieAni;
    public string appearSpeech;
    public string disappearSpeech;

    public bool done;
    public bool isSummon;
    public List<DropInfo> dropInfoList;
	
    public enum SUMMON_CONDITION
    {
        EnemyDetected	=	0,	// 적을만나면
        EnemyDetectedAndSummonerActive	=	1, // 적을만나고 소환사가 살아있으면
    }

    public Dictionary<SUMMON_CONDITION, List<int>>	summonList;
    public int priority;

    public enum PATROLCYCLE
    {
        Loop,
        Once,
    }

    public int trigger = -1;
    public int gateNo = -1;
    public int switchNo = -1;
    public int trigMaster = -1;

	public bool IsUseBossHp	{
		// True for BossFinal and for BossMiddleBossHp.
		get	{ return IsMasterBoss || mobType == MOB_TYPE.BossMiddleBossHp; }
	}
	
	public bool IsMasterBoss
	{
		get	{ return mobType == MOB_TYPE.BossFinal;	}
	}

    public bool IsBossMob
    {
        get { return IsBoss(mobType); }
    }

    public bool IsBossMiddle
    {
        get { return mobType == MOB_TYPE.BossMiddle; }
    }

    public bool IsNormalMob
    {
        get { return mobType == MOB_TYPE.Normal; }
    }

    public bool IsIntrusion
    {
        get { return mobType == MOB_TYPE.Intrusion; }   
    }

    public bool IsSummonMobBySkill
    {
        get
        {
            return mobType == MOB_TYPE.SummonByPlayer || mobType == MOB_TYPE.SummonByEnemy;
        }
    }

	public static bool IsBoss( MOB_TYPE _mobType )
	{
		// This relies on the enum's declared order: every value from BossMiddle through BossOld
		// counts as a boss, so adding a value between them changes the result.
		return _mobType >= MOB_TYPE.BossMiddle  && _mobType <= MOB_TYPE.BossOld;
		// 중간보스와 필드보스는 보스영역 앞에서 생성되므로 boss에 포함
	}

	public bool IsGimmick {
        get
        {
            return stageGimmickId > 0;
        }
    }
	
	public int Priority {
		get { return priority; }
	}
	
	public void SetSummonData ( string	str )
	{
		// Expects exactly one colon; any other count leaves summonList as it was. For example,
		// "1:10,11" maps EnemyDetectedAndSummonerActive to [10, 11]. int.Parse throws on any
		// non-numeric part.
		string[]	arr	= str.Split(':');
		if ( arr != null && arr.Length == 2 )
		{
			SUMMON_CONDITION	sumCond	= (SUMMON_CONDITION)int.Parse(arr[0]);
			arr	= arr[1].Split(',');

			if ( arr != null )
			{
				List<int>	summonArray	= new List<int>();
				for ( int i=0; i<arr.Length; ++i )
				{
					summonArray.Add(int.Parse(arr[i]));
				}
				// A new dictionary replaces any earlier one, so only the most recently parsed
				// condition is kept.
				summonList = new Dictionary<SUMMON_CONDITION, List<int>>();
				summonList.Add( sumCond, summonArray );
			}
		}
	}

	// 몬스터를 소환한 소환사가 살아있는 상태면 소환을 승인해주는
	// 조건.. 등을 체크하기 위해 소환사 정보도 들어가야 한다.
    public void CheckSummonCondition(SUMMON_CONDITION cond, AI summoner = null)
    {
        if (summonList == null)
        {
            return;
        }

        if (!summonList.ContainsKey(cond))
        {
            return;
        }

        List<int>	groupIdArray	= summonList[cond];
        int	grpCnt	= groupIdArray.Count;
        // Groups are regenerated in order, and the first group RegenMobGroup refuses stops the
        // rest.
        for ( int i=0; i<grpCnt; ++i )
        {
			if (!LevelRoundData.Instance.RegenMobGroup(groupIdArray[i], summoner))
			{
				break;
			}
        }
        // The list is dropped even when a group was refused, so a matched condition gets exactly
        // one attempt. Later calls return at the null check.
        summonList.Clear();
        summonList = null; // 다 체크해서 더이상 조건체크 안 하기 위해

    }

    /// <summary>
    /// Overwrites regenPoint: commas separate groups and dashes separate points within a group, so
    /// "5-6,7" gives [[5,6],[7]]. Convert.ToInt32 throws on a malformed number.
    /// </summary>
    public void SetPatrolPoint(string str)
    {
        string[] dim1s = str.Split(',');
        regenPoint = new List<List<int>>();
        foreach (var dim1 in dim1s)
        {
            List<int> ints = new List<int>();
            string[] dim2s = dim1.Split('-');
            foreach (var dim2 in dim2s)
            {
                ints.Add(Convert.ToInt32(dim2));
            }
            regenPoint.Add(ints);
        }
    }

    // 스킬 미리보기에서 교체 가능한 몹인지
    public bool CanChangeTestEnemy()
    {
        // Summoned mobs and stage gimmicks are excluded; every other mob type can be swapped.
        if (IsSummonMobBySkill)
        {
            return false;
        }

        if (IsGimmick)
        {
            return false;
        }
        return true;
    }

    public static MobRegenData MakeMobRegenData(int mobId, MOB_TYPE mobType, float sight = 5f, string aiPrefab = "", int mobGroup = -1)
    {
        // Runtime entries start with firstAttack true and take a regen number from LevelRoundData,
        // or 0 when no round data exists. Every other field keeps its default, for example scale 1
        // and avoidancePriority 50.
        return new MobRegenData
        {
            regenNo = LevelRoundData.Instance != null ? LevelRoundData.Instance.GetMobRegenNo() : 0,
            mob = mobId,
            firstAttack = true,
            sight = sight,
            aiPrefab = aiPrefab,
            mobType = mobType,
            mobGroup = mobGroup
        };
    }

    public static MobRegenData MakeMobRegenData(SummonData summonData, MOB_TYPE mobType, float sight, string aiPrefab = "")
    {
        var regenData = MakeMobRegenData(summonData.mobId, mobType, sight, aiPrefab);
        // The animation names come from static SummonData getters, so they are the same for every
        // summon; only the speech lines come from this summonData.
        regenData.appearAni = SummonData.GetAppearAniName();
        regenData.disappearAni = SummonData.GetDisAppearAniName();
        regenData.appearSpeech = summonData.appearSpeech;
        regenData.disappearSpeech = summonData.disappearSpeech;
        return regenData;
    }

    public int GetStartRegenPoint()
    {
        // Stays -1 when regenPoint has no first point.
        int startPoint = -1;

        if (regenPoint != null && regenPoint.Valid(0) && regenPoint[0].Valid(0))
        {
            startPoint = regenPoint[0][0];
        }

        return startPoint;
    }

	/// <summary>
	/// Writes a debug dump with one field per line. Null arrays and lists are left out, and every
	/// item is followed by ", ", including the last.
	/// </summary>
	public string ToTestString()
	{
		System.Text.StringBuilder	str	= new System.Text.StringBuilder();		

		str.Append (" -- regenNo = ").Append(this.regenNo).Append("\n");
		str.Append (" -- mob = ").Append(this.mob).Append("\n");
		if ( this.regenDelay != null )
		{	
			str.Append (" -- regenDelay = {");
			for ( int i=0; i<this.regenDelay.Length; ++i )
			{
				str.Append(this.regenDelay[i]).Append(", ");
			}
			str.Append ("}").Append("\n");
		}
		if ( this.regenPoint != null )
		{
			str.Append (" -- regenPoint = {\n");
			for ( int i=0; i<this.regenPoint.Count; ++i )
			{
				str.Append ("   {");
				for ( int j=0; j<this.regenPoint[i].Count; ++j )
				{
					str.Append ( this.regenPoint[i][j]).Append(", ");
				}
				str.Append ("}").Append("\n");
			}
			str.Append (" }").Append("\n");
		}
		str.Append (" -- firstAttack = ").Append(this.firstAttack).Append("\n");
		str.Append (" -- sight = ").Append(this.sight).Append("\n");
		str.Append (" -- isKeyMob = ").Append(this.isKeyMob).Append("\n");
        str.Append(" -- mobGroup = ").Append(this.mobGroup).Append("\n");
		str.Append (" -- bonus = ").Append(this.bonus).Append("\n");
		str.Append (" -- trigger = ").Append(this.trigger).Append("\n");
		if ( this.patrolInterval != null )
		{
			str.Append (" -- patrolInterval = {");
			for ( int i=0; i<this.patrolInterval.Length; ++i )
			{
				str.Append(this.patrolInterval[i]).Append(", ");
			}
			str.Append(" }").Append("\n");
		}

        str.Append(" --- patrolDist = ").Append(this.patrolDist).Append("\n");
        str.Append(" --- patrolCycle = ").Append(this.patrolCycle).Append("\n");

		str.Append (" -- gateNo = ").Append(this.gateNo).Append("\n");
		str.Append (" -- switchNo = ").Append(this.switchNo).Append("\n");
		str.Append (" -- trigMaster = ").Append ( this.trigMaster ).Append("\n");
		str.Append (" -- hideHP = ").Append(this.hideHP).Append("\n");
		str.Append (" -- hideEffect = ").Append(this.hideEffect).Append("\n");
		str.Append (" -- stageGimmickId = ").Append(this.stageGimmickId).Append("\n");
		
		if ( this.enableAIPhase != null )
		{
			str.Append (" -- enableAIPhase = {");
			for ( int i=0; i<this.enableAIPhase.Length; ++i )
			{
				str.Append(this.enableAIPhase[i]).Append(", ");
			}
			str.Append (" }").Append("\n");
		}

		str.Append (" -- aiPrefab = ").Append(this.aiPrefab).Append("\n");
        str.Append(" -- aiPrefabGroup = ").Append(this.aiPrefabGroup).Append("\n");
		str.Append (" -- appearAni = ").Append(this.appearAni).Append("\n");
		str.Append (" -- disappearAni = ").Append(this.disappearAni).Append("\n");
		str.Append (" -- appearSpeech = ").Append(this.appearSpeech).Append("\n");
		str.Append (" -- disappearSpeech = ").Append(this.disappearSpeech).Append("\n");
		str.Append (" -- done = ").Append(this.done).Append("\n");
		str.Append (" -- isSummon = ").Append(this.isSummon).Append("\n");
		
		return	str.ToString();
	}
}
/// <summary>
/// Bundles a regen entry with the AI that summoned it, so both travel as one value.
/// </summary>
public class MobRegenDataEx {
	public MobRegenData	data;
	public AI	summoner;
	public MobRegenDataEx(MobRegenData d, AI s)
	{
		this.data	= d;
		this.summoner	= s;
	}
}
