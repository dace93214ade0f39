/*
 * Keeps the union skill tooltip and button flicker in step with whether game time is running, and
 * finishes once every monster in the round is dead. While the time scale is zero or less, Update
 * hides the tooltip and flicker, and it shows them again when time resumes. This continues until
 * OnClick with option 4 marks the tutorial part done and removes the union tutorial button. The
 * monster check starts only after elapsed passes one second. End clears the tooltip and button if
 * the union button is still registered as a tutorial button.
 */
using UnityEngine;

public class TutorialStepAllMobDeadForUnionSkill : TutorialStep
{
    /// <summary>
    /// Set only by OnClick option 4; once true, Update stops hiding and reshowing the tooltip.
    /// </summary>
    bool isTutorialEnd = false;
    /// <summary>
    /// Tracks whether the tooltip and flicker are currently shown, so each pause or resume hides or
    /// shows them once instead of every frame.
    /// </summary>
    bool isShowTooltip = true;
    
    public TutorialStepAllMobDeadForUnionSkill()
    {
    }
    public override void Begin()
    {
    }

    public override void OnClick(int opt = 0)
    {
        if (opt == 4)
        {
                    isTutorialEnd = true;
                        Global.tutorialtooltip.Hide();
                        ui.HideUnionSkillButtonFlicker();

                        ui.RemoveTutorialButton(TUTORIAL_BUTTON_TYPE.Union);
        }
    }

    public override bool Update()
    {
        if (isTutorialEnd == false)
        {
            if (TimerManager.GetTimeScale() <= 0)
            {
                if (isShowTooltip == true)
                {
                    isShowTooltip = false;
                    Global.tutorialtooltip.Hide();
                    ui.HideUnionSkillButtonFlicker();
                }

                // Returning early means the step cannot finish while time is stopped.
                return false;
            }
            else
            {
                if (isShowTooltip == false)
                {
                    isShowTooltip = true;
                    ui.ShowUnionSkillButon(true, true);
                    Global.tutorialtooltip.Show(Localization.Get("TUTO_91"), ui.GetUnionSkillButton().transform.GetPositionX(), ui.GetUnionSkillButton().transform.GetPositionY(), ui.GetUnionSkillButton().onTexture.localSize, TextAnchor.UpperLeft, 0, 30, 0, 0, 0);
                }
            }
        }

        
        // elapsed grows by Time.deltaTime until it exceeds 1; after that the monster check runs
        // every frame.
        if (elapsed > 1)
        {
            if (LevelRoundData.Instance.IsAllMonsterDead(true) == true)
            {
                return true;
            }
        }
        else
        {
            elapsed += Time.deltaTime;
        }
        
        return false;
    }

    public override void End()
    {
        // Skips cleanup when OnClick has already removed the union tutorial button.
        if (ui.IsButtonTutorial(TUTORIAL_BUTTON_TYPE.Union) == true)
        {
            Global.tutorialtooltip.Hide();
            ui.HideUnionSkillButtonFlicker();
            ui.RemoveTutorialButton(TUTORIAL_BUTTON_TYPE.Union);
        }

        base.End();
    }
}
