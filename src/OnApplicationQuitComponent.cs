/*
 * Forwards Unity's application-quit message to an optional delegate, doing nothing when none is
 * assigned.
 */
using UnityEngine;

public class OnApplicationQuitComponent : MonoBehaviour
{
    public delegate void onApplicationQuit();
    public onApplicationQuit onApplicationQuitDelegate = null;

	void OnApplicationQuit()
	{
        if (onApplicationQuitDelegate != null)
            onApplicationQuitDelegate();
    }
}
