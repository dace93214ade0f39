/*
 * Vibrates the device only when ConfigUI.Vibration is 0, logging any exception instead of
 * throwing.
 */
using UnityEngine;

public class VibrationManager
{
    public static void Vibrate()
    {
        try
        {
            if (ConfigUI.Vibration == 0)
            {
                Handheld.Vibrate();
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex, LogFilter.SYSTEM);
        }
    }
}
