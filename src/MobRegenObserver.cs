/*
 * Tracks one monster's spawn entry and AI so its HP can still be reported after the AI is gone.
 * OnAdded records the state, the entry and the AI. OnDestroyed keeps the last max HP and drops the
 * AI, after which Hp is 0, IsDead is true and the HP string reads "0/max". The static sorts order
 * observers for picking the next boss HP bar and for a raid hidden-stage result, and IsUse limits
 * tracking to boss AIs.
 */
using System.Collections.Generic;

public class MobRegenObserver
{
    private AI ai;
    private MobRegenData regenData;
    private State state = State.None;
    private int maxHp = 0;
    
    public enum State
    {
        None,
        Added,
        Destroyed,
    }

    public State State_
    {
        get { return state; }
    }
    public MobRegenData RegenData_
    {
        get { return regenData; }
    }

    public AI AI_
    {
        get { return ai; }
    }

    public int MaxHp
    {
        get { return maxHp; }        
    }

    // 죽으면 AI isNull
    public int Hp
    {
        get
        {
            return AI_ != null ? AI_.GetHP() : 0;
        }
    }

    // 삭제(Unregister)도 죽은 걸로 본다.
    public bool IsDead
    {
        get { return AI_ != null ? AI_.IsDead() : true; }
    }
        
    public int MobPriority
    {
        get { return regenData != null ? regenData.Priority : 0; }
    }

    public static bool IsUse(AI ai)
    {
        return ai != null && ai.IsBoss();
    }

    public void OnAdded(State _state, MobRegenData _rdata, AI _ai)
    {
        state = _state;
        regenData = _rdata;
        ai = _ai;
    }

    /// <summary>
    /// Must run while ai is still set, because max HP is read from it before the reference is
    /// cleared.
    /// </summary>
    public void OnDestroyed()
    {
        state = State.Destroyed;
        maxHp = ai.status.MaxHp;
        ai = null;
    }

    // 죽으면 AI isNull
    public float GetHpRate()
    {
        return AI_ != null ? AI_.GetHpRate() : 0.0f;
    }

    // 죽으면 AI isNull
    public string GetHpString()
    {
        return AI_ != null ? AI_.GetHpString() : string.Format("0/{0}", maxHp);
    }
    
    /// <summary>
    /// Higher MobPriority comes first, with ties broken by current Hp. For example, with sortHpAsc
    /// true, lhs 30 and rhs 80 gives -1, so 30 comes first. List.Sort is not stable, so equal
    /// entries may swap.
    /// </summary>
    public static void SortForNextBossHpBar(ref List<MobRegenObserver> list, bool sortHpAsc)
    {
        if (list != null && list.Count > 0)
        {
            list.Sort(delegate(MobRegenObserver lhs, MobRegenObserver rhs)
            {                
                if (lhs.MobPriority != rhs.MobPriority)
                {
                    return rhs.MobPriority.CompareTo(lhs.MobPriority);
                }
                else if (rhs.Hp != lhs.Hp)
                {
                    int a = sortHpAsc ? -1 : 1;
                    return rhs.Hp > lhs.Hp ? a : -a;
                }
                return 0;
            });
        }
    }
    
    public static void SortForRaidHiddenStageResult(ref List<MobRegenObserver> list, bool sortHpAsc = true)
    {
        if (list != null && list.Count > 0)
        {
            list.Sort(delegate(MobRegenObserver lhs, MobRegenObserver rhs)
            {                
                // Living entries come first: when rhs is alive and lhs is dead the result is 1, so
                // lhs moves after.
                if (rhs.IsDead != lhs.IsDead)
                {
                    return !rhs.IsDead ? 1 : -1;
                }
                else if (lhs.MobPriority != rhs.MobPriority)
                {
                    return rhs.MobPriority.CompareTo(lhs.MobPriority);
                }
                else if (rhs.Hp != lhs.Hp)
                {
                    int a = sortHpAsc ? -1 : 1;
                    return rhs.Hp > lhs.Hp ? a : -a;
                }
                else if (rhs.MaxHp != lhs.MaxHp)
                {
                    // The last tie-break runs the other way from Hp: with sortHpAsc true, a larger
                    // MaxHp comes first.
                    int a = sortHpAsc ? 1 : -1;
                    return rhs.MaxHp > lhs.MaxHp ? a : -a;
                }
                return 0;
            });
        }
    }
}
