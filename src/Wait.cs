/*
 * A state that does nothing and reports itself as WAIT.
 */
using UnityEngine;

/// <summary>
/// 단순 대기
/// </summary>
public class Wait : State
{
    public Wait()
    {
    }

    public override STATETYPE StateType
    {
        get
        {
            return STATETYPE.WAIT;
        }
    }
}
