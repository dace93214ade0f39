/*
 * Once, on the first Update, applies the light preset given by param and then disables the
 * controller's lights. It finishes even when no controller exists.
 */
using UnityEngine;

public class AIInstructionLightMap : AIInstructionHandler
{
    int preset = -1;

    public AIInstructionLightMap(float param)
    {
        // (int) truncates, so 2.9 selects preset 2.
        preset = (int)param;
    }

    public override bool Update()
    {
        if (!playing)
        {
            LevelLightController controller = LevelManager.Instance.lightController;
            if (controller != null)
            {
                controller.Apply(preset);
                controller.DisableLights();
            }

            playing = true;
            return true;
        }

        return false;
    }
}
