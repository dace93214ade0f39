/*
 * Enables the union skill and shows the skill, tag and normal skill buttons, then waits for the
 * hero to come near a monster before highlighting the union skill button. In WAIT_MOB_APPROACH,
 * Update measures each frame the distance from the hero to the closest target. When that distance
 * is under 4, it moves to GO_TO_NEXT_STEP, registers the union button as a tutorial button and
 * shows the TUTO_91 tooltip at the button. Update reports completion only once the step is FINISH.
 */
using UnityEngine;

public class TutorialStepApproachForUnionSkill : TutorialStep
{
    public TutorialStepApproachForUnionSkill()
    {
    }

    public override void Begin()
    {
        HUDManager.instance.player.tweenscale.enabled = false;
        levelMgr.unionSkillEnable = true;
        ui.ShowUnionSkillButon(false, false);
        ui.ShowSkillButton(true, false);
        ui.ShowTagButton(true, false);
        ui.ShowNormalSkillButton(true, false);
    }

    public override bool Update()
    {
        switch (step)
        {
            case TUTORIAL_STEP_APPROACH_UNION_SKILL.WAIT_MOB_APPROACH:

                {
                    //히어로와 가장 가까운 몹에 대해서 조사한다 

                    TargetObject closestMob = Hero.FindClosestTarget();

                    // An inactive closest target is ignored for that frame, so no distance is
                    // measured.
                    if (closestMob.IsActive())
                    {
                        float dist = Vector3.Distance(Hero.GetPosition(), closestMob.obj.transform.position);

                        // 가장 가까운 몹과의 거리가 4미터 이내라면?
                        if (dist < 4)
                        {
                            // The UI setup depends on NextStep returning true, and this case stops
                            // running once the step leaves WAIT_MOB_APPROACH, so the button and
                            // tooltip are set up once.
                            if (NextStep(TUTORIAL_STEP_APPROACH_UNION_SKILL.GO_TO_NEXT_STEP))
                            {
                                ui.AddTutorialButton(TUTORIAL_BUTTON_TYPE.Union);
                                ui.ShowUnionSkillButon(true, true);
                                // The tooltip is anchored at the union button's current X/Y
                                // position and sized from its on-texture.
                                Global.tutorialtooltip.Show(Localization.Get("TUTO_91"), ui.GetUnionSkillButton().transform.GetPositionX(), ui.GetUnionSkillButton().transform.GetPositionY(), ui.GetUnionSkillButton().onTexture.localSize, TextAnchor.UpperLeft, 0, 30, 0, 0, 0);
                            }
                        }
                    }
                }
                break;
            case TUTORIAL_STEP_APPROACH_UNION_SKILL.FINISH:
                return true;
        }
        return false;
    }

    public override void End()
    {
    }
}
