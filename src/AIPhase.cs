using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// AI 페이즈 정보
/// 
/// 현재 수행중인 페이즈를 관리한다. 
/// AI페이즈 간 전환도 이 클래스에서 이뤄진다
/// 
/// AI 페이즈 진입 조건은 기본 조건과 추가 조건들의 조합으로 구성된다.
///     추가 조건은 AND / OR 연산자로 기본 조건에 순서대로 결합된다.
/// **************/
[Serializable]
public class AIPhase
{
    /// <summary>
    /// The base entry condition, combined with the entries in conds to decide whether this phase
    /// may start.
    /// </summary>
    public AI_PHASECONDITION condition; // 진입조건 
    public AI_COMPARE_FUNC compareFunc;
    //condition은 compareFunc으로
    //value를 비교
    public float value;
    //compareFunc가 BETWEEN일 때만 value2를 판단
	public float value2;

    //추가 조건들
	public List<AICondition> conds = new List<AICondition>();

    //페이즈 정보. 패턴 순환등
    public List<AIPattern> patterns = new List<AIPattern>();
    //AIPattern에서 전부 순환했을경우 그 페이즈를 끝낼것인가
    public bool completeCycle;

    /// <summary>
    /// Runtime-only flag; it is not serialized, so it is true again after every load.
    /// </summary>
    [NonSerialized] [HideInInspector]
    public bool enabled = true;
    
    private AIPattern curPattern;
    private AI ai;
    private bool isFinish;


    //cond값 만족여부
    private AICondition cond;

    /// <summary>
    /// Index of curPattern within patterns, or -1 when no pattern is running or it is not in the
    /// list.
    /// </summary>
    public int patternIdx
    {
        get
        {
            for (int i = 0; i < patterns.Count; i++)
            {
                if (patterns[i] == curPattern)
                {
                    return i;
                }
            }
            return -1;
        }
    }
    

    // 현재 페이즈의 종료여부.
    // AI에 의해 종료처리된다
    public bool IsFinish
    {
        get { return isFinish; }
    }

    // 현재 수행중인 조각
    public AIPattern CurPattern
    {
        get { return curPattern; }
    }

    public void SetAI(AI ai)
    {
        this.ai = ai;
    }

	public void Begin(AI ai)
	{
		// Clears any pattern left from an earlier run so the start-pattern search begins with
		// curPattern null.
		End();
		for( int i = patterns.Count , loop = 0 ; loop < i ; ++loop )
		{
			// A start pattern plays only once per object, because isStartPatternPlayed is not
			// cleared by End or Reset in this class.
			if( patterns[loop].isStartPattern && !patterns[loop].isStartPatternPlayed )
			{
				curPattern = patterns[ loop ];
				patterns[ loop ].isStartPatternPlayed = true;
				break;
			}
		}
		// 최초 시작 패턴이 있으면 우선적으로 그것을 실행한다.
		if( curPattern != null )
		{
			curPattern.Begin( ai );
		}
		else
		{
			SelectPattern(); //현재 실행할 pattern을 결정
		}
	}

    //페이즈의 종료처리
    public void End()
    {
        for (int i = patterns.Count, loop = 0; loop < i; ++loop)
        {
            patterns[loop].End();
        }
        isFinish = false; // true이어선 안된다.
        curPattern = null;
    }

	public void Reset()
	{
		for( int i = patterns.Count , loop = 0 ; loop <i ; ++loop )
		{
			patterns[ loop ].Reset();
		}
		isFinish = false ;
		curPattern = null ;
	}

    // 갱신 처리.
    // 중 true는 페이즈 종료됨
    public bool Update()
    {
        if (curPattern != null)
        {
			// A true result means the current pattern is finished.
			if (curPattern.Update ()) {
				//현재 Pattern을 끝냄. 
				if (completeCycle && HasUnFinishedPattern ()) {
					//안 끝난 Pattern이 남아있을 && completeCycle 이면 다른pattern 뽑음
					SelectPattern();
				} else {
					curPattern = null;
				}
			}
        }
        else
        {
            // With no pattern running, a new one is chosen; if none can be chosen, the phase
            // reports itself finished.
            SelectPattern();
            if (curPattern == null)
            {
                isFinish = true;
            }
        }
        return isFinish;
    }

    //페이즈 전환
    public bool CheckCondition()
    {
        // The base condition is copied into an AICondition once; later SetCondition calls do not
        // reach this cached copy.
        if (cond == null)
        {
            cond = new AICondition();
            cond.condition = condition;
            cond.compareFunc = compareFunc;
            cond.value2 = value2;
            cond.value = value;
        }
		bool property = cond.CheckCondition (ai);
		// Conditions fold strictly left to right with no precedence, so A OR B AND C means (A OR
		// B) AND C.
		for( int i = conds.Count , loop = 0 ; loop < i ; ++loop )
		{
			switch( conds[loop].opearator )
			{
					case AI_OPERATOR.And :
					property = property && conds[loop].CheckCondition( ai );
					break;
					
					case AI_OPERATOR.Or :
					property = property || conds[loop].CheckCondition( ai );
					break;
			}
		}
        return property;
    }

    //끝나지않은 패턴이 있는지 체크한다
    private bool HasUnFinishedPattern()
    {
        for (int i = patterns.Count, loop = 0; loop < i; ++loop)
        {
            if (!patterns[loop].IsFinished)
            {
                return true;
            }
        }
        return false;
    }

    //패턴 선택
    private void SelectPattern()
    {
        int totalRate = 0;
        int patternCount = patterns.Count;
        AIPattern newPattern = null;
        bool isReset = true;
        for (int i = 0; i < patternCount; ++i )
        {
            if (patterns[i].IsFinished)
            {
                continue;
            }
            // A percent of exactly 100 wins outright, ahead of the weighted draw.
            if (patterns[i].percent == 100)
            {
                newPattern = patterns[i];
                break;
            }
            // isReset stays true only when every pattern is finished, or the list is empty.
            isReset = false;
            totalRate += patterns[i].percent;
        }

        //모든 패턴이 종료 -> 다시 리셋
        if (newPattern == null)
        {
            if (isReset)
            {
                // totalRate is summed again during this reset, so the draw below weighs every
                // pattern.
                for (int i = 0; i < patternCount; ++i)
                {
                    patterns[i].IsFinished = false;
                    totalRate += patterns[i].percent;
                }
            }
            
            //더이상 수행할 패턴이 없으면 랜덤으로 
            int resultRate = UnityEngine.Random.Range(0, totalRate);
            for (int i = 0; i < patternCount; ++i)
            {
                AIPattern item = patterns[i];
                if (item.IsFinished)
                {
                    continue;
                }
                resultRate -= item.percent;
                if (resultRate <= 0)
                {
                    newPattern = item;
                    break;
                }
            }
        }
        if (newPattern != null)
        {
            ChangePattern(newPattern);
        }
    }

	//패턴 전환
	private void ChangePattern(AIPattern pattern)
	{
		if( curPattern != null )
		{
			curPattern.End();
		}
		pattern.Begin( ai );
		curPattern = pattern;
	}

    //조건 설정
    public void SetCondition(AI_PHASECONDITION condition, AI_COMPARE_FUNC comp, float v, float v2 )
    {
        this.condition = condition;
        compareFunc = comp;
        value = v;
		value2 = v2;
    }

	//조건 추가
	public void AddCondition(AI_OPERATOR opearator, AI_PHASECONDITION condition, AI_COMPARE_FUNC comp, float v, float v2)
	{
        AICondition item = new AICondition();
        item.condition = condition;
        item.compareFunc = comp;
        item.value = v;
        item.value2 = v2;
        item.opearator = opearator;
        conds.Add(item);
	}

    //패턴 추가
    public AIPattern AddPattern(int percent, int playCountMax, bool isStartPattern = false, bool completeCycle = false, int forcePhase = 0)
    {
        AIPattern item = new AIPattern();
        item.percent = percent;
        item.playCountMax = playCountMax;
        item.isStartPattern = isStartPattern;
        item.completeCycle = completeCycle;
        item.forcePhase = forcePhase;
        patterns.Add(item);
        return item;
    }
}
