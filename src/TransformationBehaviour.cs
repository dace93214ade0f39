/*
 * Static helpers switch a character between its original AI and a separately created transformed
 * AI. OnCreateTransformHero builds the transformed AI and links the pair through transformInfo:
 * the origin's info holds transformAI and the transformed AI's info holds originAI. Begin and End
 * ask LevelManager.TagPlayer to swap the pair, calling Play before Begin's request and Stop before
 * End's, and undoing that call if the request is refused. Stop and InactiveTargetAI revert without
 * tagging, while SynchronizeStatus copies level and HP between linked AIs.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>AI 변신 정보</summary>
public class TransformationBehaviour
{
    /// <summary>
    /// Scans active slots on the AI's own side (enemy or ally) for this AI; an AI not found in any
    /// slot is reported as slot 0.
    /// </summary>
    private static int GetSlot(AI ai) {
        for (int i = 0, total = LevelManager.Instance.numActiveSlot; i < total; ++i)
            if (ai == LevelManager.Instance.GetSlotAI(i, ai.IsEnemy()))
                return i;

        return 0;
    }

    public static void Begin(AI ai, float duration)
    {
        // Begin runs only on an origin AI that has a transform target, is not already running, is
        // active and alive, and is not remotely controlled.
        if (ai.transformInfo == null || ai.transformInfo.isRunning || ai.transformInfo.transformAI == null || !ai.GetRootGameObject().activeSelf || ai.IsDead() || ai.isRemote)
            return;

        // Play is called before the tag request; if TagPlayer returns false, the Stop call below
        // reverts it.
        ai.transformInfo.Play();
        if (LevelManager.Instance.TagPlayer(HERO_SWITCH.ByTransformationBegin, GetSlot(ai), ai.IsEnemy(), 0, ai, ai.transformInfo.transformAI, duration)) {
            // Stored on the origin's info; ActiveNewHero later reads it as the TransformEnd
            // ability duration.
            ai.transformInfo.duration = duration;
            // OnCreateTransformHero reads this flag to decide whether a FriendTransform object
            // starts active.
            if (ai.IsSummonFriend() && LevelManager.Instance.summoners.isFriendSummonPlaying)
                LevelManager.Instance.summoners.isFriendTransforming = true;
            return;
        }

        ai.transformInfo.Stop();
    }

    public static bool End(AI ai)
    {
        // End is called on the transformed AI: it needs an originAI whose own info is still
        // running.
        if (ai.transformInfo == null || ai.transformInfo.originAI == null || !ai.transformInfo.originAI.transformInfo.isRunning || !ai.GetRootGameObject().activeSelf || ai.IsDead() || ai.isRemote)
            return false;

        // While a skill is in use, End defers itself by retrying from onResetSkill and returns
        // false; the handler is cleared below once the end proceeds.
        if (ai.skillManager.IsUsingSkill()) {
            ai.skillManager.onResetSkill = delegate() {
                End(ai);
            };
            return false;
        }

        // Mirrors Begin: Stop before tagging, Play again if TagPlayer refuses. Both paths return
        // true because the end was not deferred.
        ai.transformInfo.Stop();
        ai.targetObject.SetNull();
        ai.skillManager.onResetSkill = null;
        if (LevelManager.Instance.TagPlayer(HERO_SWITCH.ByTransformationEnd, GetSlot(ai), ai.IsEnemy(), 0, ai, ai.transformInfo.originAI, 0f)) {
            if (ai.IsSummonFriend() && LevelManager.Instance.summoners.isFriendSummonPlaying)
                LevelManager.Instance.summoners.isFriendTransforming = false;
            return true;
        }

        ai.transformInfo.Play();
        return true;
    }

    /// <summary>
    /// Reverts immediately without TagPlayer. Called with a transformed AI, it deactivates that AI
    /// and replaces the caller's reference with the origin; called with a friend summon origin, it
    /// hides transformAI and moves the origin to its spot.
    /// </summary>
    public static void Stop(ref AI ai)
    {
        TransformationInfo info = ai.transformInfo;

        if (info == null)
            return;

        if (info.originAI != null) {
            info.Stop();
            info.originAI.SetPosition(ai.GetPosition());
            info.originAI.transform.rotation = ai.transform.rotation;
            ai.GotoIdleState(false);
            ai.SetInActiveForPlay();
            // Network control moves to the origin before the reference is switched, since ai still
            // refers to the transformed AI here.
            ai.ChangeNetworkController(info.originAI);
            ai = info.originAI;
            ai.GetRootGameObject().SetActive(true);
            ai.StopAni();
            ai.GotoIdleState(false);
            if (ai.IsPlayerOrEnemy()) {
                // Only the local player's own slot rebinds camera, audio listener and HUD to the
                // origin; in chaotic multiplayer another player's tag button is refreshed instead.
                if (ai.isMineSlot) {
                    LevelManager.Instance.SetActiveHeroAI(ai);
                    PlayerTargetCamera.Instance.TargetObject = ai.GetRootGameObject();
                    LevelManager.Instance.AttachAudioListener(true);
                    HUDManager.Instance.SetupPlayer(ai);
                } else if (LevelPlayData.isChaoticMulti()) {
                    LevelUIManager.Instance.UpdateMultiTagButton(ai);
                }
            }
        }
        else if (info.transformAI != null && ai.IsSummonFriend()) {
            info.Stop();
            if (info.transformAI != null) {
                info.transformAI.SetInActiveForPlay();
                ai.SetPosition(info.transformAI.GetPosition());
            }
        }
    }

    /// <summary>
    /// If targetAI is a transformed AI whose origin is not tagAI, silently reverts it, copies level
    /// and HP to the origin, replaces the caller's reference and returns true; otherwise leaves
    /// targetAI unchanged and returns false.
    /// </summary>
    public static bool InactiveTargetAI(ref AI targetAI, AI tagAI)
    {
        TransformationInfo transformationInfo = targetAI.transformInfo;

        //대상 변신 정보 확인
        if (transformationInfo != null && transformationInfo.originAI != null && transformationInfo.originAI != tagAI)
        {
            transformationInfo.Stop();
            targetAI.SetInActiveForPlay();

            AI transform_origin_ai = transformationInfo.originAI;
            transform_origin_ai.SetPosition(targetAI.GetPosition());
            transform_origin_ai.transform.rotation = targetAI.transform.rotation;

            targetAI.ChangeNetworkController(transform_origin_ai);
            SynchronizeStatus(targetAI, transform_origin_ai);

            targetAI = transform_origin_ai; //타겟을 원본으로 바꿔줌
            return true;
        }

        return false;
    }

    public static void SynchronizeStatus(AI oldHero, AI newHero)
    {
        // Copies only between AIs linked as origin and transform in either direction; both need a
        // transformInfo.
        if (newHero.transformInfo != null && oldHero.transformInfo != null && (
            newHero.transformInfo.originAI == oldHero ||
            newHero.transformInfo.transformAI == oldHero ||
            oldHero.transformInfo.originAI == newHero ||
            oldHero.transformInfo.transformAI == newHero))
        {
            // ResetStatus runs only when levels differ; HP is copied either way.
            if (newHero.status.level != oldHero.status.level)
                newHero.ResetStatus(oldHero.status.level);
            newHero.SetHP(oldHero.GetHP(), false);
            newHero.waitDeadPacket = false;
        }
    }

    public static void ActiveNewHero(AI oldHero, AI newHero)
    {
        // Applies only to the transformed side; a startSkillId of 0 means no opening skill.
        if (newHero.transformInfo != null && newHero.transformInfo.originAI != null) {
            if (newHero.transformInfo.data.startSkillId > 0)
                newHero.UseSkillWithSkillId(newHero.transformInfo.data.startSkillId);

            // Duration comes from oldHero's info, the origin where Begin stored it.
            Ability.Apply(newHero, ABILITY.TransformEnd, 0f, 0f, 0f, oldHero.transformInfo.duration, false, true, false, SKILL_KIND.Normal);
        }
    }

    public static AI OnCreateTransformHero(AI owner, PartyIndex.TYPE partyIndex, HeroData heroData, int heroLevel, GameObject startPointObj, NetworkController netCtrl = null)
    {
        // Returns null when heroData has no transform data or its asset bundle fails to load.
        TransformData transformData = TransformData.Find(heroData);

        if (transformData == null)
            return null;

        if (!LevelLoader.Instance.LoadBundleWithCharacterId(transformData.heroId)) {
            Debug.LogError("transformData Load bundle failed, transform heroId = " + transformData.heroId + ", ownerHeroId = " + heroData.heroId, LogFilter.SYSTEM);
            return null;
        }

        int transformHeroId = HeroData.GenerateHeroId(transformData.heroId, heroData.grade);
        TransformationInfo transformationInfo = new TransformationInfo();
        transformationInfo.data = transformData;
        transformationInfo.originAI = owner;
        // The new AI gets an info pointing back to owner, while owner's existing transformInfo is
        // replaced by one pointing forward to the new AI.
        GameObject playerObj = LevelLoader.Instance.CreatePlayer(owner.characterType, transformHeroId, heroLevel, startPointObj, partyIndex, netCtrl, transformationInfo);
        AI transformAI = playerObj.GetComponentInChildren<AI>();
        owner.transformInfo = new TransformationInfo();
        owner.transformInfo.data = transformData;
        owner.transformInfo.transformAI = transformAI;

        // Starting visibility: friend transforms follow isFriendTransforming; the hero in the
        // first slot resumes transformed if its saved LevelHero says so; everything else starts
        // hidden.
        if (partyIndex == PartyIndex.TYPE.FriendTransform)
            playerObj.SetActive(LevelManager.Instance.summoners.isFriendTransforming);
        else if (LevelManager.Instance.heroSlotIDList[0] == owner.characterId)
        {
            LevelHero hero = LevelPlayData.GetLevelHero(owner.characterId);

            if (hero != null && hero.transformed)
            {
                owner.transformInfo.Play();
                playerObj.SetActive(true);
                LevelManager.Instance.SetActiveHeroAI(transformAI);
            }
            else
            {
                playerObj.SetActive(false);
            }
        }
        else
        {
            playerObj.SetActive(false);
        }

        return transformAI;
    }

    public static MyHeroInfo GetHeroInfo(AI ai)
    {
        // Equal ids mean the AI is not transformed, so there is nothing to derive.
        if (ai.characterId == ai.modelId)
            return null;

        MyHeroInfo origin = ai.GetHeroInfoFromPlayer();

        if (origin != null) {
            // The copy keeps the origin's level, awaken grade and level cap but takes data and
            // skills from modelId, with parentHeroInfo linking back.
            MyHeroInfo myHeroInfo = origin.Copy(true, true, true);
            myHeroInfo.parentHeroInfo = origin;
            myHeroInfo.SetData(ai.modelId, origin.Level, origin.AwakenGrade, origin.LevelMax);
            myHeroInfo.SetSkillList(myHeroInfo.Data.skillIds);
            return myHeroInfo;
        }

        return null;
    }

    public static void OnRevival(AI ai)
    {
        // Reviving an origin also revives its transformed AI.
        if (ai.transformInfo != null && ai.transformInfo.transformAI != null)
            ai.transformInfo.transformAI.SetRevival(false, 0, true);
    }

    public static bool SetHeroHP(AI ai)
    {
        // For a transformed AI, HP is saved under characterId, the origin's record; returns false
        // so the caller handles untransformed AIs itself.
        if (ai.characterId != ai.modelId) {
            LevelPlayData.SetHeroHP(ai.characterId, ai.GetHP());
            return true;
        }

        return false;
    }
    
    //팀멤버 선정을 할 때.  AI에게 target을 넣으면 좋을만한 녀석들을 추가할 때 호출
    public static void AddTarget(AI ai, ref List<AI> targetList)
    {
        // While an origin is transformed, its transformed AI is offered as the target candidate.
        if (ai != null && ai.transformInfo != null && ai.transformInfo.isRunning)
            targetList.Add(ai.transformInfo.transformAI);
    }

    //타겟의 capability를 체크할 때. Heal/Buff 타겟 중 죽지 않은 녀석 등을 체크할 때 호출됨
    public static bool CanBeTarget(AI ai)
    {
        // An origin in a running transformation is hidden, so it is excluded as a target.
        if (ai.transformInfo != null && ai.transformInfo.isRunning)
            return false;

        return true;
    }
}
