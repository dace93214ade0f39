/*
 * Builds one battle log string in a shared static StringBuilder. Each public recorder passes
 * SetLog a one-letter tag and a payload, which is mostly hex text or a bit-packed int. LogClear
 * empties the builder and refills the allowance for random status snapshots, which KillMob may
 * append before its own entry. LogString returns the text passed through CryptUtil.XOREncode, and
 * LogString2 returns it as written.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class BattleLogManager
{
	//액션	적용시간	액션 데이터
	//스테이지 시작	001	현재 스테이지
	//스테이지 클리어	기록됨

	//코드	액션	기록되는 내용
	//S	스테이지 시작	001,시간
	//K	몹 죽음	ABC,DE
	//E	스테이지 정보 끝
	//D	더블 스코어	00
	//B	보너스 스코어	1(int)
	//R	라운드 체인지	001,시간
	//C	보너스 코인	1(int)
	//H	HP 갱신	21|22
	//A	버프 추가	234
	//U	버프 제거	123
	//T	Status	140A50000FFF000197D10U0058700145700080100070000

	private enum TAGCODE
	{
		StageStart,
		StageEnd,
		KillMob,
	};

	private enum TagKeyword
	{
		S,
		K,
		E,
		D,
		B,
		R,
		C,
		H,
		A,
		U,
		T,
	};
	
    private static StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Starts at 0, so RandomStatusLog writes nothing until LogClear has set it to
    /// MAX_STATUS_LOG_COUNT.
    /// </summary>
    static private int status_log_count = 0;
    static readonly private int MAX_STATUS_LOG_COUNT = 3;

    public static void LogClear()
    {
        // Refills the snapshot allowance, so each cleared log holds at most three random status
        // entries.
        status_log_count = MAX_STATUS_LOG_COUNT;
        if (sb.Length == 0)
            return;
        sb.Remove(0, sb.Length);
    }

	static void SetLog(TagKeyword key, int value1)
	{
		SetLog(key, value1.ToString());
	}

	static void SetLog(TagKeyword key, string value1)
	{
		// A "|" goes only between entries: StageStart(1) at 12.34 s, then DoubleScore(true), gives
		// "S1,12.3|D1".
		if (sb.Length != 0)
			sb.Append("|");
		sb.AppendFormat("{0}{1}", key.ToString(), value1);
	}

	public static void StageStart(int stage)
	{
		SetLog(TagKeyword.S, string.Format("{0},{1}", stage, Now()));
	}

	public static void KillMob(int mob, int lv, MOB_TYPE mobType, int damage = 0)
	{
        RandomStatusLog();
		// Every field is hex: mob 255, lv 10, type 2 and damage 0 give "KFF,A,2,0".
		SetLog(TagKeyword.K, string.Format("{0:X},{1:X},{2:X},{3:X}", mob, lv, (int)mobType, damage));
	}
	
	public static void StageEnd()
	{
	}
	
	public static void DoubleScore(bool isStart)
	{
		SetLog(TagKeyword.D, isStart ? 1 : 0);
	}
	
	public static void BonusScore(int score)
	{
		SetLog(TagKeyword.B, string.Format("{0:X}", score));
	}
	
	public static void BonusCoin(int coin)
	{
		SetLog(TagKeyword.C, string.Format("{0:X}", coin));
	}
	
	public static void RoundStart(int round)
	{
		SetLog(TagKeyword.R, string.Format("{0},{1}", round, Now()));
	}

	public static void Status()
	{
		StringBuilder statusLine = new StringBuilder();
		// Slot 0 is the active hero and slots 1 and 2 are inactive heroes 0 and 1. A missing hero
		// is skipped, so each entry starts with its slot number and entries are joined by "/".
		for (int py = 0 ; py < 3 ; py++)
		{
			AI ai = null;
			if (py == 0)
				ai = LevelManager.Instance.GetActiveHeroAI();
			else
				ai = LevelManager.Instance.GetInactiveHeroAI(py - 1);

			if (null == ai)
				continue;

			if (statusLine.Length != 0)
				statusLine.Append("/");

			statusLine.Append(string.Format(
				"{0},{1:X},{2:X},{3:X},{4:X},{5:X},{6:X},{7:X},{8:#0.00},{9:#0.00},{10:#0.00},{11:#0.00},{12:#0.00},{13:#0.00}",
				py, ai.characterId, ai.status.level, ai.GetHP(),
				ai.status.GetAtkPhysic(), ai.status.GetDefPhysic(), ai.status.GetAtkEnergy(), ai.status.GetDefEnergy(),
				ai.status.AttackSpeed, ai.status.MoveSpeed, ai.status.BaseMoveSpeed, ai.status.GetCritical(), ai.status.GetCriticalDamage(), ai.status.GetDodgeRate()
			));
		}

		SetLog(TagKeyword.T, statusLine.ToString());
	}

	public static void AddBuff(int id, int pid, int skill)
	{
		int data = 0;
		// Packs three 3-bit fields, each masked to 0–7: id in bits 0–2, pid in bits 3–5 and skill
		// in bits 6–8. For example, id 2, pid 1 and skill 3 give 2+8+192 = 202, logged as "ACA".
		data |= (id & 7);
		data |= ((pid & 7) << 3);
		data |= ((skill & 7) << 6);
		
		SetLog(TagKeyword.A, string.Format("{0:X}", data));
	}
	
	public static void RemoveBuff(int id, int buffType)
	{
		int data = 0;
		// The id takes bits 0–2 and buffType (0–63) takes bits 3–8. For example, id 1 and buffType
		// 5 give 41, logged as "U29".
		data |= (id & 7);
		data |= ((buffType & 63) << 3);
		
		SetLog(TagKeyword.U, string.Format("{0:X}", data));
	}
	
	public static void Damage(AI targetAI, AI hitterAI, int skill, bool isCritical, int at_buff, int df_buff, int damage)
	{
		int killer = 0;
		int pid = 0;
		
		// Only writes in Chaotic mode, when the hitter is this player's and the target is a boss.
		// killer is then fixed at 6 and pid stays 0.
		if (LevelPlayData.GameMode == GAMEMODE.Chaotic) 
        {
			if (null == hitterAI || false == hitterAI.IsMyPlayer())
				return ;

			if (false == targetAI.IsBoss()) 
				return ;

			killer = 6;
        }
        else 
        {
			return ;
        }

		// The overflow flag is set before masking, because only the low 16 bits of damage are
		// kept. These bits are split into nibbles at bits 3–6, 10–13, 17–20 and 22–25. For
		// example, 300 (0x12C) puts C, 2, 1 and 0 into those slots.
		bool overflow = damage > 32767;
		if (damage < 0)
			damage = 0;
		
		int data = 0;
		data |= (killer & 7);				// 0 ~ 2
		data |= ((damage  & 0xF) << 3);		// 3 ~ 6 (LowDamage)
		data |= ((pid & 7) << 7);			// 7 ~ 9
		data |= ((damage & 0xF0) >> 4) << 10;		// 10 ~ 13 (HighDamage)
		data |= ((skill & 7) << 14);		// 14 ~ 16 (skill)
		data |= ((damage & 0xF00) >> 8) << 17;		// 17 ~ 20 (HighDamage)
		data |= ((isCritical ? 1 : 0) << 21);	// 21 (Critical)
		data |= ((damage & 0xF000) >> 12) << 22;	// 22 ~ 25 (HighDamage)
		data |= ((df_buff & 7) << 26);		// 26 ~ 28
		data |= ((at_buff & 3) << 29);		// 29 ~ 30
		// Setting bit 31 makes data negative, and {0:X} then prints its two's-complement hex.
		data |= ((overflow ? 1 : 0) << 31);
		
		SetLog(TagKeyword.D, string.Format("{0:X}", data));

	}
	
	public static void HPUpdate(int id, int hp)
	{
		// hp is clamped to 0–65535. Its low byte goes to bits 10–17 and its inverted high byte to
		// bits 20–27. For example, 300 (0x12C) stores 0x2C and 0xFE.
		if (hp < 0)
			hp = 0;
		if (hp > 0xFFFF)
			hp = 0xFFFF;
		
		int data = 0;
		data |= (id & 7);
		data |= ((hp & 0xFF) << 10);		// 10 ~ 17
		data |= (((~hp >> 8) & 0xFF) << 20);	// 20 ~ 27
		
		SetLog(TagKeyword.H, string.Format("{0:X}", data));

	}

	public static string LogString()
	{
		return CryptUtil.XOREncode(sb.ToString());
	}

	public static string LogString2()
	{
		return sb.ToString();
	}

	private static string Now()
	{
		// Gives seconds since startup to one decimal, so 12.34 becomes "12.3".
		return Time.time.ToString("###.#");
	}

	private static void RandomStatusLog()
	{
		if (status_log_count <= 0)
			return;

		// Range(0, 10000) yields 0–9999, so 501 of 10000 values pass, about a 5% chance per kill.
		if (UnityEngine.Random.Range(0, 10000) <= 500)
		{
            status_log_count--;
            Status();
		}
	}
}
