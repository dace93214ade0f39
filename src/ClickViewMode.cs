/*
 * Drives a view-mode toggle button that is shown only while auto play is on and remembers its
 * on/off state in PlayerPrefs. While the mode is on, Update counts time without touch or mouse
 * input and calls ViewMode.FadeOut once it passes the configured hide time, and any input while
 * faded out calls ViewMode.FadeIn. The fade state itself comes back through the UI_VIEWMODE event,
 * and the AUTOPLAY_TOGGLED event re-syncs the button's visibility.
 */
using UnityEngine;
using System.Collections;

public class ClickViewMode : MonoBehaviour
{
    public GameObject chat;
    public Transform zoom;
    public GameObject root;
    public GameObject sprOn;
    public GameObject sprOff;
    float fadeInTime = 0;
    bool fadeIn = true;
    int updateFrame = 0;

    /// <summary>
    /// Stored under "VIEW_MODE" as 1 or 0 and defaulting to off, so the choice survives between
    /// sessions.
    /// </summary>
    bool lastOn
    {
        get { return PlayerPrefs.GetInt("VIEW_MODE", 0) == 1; }
        set { PlayerPrefs.SetInt("VIEW_MODE", value ? 1 : 0); }
    }

    /// <summary>
    /// If ViewMode is disabled, the object deactivates itself. Otherwise it waits one frame before
    /// reading the auto play state and registering both listeners.
    /// </summary>
    IEnumerator Start()
    {
        if (ViewMode.EnableMode())
        {
            if (!chat.activeSelf)
			{
				transform.SetLocalPositionX(zoom.localPosition.x);
			}
            yield return null;
            SetAutoPlay(LevelPlayData.AutoPlayOn);
            Global.Event.addEventListener(
                CUSTOM_EVENT.AUTOPLAY_TOGGLED, gameObject, "OnAutoPlayToggled", 9999999);
            Global.Event.addEventListener(
                CUSTOM_EVENT.UI_VIEWMODE, gameObject, "OnViewModeChanged", 9999999);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    bool IsInput()
    {
        return Input.touchCount > 0 || Input.GetMouseButton(0);
    }

    void Update() 
    {
        if (!EnableClick())
            return;

        if (!root.activeSelf)
            return;

        if (!sprOn.activeSelf)
            return;

        // While faded in, a touch or held mouse button resets the idle timer. For example, two
        // seconds of no input against a hide time of 1.5 triggers a fade out. While faded out, any
        // input fades back in.
        if (fadeIn)
        {
            if (IsInput())
            {
                fadeInTime = 0f;
                return;
            }

            fadeInTime += Time.deltaTime;
            if (fadeInTime > Global.constant.AutoBattleUiHideTime)
                ViewMode.FadeOut(false);
        }
        else 
        {
            if (IsInput())
                ViewMode.FadeIn(true);
        }
    }

    void SetViewMode (bool on)
    {
        sprOn.SetActive(on);
        sprOff.SetActive(!on);
    }

	void SetAutoPlay(bool on)
	{
		root.SetActive(on);
		if (root.activeSelf)
		{
			SetViewMode(lastOn);
		}
	}


    /// <summary>
    /// Rejects input on the frame a view-mode event arrived (recorded in updateFrame), during a
    /// level fade, or when the time scale is zero or below.
    /// </summary>
    bool EnableClick()
    {
        if (updateFrame == Time.frameCount)
            return false;

        if (LevelUIManager.IsFading()) 
            return false;

        if (TimerManager.GetTimeScale() <= 0f)
            return false;
        return true;
    }

    public void OnClick()
    {
        if (!EnableClick())
            return;

        // Flips the sprite pair, saves the new state, then fades out when switched on or fades in
        // when switched off.
        SetViewMode(!sprOn.activeSelf);
        lastOn = sprOn.activeSelf;

        if (sprOn.activeSelf)
            ViewMode.FadeOut(false);
        else
            ViewMode.FadeIn(true);
    }

    public void OnClickFadeIn()
    {
        if (!EnableClick())
            return;

        ViewMode.FadeIn(true);
    }

    void OnViewModeChanged(CustomEventObj evt)
    {
        // The "to" argument must be a boxed float, because the cast would throw on any other type.
        // A value above zero means faded in.
        float value = (float) evt.arguments["to"];
        fadeIn = value > 0f;
        fadeInTime = 0f;
        updateFrame = Time.frameCount;
    }

    void OnAutoPlayToggled(CustomEventObj evt)
    {
        SetAutoPlay(LevelPlayData.AutoPlayOn);
    }
}
