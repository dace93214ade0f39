/*
 * Waits for the tag button animation to stop, then shows the TUTO_94 tooltip beside the tag
 * button, registers it as a tutorial button and highlights it. It then moves to FINISH, so the
 * next Update returns true.
 */
using UnityEngine;

public class TutorialStepSynastryTag : TutorialStep
{
    float timeStamp_ = 0;

    public TutorialStepSynastryTag()
    {
    }

    public override void Begin()
    {
        duration = 2;//2초간 대기 
    }

    public override void OnClick(int opt = 0)
    {
    }

    public override bool Update()
    {
        switch (step)
        {
            case TUTORIAL_STEP_SYNASTRY_TAG.WAIT_TAG_UI:
                // The tooltip's position and size are read from the tag button at the moment its
                // animation stops.
                if (ui.IsTagButtonAnimPlaying() == false)
                {
                    Global.tutorialtooltip.Show(Localization.Get("TUTO_94"), ui.TagButton().transform.GetPositionX(), ui.TagButton().transform.GetPositionY(), ui.TagButton().btnTexture.localSize, TextAnchor.MiddleRight, 0, 30, 0, 10, 63);
                    ui.AddTutorialButton(TUTORIAL_BUTTON_TYPE.Tag);
                    ui.ShowTagButton(true, true);
                    // Moving to FINISH makes this setup run once; this class's End does not hide
                    // the tooltip or remove the tag tutorial button.
                    NextStep(TUTORIAL_STEP_SYNASTRY_TAG.FINISH);
                }
                break;

            case TUTORIAL_STEP_SYNASTRY_TAG.FINISH:
                return true;

        }
        return false;
    }

    public override void End()
    {
        base.End();
    }
}
