/*
 * Keeps a spherical zone around a projectile that repeatedly applies its hit buffs to every
 * eligible AI inside the radius. After Init, each Update (outside fades and zero time scale) moves
 * the zone onto its link when following, ticks per-target timers, applies buffs to due targets,
 * then enters AIs inside the radius and exits those outside. Exit can hold a target in a cooldown
 * table so re-entry cannot restart its tick early. A static registry of live instances lets
 * TagMaintain reassign a zone from one hero to another on a hero switch.
 */
using System.Collections.Generic;
using System.Diagnostics;

public class BuffTrigger : UnityEngine.MonoBehaviour
{
  /// <summary>
  /// Per-target countdown: NextTime is decremented by frame time and the buffs are applied once it
  /// reaches zero or below.
  /// </summary>
  public class TargetData
  {
    public TargetData()
    {
    }
    public float NextTime
    {
      get; set;
    }
  }
  private HitData hitData;
  private float radius;
  private UnityEngine.Transform link;
  private bool followForLink = false;
  private bool bHitterPlayerTeam;
  private PROJECTILE_TAG_TRIGGER tagTrigger;
  /// <summary>
  /// Targets currently inside the zone, each with its own tick countdown.
  /// </summary>
  private Dictionary<AI, TargetData> targetTable = new Dictionary<AI, TargetData>();
  /// <summary>
  /// Targets that left before their tick elapsed, kept until the leftover countdown runs out so
  /// Enter rejects them meanwhile.
  /// </summary>
  private Dictionary<AI, TargetData> exitTargetTable = new Dictionary<AI, TargetData>();
  /// <summary>
  /// Scratch table of targets due this frame, filled from targetTable and emptied after processing.
  /// </summary>
  private Dictionary<AI, TargetData> processTargetTable = new Dictionary<AI, TargetData>();
  /// <summary>
  /// Every live instance, added in Awake and removed in OnDestroy, walked by TagMaintain.
  /// </summary>
  private static List<BuffTrigger> tiggerList = new List<BuffTrigger>();
  /// <summary>
  /// Seconds between applications to one target, overwritten by Init.
  /// </summary>
  private float interval = 1.0f;
  private float delay;
  private bool triggerExitRemove = true;
  private List<AI> targetAIList = new List<AI>();

  // 「ライン上に存在して」付与対象が残留する
  public bool MaintainWhenNextRound
  {
    get
    {
      // True only while the zone follows its link, the link is active and the owner is alive.
      if (followForLink && HasLink() && !IsDeadHitter())
      {
        return true;
      }
      return false;
    }
  }

  public bool tagFollow
  {
    get
    {
      // True for the Move tag types, which keep following the new hero after a tag switch.
      return tagTrigger == PROJECTILE_TAG_TRIGGER.TagMove || tagTrigger == PROJECTILE_TAG_TRIGGER.ForceTagMove || PROJECTILE_TAG_TRIGGER.AllMove == tagTrigger;
    }
  }

  /// <summary>
  /// Moves each active zone whose link is the source hero's root transform to the destination hero
  /// by replacing the owner AI and the link; whether it then follows comes from tagFollow.
  /// </summary>
  public static void TagMaintain(AI sourAI,AI destAI,HERO_SWITCH switchType)
  {
    // 不正データ対策
    if(sourAI == null  || destAI == null)
    {
      return;
    }
    // Entries whose components were destroyed compare equal to null in Unity and are dropped
    // first.
    tiggerList.RemoveAll( d => d == null);
    UnityEngine.Transform sourTrans = sourAI.GetRootGameObject().transform;
    UnityEngine.Transform destTran  = destAI.GetRootGameObject().transform;
    foreach (var item in tiggerList)
    {
      if(!EnableTagMaintain(switchType,item.tagTrigger))
      {
        continue;
      }
      if(item.link == null)
      {
        continue;
      }
      // 大本が一致しない
      if(item.link != sourTrans)
      {
        continue;
      }
      if(!item.gameObject.activeInHierarchy)
      {
        continue;
      }
      item.hitData.ai = destAI;
      item.link       = destTran;
      item.followForLink = item.tagFollow;
    }
  }
  /// <summary>
  /// TagFix and TagMove allow only manual switches, ForceTagFix and ForceTagMove only death or swap
  /// switches, AllFix and AllMove all three; any other tag type returns false.
  /// </summary>
  public static bool EnableTagMaintain(HERO_SWITCH swichType,PROJECTILE_TAG_TRIGGER tagTrigger)
  {
    if(tagTrigger == PROJECTILE_TAG_TRIGGER.TagFix
      || tagTrigger == PROJECTILE_TAG_TRIGGER.TagMove
      || tagTrigger == PROJECTILE_TAG_TRIGGER.AllFix
      || tagTrigger == PROJECTILE_TAG_TRIGGER.AllMove)
    {
      if(HERO_SWITCH.ByManual == swichType)
      {
        return true;
      }
    }
    if(tagTrigger == PROJECTILE_TAG_TRIGGER.ForceTagFix
      || tagTrigger == PROJECTILE_TAG_TRIGGER.ForceTagMove
      || tagTrigger == PROJECTILE_TAG_TRIGGER.AllFix
      || tagTrigger == PROJECTILE_TAG_TRIGGER.AllMove)
    {
      if(HERO_SWITCH.ByDead == swichType || HERO_SWITCH.BySwap == swichType)
      {
        return true;
      }
    }
    return false;
  }

  private void Awake()
  {
    tiggerList.Add(this);
  }

  private void OnDestroy()
  {
    tiggerList.Remove(this);
  }

  /// <summary>
  /// Exits every target so buffs tied to this zone are removed while the object is disabled.
  /// </summary>
  private void OnDisable()
  {
    Clear();
  }

  UnityEngine.Transform cacheTransform;
  private UnityEngine.Transform CacheTransform
  {
    get
    {
      if (cacheTransform == null)
      {
        cacheTransform = transform;
      }
      return cacheTransform;
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  /// <param name="hitData">プロジェクタイルのデータ</param>
  /// <param name="projectileData">プロジェクタイルのマスタデータ</param>
  /// <param name="link">自分を設置してくれた発動者</param>
  public void Init(HitData hitData, ProjectileData projectileData, UnityEngine.Transform link)
  {
    // Cleared first so a failed copy leaves hitData null, which IsLinkActive reads as inactive.
    this.hitData = null;
    if (hitData == null) return;
    hitData.CopyTo(ref this.hitData, true);
    if (this.hitData == null) return;
    radius = projectileData.range;
    followForLink = projectileData.isTriggerChase;
    this.link = link;

    triggerExitRemove = projectileData.triggerExitRemove;
    delay = projectileData.triggerDelay;

    tagTrigger = projectileData.tagTrigger;

    if (this.hitData.hitBuffList != null)
    {
      for (int i = 0, iCnt = this.hitData.hitBuffList.Count; i < iCnt; ++i)
      {
        HitBuffInfo hitBuffInfo = this.hitData.hitBuffList[i];
        // Tagging each buff with this GameObject lets Exit remove exactly these buffs through
        // RemoveBuffFromTrigger.
        hitBuffInfo.trigger = gameObject;
        hitBuffInfo.KeepWhenTagging = false;
        hitBuffInfo.IsTeamBuff = false;
        if (triggerExitRemove)
        {
          hitBuffInfo.isPersist = true;
        }
        // With several buffs the interval ends up as the Tick of the last entry.
        interval = hitBuffInfo.Tick;
      }
    }
    // Owner team at setup, compared with each target's team when the hit type is All.
    bHitterPlayerTeam = this.hitData.ai != null ? this.hitData.ai.IsPlayerTeam() : false;
  }

  /// <summary>
  /// 初期化
  /// </summary>
  public void Clear()
  {
    // With no tracked targets this returns before clearing exitTargetTable, so pending cooldowns
    // survive.
    if (targetTable.Count == 0) return;

    // Keys are copied because Exit removes entries from targetTable during the loop.
    List<AI> exitAIlist = new List<AI>(targetTable.Keys);
    foreach (AI ai in exitAIlist)
    {
      Exit(ai);
    }

    exitTargetTable.Clear();
  }

  private void ApplyTriggerBuff(HitBuffInfo hitBuffInfo, HitData hitData, AI hitterAI,int stackCount)
  {
    hitBuffInfo.stackCount = stackCount;

    if (hitData.targetHitType == TARGET_HITTYPE.All)
    {
      bool bIsDebuff = hitBuffInfo.IsDebuff();
      bool bHitterPlayerTeam = hitterAI.IsPlayerTeam();
                  // 逆P&味方 or P&敵の関係なら
      var teamhit = this.bHitterPlayerTeam == bHitterPlayerTeam;
      if (bIsDebuff && teamhit)
      {
        return;
      }
                  // P&味方 or 逆P&敵の関係なら
      else if (!bIsDebuff && !teamhit)
      {
        return;
      }
    }

    // An immune target shows the immunity text and gets nothing from this buff.
    ABILITY ret = hitterAI.isImmuneWithAbilityId(hitBuffInfo.Type);
    if (ret != ABILITY.NONE)
    {
      hitterAI.hudText.Immune(hitterAI.IsMyOrPvPPlayer(), ret);
      return; // カットインで無効化表現する
    }

    // Damage over time is computed once here from owner and target status and stored in
    // TempParam1; with a dead owner the calculation is skipped.
    if (hitBuffInfo.IsDot() && !IsDeadHitter())
    {
      // 時間で与ダメが変動するバフはスタックアウトしてから再付与するため、ここで計算する
      DamageResult dr = BattleFormula.GetDamageByDot(hitData.ai.status,
        hitterAI.status, hitData, hitBuffInfo.Type, hitBuffInfo.Param1);
      if (dr.ignoredByAttackType)
      {
        // DamageResult で"ignoreDamageByAttackType"が返るのはhitter側で属性チェックした時だけ
        // (isTarget==falseの計算をしていないため)
        hitterAI.hudText.IgnoreDamageByAttackType(
          hitterAI.IsMyOrPvPPlayer(),
          hitterAI.status.ignoreAttackType);
        return;
      }
      hitBuffInfo.TempParam1 = dr.damage;
    }

    // debuff
    hitterAI.buffManager.AddBuff(hitBuffInfo, true, true);
  }

  private void ProcessTriggerBuff(AI ai, TargetData data)
  {
    if (ai == null) return;
    if (ai.IsDead()) return;
    // With AllExceptForMe the owner never gets buffs from its own zone.
    if (hitData.targetHitType == TARGET_HITTYPE.AllExceptForMe)
    {
      if (hitData.ai == ai)
      {
        return;
      }
    }
    // 配列チェック
    if (hitData.hitBuffList != null)
    {
      SkillInfo siInfo = hitData.GetCurrentSkillInfo();
      if (siInfo == null)
      {
        // Returning before NextTime is advanced keeps the target due, so it is retried next frame.
        return;
      }
      int iLenth = hitData.hitBuffList.Count;

      // Each apply call receives a buff index and stack count; the buff, debuff and all-type
      // routines are tried in that order until one reports it handled the list.
      AI.ApplyAbilibyDelegate func = (int index, int stackCount) => ApplyTriggerBuff(hitData.hitBuffList[index], hitData, ai, stackCount);
      if (!ai.ApplyAbilityBuffType(hitData, siInfo, iLenth, func))
      {
        if (!ai.ApplyAbilityDebuffType(hitData, siInfo, iLenth, func))
        {
          ai.ApplyAbilityWithAll(iLenth, func);
        }
      }
    }
    // Adding rather than assigning carries any overshoot: NextTime -0.02 plus an interval of 1.0
    // gives 0.98.
    data.NextTime += interval;
  }

  private bool IsLinkActive()
  {
    if (null == link)
    {
      return false;
    }
    if (hitData == null)
    {
      return false;
    }
    return link.gameObject.activeSelf;
  }

  private bool HasLink()
  {
    bool bActive = true;
    // True when the link exists and its GameObject is active itself; unlike IsLinkActive it
    // ignores hitData.
    return link == null ? false : bActive == link.gameObject.activeSelf;
  }

  private bool IsDeadHitter()
  {
    if (hitData.ai == null || hitData.ai.IsDead())  // ここの判定は仕方ない。アクティブ属性以外にmWaitTimeという時刻管理がある。別GOで再利用されたら誰もActiveにしてくれない
    {
      return true;
    }
    return false;
  }

  private void Update()
  {
    // フェードイン・アウト中もみなし中も継続する
    // contens_bug 4733ポーズ中 もみなしは演出が進む, ゲームオーバー時やチュートリアルフェードアウト時は止める
    if (LevelUIManager.IsFading())
    {
      return;
    }
    if (LevelManager.IsTimeScaleZero())
    {
      return;
    }

    // ゲームオーバー演出
    if (LevelManager.Instance.IsStageGameOver() && IsDeadHitter())
    {
      // ヒットバフのトリガーを解除
      Clear();
      // 弾消滅
      DestroyProjectile();
      return;
    }

    if (!IsLinkActive())
    {
      Clear();
      if (followForLink)
      {
        // A following zone is destroyed when its link is gone or its owner is dead; otherwise it
        // applies nothing until the link is active again.
        if (!HasLink() || IsDeadHitter())
        {
          DestroyProjectile();
        }
      }
      return;
    }
    if (followForLink && link != null)
    {
      transform.position = link.position;
    }

    {
      // Due targets are gathered into processTargetTable and processed after this loop.
      var it = targetTable.GetEnumerator();
      while (it.MoveNext())
      {
        TargetData data = it.Current.Value;
        if (data == null)
        {
          continue;
        }
        data.NextTime -= UnityEngine.Time.deltaTime;
        if (data.NextTime <= 0)
        {
          processTargetTable.Add(it.Current.Key, data);
        }
      }
    }

    if (processTargetTable.Count > 0)
    {
      var it = processTargetTable.GetEnumerator();
      while (it.MoveNext())
      {
        ProcessTriggerBuff(it.Current.Key, it.Current.Value);
      }
      processTargetTable.Clear();
    }

    if (exitTargetTable.Count > 0)
    {
      // Keys are copied because entries are removed from exitTargetTable inside the loop.
      List<AI> ai = new List<AI>(exitTargetTable.Keys);
      foreach (AI item in ai)
      {
        TargetData data = exitTargetTable[item];
        if (data == null)
        {
          continue;
        }
        data.NextTime -= UnityEngine.Time.deltaTime;
        if (data.NextTime <= 0)
        {
          exitTargetTable.Remove(item);
        }
      }
    }
    // Candidates are refilled each frame; an AI not in the list is not touched by this loop.
    LevelManager.Instance.GetTargetAIList(hitData.ai, hitData.targetHitType, ref targetAIList);
    for (int i = 0; i < targetAIList.Count; ++i)
    {
      AI ai = targetAIList[i];
      if (ai == null)
      {
        continue;
      }
      // ギミックはバフ効果をつけない
      if (ai.IsGimmick())
      {
        continue;
      }
      // Squared distances avoid a square root: radius 3 gives 9, so a target 2.9 away (8.41)
      // enters.
      float distSq = (CacheTransform.position - ai.GetPosition()).sqrMagnitude;
      if (distSq <= (radius * radius) && !ai.IsDead())
      {
        Enter(ai);
      }
      else
      {
        Exit(ai);
      }
    }
  }

  private void Enter(AI ai)
  {
    if(targetTable.ContainsKey(ai))
    {
      return;
    }
    // 非アクティブ中のステージジンガアイテムと同じ位置に出現した際に誤って照射判定する現象を抑止する
    if (!ai.GetRootGameObject().activeSelf)
    {
      return;
    }

    // A target still cooling down from an earlier exit cannot re-enter until its countdown ends.
    if (exitTargetTable.ContainsKey(ai))
    {
      return;
    }
    if (!ai.CanBeTarget(true, false))
    {
      return;
    }
    // With a delay the first application waits delay seconds; without one the buffs apply at once
    // and the countdown starts at the interval.
    if (delay > 0.0f)
    {
      TargetData data = new TargetData()
      {
        NextTime = delay
      };
      targetTable.Add(ai, data);
    }
    else
    {
      // 通常はここを通る。照射
      TargetData data = new TargetData()
      {
        NextTime = 0.0f
      };

      targetTable.Add(ai, data);

      ProcessTriggerBuff(ai, data);
    }
    ai.BuffTriggerEnter(this);
  }

  public void Exit(AI ai)
  {
    if (!targetTable.ContainsKey(ai))
    {
      return;
    }
    TargetData data = targetTable[ai];
    targetTable.Remove(ai);
    if (data == null)
    {
      return;
    }
    // Only undelayed zones keep a cooldown: leaving 0.3 s after a tick with interval 1.0 blocks
    // re-entry for 0.7 s.
    if (data.NextTime > 0.0f && delay <= 0.0f)
    {
      exitTargetTable.Add(ai, data);
    }
    if (triggerExitRemove)
    {
      // Buffs tagged with this GameObject in Init are stripped when the target leaves.
      ai.buffManager.RemoveBuffFromTrigger(gameObject);
    }
    ai.BuffTriggerExit(this);
  }

  // UnityEditorのみ呼び出される
  [Conditional("UNITY_EDITOR")]
  private void OnDrawGizmos()
  {
    if (IsLinkActive())
    {
      UnityEngine.Gizmos.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 0.5f);
      UnityEngine.Gizmos.DrawSphere(CacheTransform.position, radius);
    }
  }

  // ネクストラウンドで残存判定に使う
  public Projectile GetProjectileForStoreNextRound()
  {
    if( !IsLinkActive())
    {
      return null;
    }
    Projectile prj =  gameObject.GetComponent<Projectile>();
    if( prj != null)
    {
      if (prj.IsState(Projectile.STATE.MOVING) || prj.IsState(Projectile.STATE.HIT))
      {
        // ネクストラウンドの最推奨マージン。本来は1.0fとかを足すのがいいが、
        // ユニットパワーダウンバフが落ちる直前に残留してしまうと下がった状態で2st始まる
        if( prj.DestroyTime > 0.1f)
        {
          return prj;
        }
      }
    }

    return null;
  }

  private void DestroyProjectile()
  {
    Projectile prj =  gameObject.GetComponent<Projectile>();
    if( prj != null)
    {
      prj.SetState( Projectile.STATE.DESTROY);
    }
  }
}
