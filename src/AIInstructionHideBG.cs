/*
 * On the first Update, calls the camera's HideBG with the on flag and a six-character colour code.
 * It falls back to "000000" when paramString is missing or not six characters long, and finishes
 * the same call.
 */
using UnityEngine;

public class AIInstructionHideBG : AIInstructionHandler 
{
    bool on = false;
    string rgbCode;

    // param : on/off
    public AIInstructionHideBG(float param, string paramString)
    {
        // Any non-zero param, even 0.5, means on.
        on = param == 0 ? false : true;
        rgbCode = paramString;
    }

    public override bool Update()
    {
        if (!playing)
        {
            if (!string.IsNullOrEmpty(rgbCode) && rgbCode.Length == 6)
            {
                PlayerTargetCamera.Instance.HideBG(on, rgbCode);
            }
            else
            {
                PlayerTargetCamera.Instance.HideBG(on, "000000");
            }

            playing = true;
            return true;
        }
        
        return false;
    }
}
