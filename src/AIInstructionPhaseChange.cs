/*
 * Plays a phase-change skill as a cutscene. The AI's child camera copies the main camera's
 * settings, while the HUD cameras and the player camera are turned off. Heroes stop, control is
 * disabled, projectiles are destroyed and the audio listener moves to this AI. Every other active
 * hero, enemy and summon is hidden and skips damage. Update starts this once, waits for the skill
 * to end, then restores through EndInstruction; End also restores. If the skill data or the camera
 * is missing, the step finishes immediately.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIInstructionPhaseChange : AIInstructionHandler
{
    Camera camera;
    SkillInfo skillInfo;
    UICamera hudMainCamera;
    UICamera hudTextCamera;
    bool disabledMainCamera;
    bool disabledTextCamera;
    /// <summary>
    /// Holds the isNoTarget value from before the cutscene, so EndInstruction can put it back.
    /// </summary>
    bool backupIsNoTarget = false;

    // AI를 소환하는 방식으로 변경 (기존 방식은 트랜스폼을 변경해서 보여줬음 / 그래서 하이라이트가 반영되지 않았음)
    List<AI> disableCharacters = new List<AI>();

    public AIInstructionPhaseChange(AI _ai, float param, string paramString)
    {
        ai = _ai;
        SkillManager skillManager = _ai.skillManager;
        if (skillManager != null)
        {
            if (!string.IsNullOrEmpty(paramString))
            {
                // A skill name takes precedence over the numeric index in param.
                skillInfo = skillManager.GetSkillData(paramString);
            }
            else
            {
                skillInfo = skillManager.GetSkillData((int)param);
            }
        }

        // This may be null when the AI has no child camera, and then StartInstruction refuses to
        // run.
        camera = _ai.GetRootGameObject().GetComponentInChildren<Camera>();

        if (LevelUIManager.Instance != null)
        {
            hudMainCamera = LevelUIManager.Instance.hudMainCamera.GetComponentInChildren<UICamera>();
            hudTextCamera = LevelUIManager.Instance.hudTextCamera.GetComponentInChildren<UICamera>();
        }
    }

    public override bool Update()
    {
        if (!playing)
        {
            // The null checks run before any state changes, so an early false leaves nothing to
            // undo.
            if (!StartInstruction()) return true;
            playing = true;

            return false;
        }
        else
        {
            // -1 means no skill is running, so the cutscene skill has ended.
            bool isFinished = ai.skillManager.GetUsingSkillIndex() == -1;
            if (isFinished) EndInstruction();

            return isFinished;
        }
    }

    public override void End()
    {
        EndInstruction();
    }

    bool StartInstruction()
    {
        if (skillInfo == null || camera == null)
        {
            return false;
        }

        // 스킬 발동중일때는 몬스터 타격판정을 처리하지 말아야한다. (ref. AI 5150 - 10 ~ 16)
        bool isSkip = true;
        // isSkip is reused below to make every hidden character skip damage too.
        ai.SkipDamage(isSkip);

        backupIsNoTarget = ai.isNoTarget;
        ai.isNoTarget = true;

        ai.skillManager.UseSkill(skillInfo.skillIndex);

        Camera mainCamera = Camera.main;
        camera.enabled = true;
        // Copying these makes the cutscene camera draw the same layers, background and depth as
        // the main camera.
        camera.cullingMask = mainCamera.cullingMask;
        camera.clearFlags = mainCamera.clearFlags;
        camera.backgroundColor = mainCamera.backgroundColor;
        camera.depth = mainCamera.depth;

        if (hudMainCamera != null)
        {
            // The flags record which HUD cameras were turned off, so EndInstruction turns back on
            // only those.
            disabledMainCamera = true;
            hudMainCamera.enabled = false;
            hudMainCamera.cachedCamera.enabled = false;
            hudMainCamera.EnableCollision(false);
        }
        if (hudTextCamera != null)
        {
            disabledTextCamera = true;
            hudTextCamera.enabled = false;
            hudTextCamera.cachedCamera.enabled = false;
            hudTextCamera.EnableCollision(false);
        }

        LevelManager.Instance.summoners.EndSummonSummonerGroup();
        ProjectileManager.DestroyActiveProjectile();
        PlayerTargetCamera.Instance.gameObject.SetActive(false);
        LevelManager.Instance.StopAllHeroes();
        LevelManager.Instance.SetControlEnabled(false);

        if (LevelUIManager.Instance)
        {
            LevelUIManager.Instance.ShowEnemyTarget(false);
            LevelUIManager.Instance.SetMoveTarget(null, false);
        }

        LevelManager.Instance.AttachAudioListener(false);
        // The listener is detached first, then attached to this AI's root, so audio is heard from
        // this AI.
        LevelManager.Instance.AttachAudioListener(true, ai.GetRootGameObject());

        List<AI> aiList = new List<AI>();
        List<AI> heroes = LevelManager.Instance.GetHeroSlotAIList();
        if (heroes != null) aiList.AddRange(heroes);

        List<AI> mobs = LevelManager.Instance.GetEnemySlotAIList();
        if (mobs != null) aiList.AddRange(mobs);

        int tCount = aiList.Count;
        for (int i = 0; i < tCount; i++)
        {
            AI tAI = aiList[i];
            if (tAI == null) continue;

            SkillManager tSkillManager = tAI.skillManager;
            if (tSkillManager == null) continue;

            SkillSummon tSkillSummon = tSkillManager.skillSummon;
            if (tSkillSummon == null) continue;

            // Summons are appended to aiList, but the loop stops at the original count tCount.
            // Appended summons are therefore not searched for their own summons.
            tSkillSummon.AddSummonAIToList(ref aiList);
        }

        // 모든 캐릭터 off
        aiList.RemoveAll(_ai => _ai == ai);
        tCount = aiList.Count;
        for (int i = 0; i < tCount; i++)
        {
            AI tAI = aiList[i];
            if (tAI == null) continue;

            // Only active characters are hidden and recorded; inactive ones are neither touched
            // nor restored later.
            if (tAI.GetRootGameObject().activeSelf)
            {
                tAI.PlayDefaultAni(false, true);

                if (tAI.skillManager != null)
                {
                    tAI.skillManager.StopSkill();
                }

                tAI.SkipDamage(isSkip);

                tAI.enableRenderer = false;
                disableCharacters.Add(tAI);
            }
        }

        return true;
    }

    void EndInstruction()
    {
        bool isSkip = false;
        ai.SkipDamage(isSkip);

        ai.isNoTarget = backupIsNoTarget;

        // Damage skipping and isNoTarget are restored first; the rest runs only when the skill
        // data and camera exist.
        if (skillInfo == null || camera == null) return;

        camera.enabled = false;
        if (disabledMainCamera)
        {
            disabledMainCamera = false;
            hudMainCamera.enabled = true;
            hudMainCamera.cachedCamera.enabled = true;
            hudMainCamera.EnableCollision(true);
        }
        if (disabledTextCamera)
        {
            disabledTextCamera = false;
            hudTextCamera.enabled = true;
            hudTextCamera.cachedCamera.enabled = true;
            hudTextCamera.EnableCollision(true);
        }

        PlayerTargetCamera.Instance.gameObject.SetActive(true);
        // Control comes back only if the stage is not over.
        if (!LevelManager.Instance.IsStageGameOver())
        {
            LevelManager.Instance.SetControlEnabled(true);
        }

        if (LevelUIManager.Instance)
        {
            LevelUIManager.Instance.ShowEnemyTarget(true);
        }

        // Re-attaches the listener at its default place.
        LevelManager.Instance.AttachAudioListener(true);

        int tCount = disableCharacters.Count;
        for (int i = 0; i < tCount; i++)
        {
            AI tAI = disableCharacters[i];
            if (tAI != null)
            {
                tAI.SkipDamage(isSkip);
                tAI.enableRenderer = true;
            }
        }

        // Clearing the list means a second call, from Update and then End, restores nothing twice.
        disableCharacters.Clear();
    }
}
