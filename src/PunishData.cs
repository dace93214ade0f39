/*
 * Tracks which punishments are active as bits in one int, with an optional expiry timer per
 * punishment kept in a dictionary. SetTimer turns a punishment's bit on and records its timer.
 * Check reports the bit, but once the timer's CheckRemainTime returns true it clears both the
 * timer and the bit and reports false. GetText formats a localized message with the remaining
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PunishData
{
    private int punishState = 0;
    private Dictionary<PUNISH, TimerData> tableTimer = new Dictionary<PUNISH, TimerData>();
    public string notice;
    public PunishData() { }

    public void Clear() 
    {
        punishState = 0;
        tableTimer.Clear();
    }

    /// <summary>
    /// Any overlapping bit counts: if punishState held bits 2 and 4 (value 6), a punishment value
    /// of 2 would be reported. A flagged punishment without a timer stays active until Clear.
    /// </summary>
    public bool Check( PUNISH punish )
    {
        bool isPunish = 0 != ( punishState & (int)punish );
        if ( !isPunish )
        {
            return false;
        }

        if ( CheckRemainTime( punish ) )
        {
            tableTimer.Remove( punish );
            Reset( punish );

            return false;
        }

        return true;
    }

    public void SetTimer( PUNISH punish, long now, long dest )
    {
        // Calls with a zero time or with dest before now change nothing; dest equal to now is
        // accepted.
        if ( now == 0L || dest == 0L || dest < now )
        {
            return;
        }

        Set( punish );

        if ( !tableTimer.ContainsKey( punish ) )
        {
            tableTimer.Add( punish, new TimerData( now, dest ) );
        }
        else
        {
            tableTimer[punish].Setup( now, dest );
        }
    }

    /// <summary>
    /// Without a timer, the text for zero seconds is returned; otherwise the timer is advanced,
    /// written back, and its remaining seconds truncated, so 12.9 becomes 12.
    /// </summary>
    public string GetRemainTimeString( PUNISH punish )
    {
        if ( !tableTimer.ContainsKey( punish ) )
        {
            return TimerManager.GetRemainTimeString( 0 );
        }

        TimerData data = tableTimer[punish];
        data.Elapse();
        float seconds = data.remainSecond;

        tableTimer[punish] = data; // 구조체다;;;

        return TimerManager.GetRemainTimeString( (int)seconds );
    }

    public string GetText( PUNISH punish )
    {
        string stbCode=string.Empty;

        switch ( punish )
        {
            case PUNISH.Login:
                stbCode = "PUNISH3";
                break;
            case PUNISH.ZeroProfit:
                stbCode = "PUNISH2";
                break;
            case PUNISH.SurvivalPlay:
                stbCode = "PUNISH4";
                break;
            case PUNISH.PVPPlay:
                stbCode = "PUNISH5";
                break;
            case PUNISH.PVPNewbiePlay:
                stbCode = "PUNISH6";
                break;
            case PUNISH.BossPlay:
                stbCode = "PUNISH7";
                break;
            case PUNISH.SurvivalRanking:
                stbCode = "PUNISH8";
                break;
            case PUNISH.PVPRanking:
                stbCode = "PUNISH9";
                break;
            case PUNISH.PVPNewbieRanking:
                stbCode = "PUNISH10";
                break;
            case PUNISH.BossRanking:
                stbCode = "PUNISH11";
                break;
        }

        return string.Format( Localization.Get( stbCode ), GetRemainTimeString( punish ) );
    }



    #region PRIVATE

    bool CheckRemainTime( PUNISH punish )
    {
        if ( !tableTimer.ContainsKey( punish ) )
        {
            return false;
        }

        return tableTimer[punish].CheckRemainTime();
    }

    void Set( PUNISH punish )
    {
        punishState |= (int)punish;
    }

    /// <summary>
    /// Clears only this punishment's bits: a state of 5 with a value of 4 leaves 1.
    /// </summary>
    void Reset( PUNISH punish )
    {
        punishState &= ~(int)punish;
    }

    #endregion
}
