/*
 * Collects per-object damage totals for a PVE stage in static state, ranks heroes by that damage,
 * and checks the totals against limits to file abuse reports. During play, AddDamage or SetDamage
 * fill damageTable keyed by view id. AddKeyMobMaxHp adds key mob HP into totalEnemyHp, and
 * AddKeyMobKiller records who finished key mobs. When a check fails, each of the three Collect
 * methods builds a log with NMLogBuilder, writes it as an error and pushes it Base64-encoded to
 * AbusingReportSystem. Reset is the only method here that clears this shared state and unlocks
 * damage.
 */
using Nettention.Proud;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// PVE 게임 플레이 대미지 집계 및 어뷰징 수집
/// </summary>
public static class PveGamePlayStat
{
    // Ally 및 Player의 대미지 합계
    public static Dictionary<int, int> damageTable = new Dictionary<int, int>();
    /// <summary>
    /// Distinct killers of key mobs; each one becomes the abuser in a separate game-over report.
    /// </summary>
    public static List<Monster.NetworkPlayer> keyMobKillers = new List<Monster.NetworkPlayer>();
    
    /// <summary>
    /// Sum of the MaxHp of the key mob scene objects added so far, compared with total damage at
    /// game over.
    /// </summary>
    public static int totalEnemyHp = 0;
    /// <summary>
    /// While true, AddDamage and SetDamage ignore calls, but CheckDamage still adds zero entries.
    /// </summary>
    public static bool lockDamage = false;
    


	/// <param name="viewId">originViewId가 아닌 자기 자신</param>
    /// <returns>대미지 기준 순위</returns>
    public static int GetRank(int viewId)
    {
		// 자기 자신
		int myDamage = 0;
		// An id missing from the table counts as zero damage.
		if (damageTable.ContainsKey(viewId) == true) {
			myDamage = damageTable[viewId];
		}

		// 1등부터 내림차순
		int rank = 1;
		// Rank is 1 plus the number of other entries with strictly more damage, so ties share a
		// rank. For example, with {10: 500, 11: 800, 12: 500}, both id 10 and id 12 get rank 2.
		foreach (var pair in damageTable) {
			if (pair.Key == viewId) {
				continue;
			}

			if (pair.Value <= myDamage) {
				continue;
			}

			rank++;
		}

        return rank;
    }

    /// <summary>
    /// 활성화된 HeroAI가 없으면 1 반환
    /// </summary>
    /// <returns>내 순위</returns>
	public static int GetMyRank()
	{
        // Without a level manager or an active hero AI there is nothing to rank, so the best rank
        // is returned.
        var inst = LevelManager.Instance;
        if (inst == null) {
            return 1;
        }

		AI heroAi = inst.GetActiveHeroAI();
		if (heroAi == null) {
			return 1;
        }

		int rRank = GetRank(heroAi.viewId);
		// Clamped to the range 1 to 3, so a computed rank of 5 is reported as 3.
		return Mathf.Clamp(rRank, 1, 3);
	}

	/// <summary>
    /// 대미지 및 MaxHP 집계 초기화, 잠금 해제
    /// </summary>
    public static void Reset()
    {
        damageTable.Clear();
        keyMobKillers.Clear();
        totalEnemyHp = 0;
        lockDamage = false;
    }

    /// <param name="hitter">사냥꾼</param>
    /// <param name="damage">대미지</param>
    public static void AddDamage(AI hitter, int damage)
    {
        // Prevent from Update after GameOver
        if (lockDamage) {
            return;
        }

        // Creates the entry on the first hit; later hits add to it.
        var viewId = hitter.viewId;
        if (damageTable.ContainsKey(viewId)) {
            damageTable[viewId] += damage;
        }
        else {
			damageTable.Add(viewId, damage);
        }
    }
    /// <param name="hitter">사냥꾼</param>
    /// <param name="damage">대미지</param>
    public static void SetDamage(AI hitter, int damage)
    {
        // Prevent from Update after GameOver
        if (lockDamage) {
            return;
        }

        // Replaces any earlier total for this id instead of adding to it.
        var viewId = hitter.viewId;
        if (damageTable.ContainsKey(viewId)) {
            damageTable[viewId] = damage;
        }
        else {
			damageTable.Add(viewId, damage);
        }
    }

    /// <summary>
    /// 수집되지 않은 파트너의 대미지 초기화
    /// </summary>
    public static void CheckDamage(List<AI> heroList)
    {
        if (heroList == null) {
            return;
        }

        foreach (var it in heroList) {
            if (it == null) {
                continue;
            }

            var viewId = it.viewId;
            // Zero entries make heroes who dealt no damage appear in the abuse logs. They never
            // lower another hero's rank, because only strictly higher damage counts.
            if (damageTable.ContainsKey(viewId) == false) {
                damageTable.Add(viewId, 0);
            }
		}
    }

    public static int GetTotalDamage()
    {
        int total = 0;
        // Plain int sum of all entries, including zero entries from CheckDamage.
        foreach (var pair in damageTable) {
            total += pair.Value;
        }

        return total;
    }

    public static void AddKeyMobMaxHp(Monster.MonNetworkView view)
    {
        if (view == null) {
            return;
        }

        if (view.netAi == null) {
            return;
        }

        // Only key mobs that are scene objects and have a status are counted. Each qualifying call
        // adds its MaxHp again, so the same view must be passed only once.
        if (view.isSceneObject == false) {
            return;
        }

        if (view.netAi.IsMob() == false) {
            return;
        }

        if (view.netAi.status == null) {
            return;
        }

        if (view.isKeyMob == false) {
            return;
        }

        totalEnemyHp += view.netAi.status.MaxHp;
    }

    public static void AddKeyMobKiller(Monster.NetworkPlayer killer, Monster.MonNetworkView view)
    {
        if (killer == null) {
            return;
        }

        if (view == null) {
            return;
        }

        if (view.isKeyMob == false) {
            return;
        }

        // List.Contains keeps the list distinct, so a player who kills several key mobs is listed
        // once.
        if (keyMobKillers.Contains(killer) == false) {
            keyMobKillers.Add(killer);
        }
    }


    #region ANTI_ABUSING

    public static void CollectAbusingForObjectDead(Monster.NetworkPlayer reporter, Monster.NetworkPlayer abuser, Monster.MonNetworkView view)
    {
        // The ids stay 0 when the reporter or abuser is null, and the checks below still run with
        // that 0.
        ulong uID = 0;
        ulong tID = 0;
        var type = Monster.AbusingType.None;
		int penalty = 20;

        var tAi = view != null ? view.netAi : null;
        if (reporter != null) {
            uID = reporter.userId;
        }

        if (abuser != null) {
            tID = abuser.userId;
        }

        if (view == null) {
            return;
        }

        if (view.isKeyMob == false) {
            return;
        }

        if (tAi == null) {
            return;
        }

        // The object is checked only when the named abuser owns it. A null abuser therefore
        // matches only an owner id of 0.
        if (tAi.ownerUid != tID) {
            return;
        }

        // Native App을 사용한 Health 조작에 대비
        float hp = tAi.GetHP();
		float maxHp = tAi.status.MaxHp;
        // Flags a death reported while the object still had more than 3% of its MaxHp. With MaxHp
        // 10000 the limit is 300, so HP 301 is suspicious and 300 is not.
        if (hp > maxHp * 0.03f) {
            type = Monster.AbusingType.SuspiciousObjectDead;
        }

        // 의심스러운 로그
        if (type != Monster.AbusingType.None) {
            var builder = new NMLogBuilder();

            builder.AddNow();                           // now
            builder.AddInt("type", (int)type);
            builder.AddInt("stage", LevelPlayData.StageIndex);  // stage
            builder.AddInt("penalty", penalty);         // penalty
            builder.AddLong("uID", (long)uID);          // reporter
            builder.AddLong("tID", (long)tID);          // abuser
            builder.AddString("eAiName", tAi.name);
            builder.AddInt("eAiMaxHp", tAi.status.MaxHp);
            builder.AddInt("eAiHp", tAi.GetHP());
            builder.AddString("reason", "object is dead when hp > 0");

            // Key Mob 대미지 참여자 추가
            int mercCount = 0;
            // Lists every damage table entry whose AI can still be found. The suffix counter
            // advances only for those entries, so the keys run 0, 1, 2 without gaps.
            foreach (var pair in damageTable) {
                int viewId = pair.Key;
                AI mercAi = LevelManager.Instance.FindNetAIWithViewId(viewId);
                if (mercAi == null) {
                    continue;
                }

                int damage = pair.Value;
                builder.AddLong("sOwnerUid_" + mercCount, (long)mercAi.ownerUid);
                builder.AddInt("sDmg_" + mercCount, damage);

                MyHeroInfo heroInfo = mercAi.GetHeroInfo();
                if (heroInfo != null) {
                    builder.AddInt("sAiId_" + mercCount, heroInfo.HeroId);
                }

                mercCount++;
            }

            var log = builder.Build();
            Debug.LogError("[ABUSING] " + log, LogFilter.SYSTEM);

            // The report carries the same log text that was written to the error log,
            // Base64-encoded.
            AbusingReportSystem.PushAbusingReport(uID, tID, type, penalty, CryptUtil.Base64Encode(log));
        }
    }

    public static void CollectAbusingForGameOver(Monster.NetworkPlayer reporter)
    {
        ulong uID = 0;
        var type = Monster.AbusingType.None;
        int penalty = 5;

        // 숨겨진 Object는 TotalEnemyHp에서 제외된다. 100%를 초과할 수 있으므로 80%를 기준으로 잡는다.
        if (reporter != null) {
            uID = reporter.userId;
        }

        int totalDamage = GetTotalDamage();
        // Flags the run when total damage falls below 80% of the recorded key mob HP. With
        // totalEnemyHp 50000 the limit is 40000, so a total of 39999 is suspicious. With no key
        // mob HP recorded, a non-negative total is never flagged.
        if (totalDamage < totalEnemyHp * 0.8f) {
            type = Monster.AbusingType.SuspiciousTotalDamage;
        }

        // 의심스러운 로그
        if (type != Monster.AbusingType.None) {
            // Sends one report per recorded key mob killer. With no killers nothing is sent even
            // when the check fails, and a null entry is reported with abuser id 0.
            foreach (var comrade in keyMobKillers) {
                ulong tID = 0;
                if (comrade != null) {
                    tID = comrade.userId;
                }


                var builder = new NMLogBuilder();

                builder.AddNow();                           // now
                builder.AddInt("type", (int)type);
                builder.AddInt("stage", LevelPlayData.StageIndex);  // stage
                builder.AddInt("penalty", penalty);         // penalty
                builder.AddLong("uID", (long)uID);          // reporter
                builder.AddLong("tID", (long)tID);          // abuser
                builder.AddInt("sTotalEnemyHp", totalEnemyHp);
                builder.AddInt("sTotalDmg", totalDamage);
                builder.AddString("reason", "sTotalDmg < sTotalEnemyHp * 80%");

                // Key Mob 대미지 참여자 추가
                int mercCount = 0;
                foreach (var pair in damageTable) {
                    int viewId = pair.Key;
                    AI mercAi = LevelManager.Instance.FindNetAIWithViewId(viewId);
                    if (mercAi == null) {
                        continue;
                    }

                    int damage = pair.Value;
                    builder.AddLong("sOwnerUid_" + mercCount, (long)mercAi.ownerUid);
                    builder.AddInt("sDmg_" + mercCount, damage);

                    MyHeroInfo heroInfo = mercAi.GetHeroInfo();
                    if (heroInfo != null) {
                        StatusData bestStatus = null;
                        float bestCriticalRate = 0f;
                        // Max damage in this log is computed as for a critical hit.
                        int maxDamage = StatusData.GetHeroMaxDamage(
                            heroInfo.Level, heroInfo.AwakenGrade, heroInfo.Data, true, ref bestStatus, ref bestCriticalRate);

                        builder.AddInt("sAiId_" + mercCount, heroInfo.HeroId);
                        builder.AddInt("sAiGr_" + mercCount, heroInfo.Grade);
                        builder.AddInt("sAiAw_" + mercCount, heroInfo.AwakenGrade);
                        builder.AddInt("sAiLv_" + mercCount, heroInfo.Level);
                        builder.AddInt("sAiAtk_P_" + mercCount, mercAi.status.AtkPhysic);
                        builder.AddInt("sAiAtk_E_" + mercCount, mercAi.status.AtkEnergy);
                        builder.AddInt("sAiMaxDmg_" + mercCount, maxDamage);
                    }

                    mercCount++;
                }

                var log = builder.Build();
                Debug.LogError("[ABUSING] " + log, LogFilter.SYSTEM);

                AbusingReportSystem.PushAbusingReport(uID, tID, type, penalty, CryptUtil.Base64Encode(log));
            }
        }
    }

    public static void CollectAbusingForGiveDamage(Monster.NetworkPlayer reporter, Monster.MonNetworkView view, int damage, bool critical)
    {
        ulong uID = 0;
        var type = Monster.AbusingType.None;
        int penalty = 10;

        if (reporter != null) {
            uID = reporter.userId;
        }


		if (view == null) {
			return;
		}

		// The checked object must be an AI with hero info; any other object returns without a
		// check.
		AI tAi = view.netAi;
		if (tAi == null) {
			return;
		}

		MyHeroInfo heroInfo = tAi.GetHeroInfo();
		if (heroInfo == null) {
			return;
		}

		// Cheat used for LevelUp, Grade, Awaken
        StatusData bestStatus = null;
        float bestCriticalRate = 0f;
        // The hero's level, awaken grade and data give the expected ceiling, computed for a
        // critical hit only when this hit was one.
        int maxDamage = StatusData.GetHeroMaxDamage(
            heroInfo.Level, heroInfo.AwakenGrade, heroInfo.Data, critical, ref bestStatus, ref bestCriticalRate);

        // Allows up to 2.2 times the ceiling, truncated to int. A maxDamage of 1000 gives 2200, so
        // 2201 is flagged; a maxDamage of 1001 gives 2202.
        if (damage > (int)(maxDamage * 2.2f)) {
            type = Monster.AbusingType.SuspiciousDamage;
        }

        // 의심스러운 로그
        if (type != Monster.AbusingType.None) {
            var builder = new NMLogBuilder();

            builder.AddNow();                           // now
            builder.AddInt("type", (int)type);
            builder.AddInt("stage", LevelPlayData.StageIndex);  // stage
            builder.AddInt("penalty", penalty);         // penalty
            builder.AddLong("uID", (long)uID);          // reporter
            // The abuser id is the owner of the checked view, not a passed-in player.
            builder.AddLong("tID", (long)view.ownerUid); // abuser
            builder.AddInt("tAiId", heroInfo.HeroId);
            builder.AddInt("tAiGr", heroInfo.Grade);
            builder.AddInt("tAiAw", heroInfo.AwakenGrade);
            builder.AddInt("tAiLv", heroInfo.Level);
            builder.AddInt("tAiAtk_P", tAi.status.AtkPhysic);
            builder.AddInt("tAiAtk_E", tAi.status.AtkEnergy);
            builder.AddInt("tCri", critical ? 1 : 0);
            builder.AddInt("tDmg", damage);
            builder.AddInt("tMaxDmg", maxDamage);
            builder.AddString("reason", "damage > maxDamage");

            var log = builder.Build();
            Debug.LogError("[ABUSING] " + log, LogFilter.SYSTEM);

            AbusingReportSystem.PushAbusingReport(uID, view.ownerUid, type, penalty, CryptUtil.Base64Encode(log));
        }
    }

    #endregion // ANTI_ABUSING
}
