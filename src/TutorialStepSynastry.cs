/*
 * Plays a two-part synastry animation once the boss HP bar is linked to an AI, pausing the UI and
 * locking control around it. WAIT_BOSS_HP_BAR pauses and starts the first playback. WAIT_1_SECOND
 * waits for that playback to stop. SHOT_USER_UI holds for duration seconds of real time and then
 * replays the animation. WAIT_ANIM_END shows the touch mark once it stops. A click during the
 * animations speeds up the hold once; a click after they end unpauses, restores control and moves
 * to FINISH, where Update returns true.
 */
using UnityEngine;

public class TutorialStepSynastry : TutorialStep
{
    float timeStamp_ = 0;
    bool isfirstSynastryAnimEnd = false;
    bool isSkip = false;
    /// <summary>
    /// Cleared when the first playback starts and set again when the second one stops; OnClick uses
    /// it to choose between skipping and closing.
    /// </summary>
    bool isSynastryAnimEnd = true;
    /// <summary>
    /// Multiplier on real time in SHOT_USER_UI; after a skip it is 100, so the 2-second hold passes
    /// in about 0.02 seconds.
    /// </summary>
    float skipSpeed = 1;

    public TutorialStepSynastry()
    {
    }

    public override void Begin()
    {
        duration = 2;//2초간 대기 
    }

    public override void OnClick(int opt = 0)
    {
        // The first click during the animation only speeds it up; isSkip keeps later clicks from
        // taking this branch again.
        if (!isSynastryAnimEnd && !isSkip)
        {
            skipSpeed = 100;
            isSkip = true;
            return;
        }

        if (ui.synastry.IsPlaying() == false && isSynastryAnimEnd == true)
        {
            ui.Pause(false);
            // 스킵 처리를 하던, 중단을 시키던, 모든 처리가 끝나면 화면 터치를 꺼줘야 한다.
            ui.screenTouchMark.SetActive(false);
            ui.synastry.SetActive(false);
            ui.LockScreen(false);
            ui.SetControlEnable(true);
            NextStep(TUTORIAL_STEP_SYNASTRY.FINISH);
        }
    }

    public override bool Update()
    {
        switch (step)
        {
            case TUTORIAL_STEP_SYNASTRY.WAIT_BOSS_HP_BAR:
                if (LevelUIManager.Instance.bossHPBar.IsLinkedAI())
                {
                    isSynastryAnimEnd = false;
                    NextStep(TUTORIAL_STEP_SYNASTRY.WAIT_1_SECOND);
                    ui.Pause(true);
                    ui.synastry.SetActive(true);
                    ui.synastry.PlayAnimation();
                    ui.SetControlEnable(false);
                    ui.LockScreen (true);
                    Hero.skillManager.CancelSkill();
                    Hero.StopNavMeshAgent();
                    Hero.PlayDefaultAni(true);
                }
                break;

            case TUTORIAL_STEP_SYNASTRY.WAIT_1_SECOND:
                if (ui.synastry.IsPlaying() == false && isfirstSynastryAnimEnd == false)
                {
                    isfirstSynastryAnimEnd = true;
                    elapsed = 0;
                    // The hold is measured with realtimeSinceStartup rather than Time.deltaTime,
                    // so it counts wall-clock time regardless of time scale.
                    timeStamp_ = Time.realtimeSinceStartup; 
                    NextStep(TUTORIAL_STEP_SYNASTRY.SHOT_USER_UI);
                }
                break;


            case TUTORIAL_STEP_SYNASTRY.SHOT_USER_UI:
                // Each frame adds its real-time delta times skipSpeed: at 0.016 s per frame,
                // elapsed passes 2 after about 125 frames, but with skipSpeed 100 each frame adds
                // 1.6, so two frames suffice.
                elapsed += (Time.realtimeSinceStartup - timeStamp_) * skipSpeed;
                if (elapsed > duration)
                {
                    NextStep(TUTORIAL_STEP_SYNASTRY.WAIT_ANIM_END);
                    elapsed = 0;
                    ui.synastry.PlayAnimation();
                }
                else
                {
                    // Resetting the timestamp every frame makes the next delta cover only one
                    // frame.
                    timeStamp_ = Time.realtimeSinceStartup;
                }
                break;

            case TUTORIAL_STEP_SYNASTRY.WAIT_ANIM_END:
                if (ui.synastry.IsPlaying() == false)
                {
                    isSynastryAnimEnd = true;
                    // These are set every frame while waiting here, until a click moves the step
                    // to FINISH.
                    ui.screenTouchMark.SetActive(true);
                }
                break;

            case TUTORIAL_STEP_SYNASTRY.FINISH:
                return true;
        }
        return false;
    }

    public override void End()
    {
        base.End();
    }
}
