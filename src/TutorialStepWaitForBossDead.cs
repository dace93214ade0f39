/*
 * Finds the boss AI in Begin and finishes when that boss is dead, keeping the tag tooltip and tag
 * flicker in step with whether game time runs. Update hides them while the time scale is zero or
 * less and shows them again when time resumes. This stops once OnClick with option 2 marks the tag
 * tutorial done. End always clears the tag flicker, tutorial button and tooltip.
 */
using UnityEngine;

public class TutorialStepWaitForBossDead : TutorialStep
{
    bool isTutorialEnd = false;
    /// <summary>
    /// Tracks whether the tooltip is currently shown, so each pause or resume hides or shows it
    /// once.
    /// </summary>
    bool isShowTooltip = true;
    AI bossMob;
    
    public TutorialStepWaitForBossDead()
    {
    }
    public override void Begin()
    {
        // Looked up only here, so the step follows the first boss in the list at Begin time.
        bossMob = LevelRoundData.Instance.GetMobAIList().Find(d => { return d.IsBoss() == true; });
    }

    public override void OnClick(int opt = 0)
    {
          if (opt == 2) // tag
         {
                     isTutorialEnd = true;
                     ui.HideTagButtonFlicker();
                     ui.RemoveTutorialButton(TUTORIAL_BUTTON_TYPE.Tag);
                     Global.tutorialtooltip.Hide();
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
                    ui.HideTagButtonFlicker();
                }
                
                // While time is stopped, this return skips the boss death check.
                return false;
            }
            else
            {
                if (isShowTooltip == false)
                {
                    isShowTooltip = true;
                    ui.ShowTagButton(true, true);
                    Global.tutorialtooltip.Show(Localization.Get("TUTO_94"), ui.TagButton().transform.GetPositionX(), ui.TagButton().transform.GetPositionY(), ui.TagButton().btnTexture.localSize, TextAnchor.MiddleRight, 0, 30, 0, 10, 63);
                }
            }
        }

        // Checked every frame that isn't paused, both before and after the tag click.
        if (bossMob.IsDead() == true)
        {
            return true;
        }
        return false;
    }

    public override void End()
    {
        // Cleanup is unconditional here, so it repeats OnClick's removal when the tag was already
        // clicked.
        ui.HideTagButtonFlicker();
        ui.RemoveTutorialButton(TUTORIAL_BUTTON_TYPE.Tag);
        Global.tutorialtooltip.Hide();
        base.End();
    }
}
