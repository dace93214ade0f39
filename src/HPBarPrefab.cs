/*
 * Drives a health-bar widget whose setters skip any unassigned component, and shows a level-up
 * effect that replays from its start and hides itself once its animation clip has run.
 */
using UnityEngine;

public class HPBarPrefab : MonoBehaviour {
    public UISlider slider;
    public UISprite synastry;
    public UISprite warn;
    public GameObject levelUp;
    public UILabel nick;
    public GameObject networkDelay;
    /// <summary>
    /// Cached in Awake, and null when levelUp is missing or has no Animation, in which case LevelUp
    /// shows the effect but never hides it.
    /// </summary>
    private Animation levelUpAnim;

    void Awake()
    {
        if (levelUp != null)
        {
            levelUpAnim = levelUp.GetComponent<Animation>();
        }
    }

    public void SetSynastry(string str)
    {
        if (synastry != null)
        {
            synastry.spriteName = str;
        }
    }

    public void LevelUp()
    {
        if (levelUp == null)
        {
            return;
        }

        levelUp.SetActive(true);

        if (levelUpAnim != null)
        {
            levelUpAnim.Rewind();
            levelUpAnim.Play();
            // Cancelling a pending Hide first makes repeated level-ups restart the timer instead
            // of hiding early.
            CancelInvoke("Hide");
            Invoke("Hide", levelUpAnim.clip.length);
        }
    }

    /// <summary>
    /// Runs only through the timed Invoke in LevelUp, so networkDelay is cleared only after a
    /// level-up.
    /// </summary>
    void Hide()
    {
        if (levelUp != null)
        {
            levelUp.SetActive(false);
        }

        if (networkDelay != null)
        {
            networkDelay.SetActive(false);
        }
    }

    public void SetNick(string nick_)
    {
        if (nick != null)
        {
            nick.text = nick_;
        }
    }
}
