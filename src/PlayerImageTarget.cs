/*
 * Toggles a target marker on a portrait and restarts its animation each time the portrait becomes
 * targeted.
 */
using UnityEngine;
using Monster;

public class PlayerImageTarget : MonoBehaviour
{
    public GameObject targetObject;
    public Animation anim;

    void Awake()
    {
    }

    public void SetTarget(bool isTargeted)
    {
        if (isTargeted)
        {
            targetObject.SetActive(true);

            if (anim != null)
            {
                // Rewind returns the clip to its start, so a repeated target call plays from the
                // beginning.
                anim.Rewind();
                anim.Play();
            }
        }
        else
        {
            targetObject.SetActive(false);
        }
    }
}
