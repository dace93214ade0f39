/*
 * Drives the tutorial level's overlay UI and the step objects that script the tutorial.
 * TutorialLevelUI shows and hides locks, guide labels, a pointing arrow, control-style buttons,
 * and skill and tag buttons. It forwards clicks and presses to the LevelManagerTutorial obtained
 * by casting LevelManager.Instance. TutorialStep is the base for steps that keep a sub-step
 * counter and elapsed time: Begin sets a step up, Update returns true once it has finished, and
 * End tidies up. Steps reach the UI through their ui field, and several share the per-type button
 * registry through AddTutorialButton, RemoveTutorialButton and IsButtonTutorial.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene component holding references to the tutorial's UI pieces; most methods only toggle those
/// objects or the buttons owned by LevelUIManager.Instance.
/// </summary>
public class TutorialLevelUI : MonoBehaviour
{
    public UIButton skipButton;
    public UIButton controlClick;
    public UIButton controlVPad;
    public GameObject controlClickFlicker;
    public GameObject controlVPadFlicker;
    public ArrowUI click;
    public VirtualJoystick joystick;
    public ClickAutoPlay autoPlayBtn;
    public GameObject zoomButton;
    public UILabel guideCenter;
    public UILabel guideLeft;
    public UILabel guideRight;
    public UILabel controlGuide;
    public GameObject skillVPadLock;
    public GameObject skillClickLock;
    public GameObject controlExplain;
    public GameObject tagLock;
    public GameObject screenLock;
    public GameObject scoreButton;
    public UIButton pauseButton;
    public GameObject platform;
    public GameObject vpadAni;
    public GameObject fadeOutPanel;
    public SynastryUI synastry;
    public TutorialTextPanel textPanel;
    public GameObject fadeoutPrefab;
    /// <summary>
    /// Cached instance created on first read of fadeout; stays null until then.
    /// </summary>
    Animation fadeout_;

    public GameObject endTextPrefab;
    Animation endText_;

    public GameObject screenTouchMark;

    /// <summary>
    /// Maps each button type to the GameObjects that received a TutorialButtonClick component for
    /// it. A key with an empty list means that type currently has no hooks.
    /// </summary>
    private Dictionary<TUTORIAL_BUTTON_TYPE, List<GameObject>> tutorialActionButton = new Dictionary<TUTORIAL_BUTTON_TYPE, List<GameObject>>();
    /// <summary>
    /// Lazily instantiates the fade prefab as a sibling of this object by parenting it to this
    /// object's parent, then resets its local transform to origin, unit scale and no rotation.
    /// Later reads return the cached Animation; Init reads it, so the instance is created there.
    /// </summary>
    public Animation fadeout
    {
        get
        {
            if (fadeout_ == null)
            {
                GameObject obj = Instantiate(fadeoutPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.parent = transform.parent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
                fadeout_ = obj.GetComponent<Animation>();
            }

            return fadeout_;
        }
    }

    /// <summary>
    /// Works like fadeout but takes the Animation from the prefab's children. endText.gameObject is
    /// therefore the object carrying the Animation, which may be a child of the instantiated root
    /// rather than the root itself.
    /// </summary>
    public Animation endText
    {
        get
        {
            if (endText_ == null)
            {
                GameObject obj = Instantiate(endTextPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.parent = transform.parent;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;
                endText_ = obj.GetComponentInChildren<Animation>();
            }

            return endText_;
        }
    }


    /// <summary>
    /// Resets the overlay to its starting state: shows this UI, hides every lock, hint and overlay,
    /// then picks the layout by stage. Reading fadeout and endText here also creates their
    /// instances before hiding them.
    /// </summary>
    public void Init()
    {
        // ui 표시
        gameObject.SetActive(true);

        // Places the joystick hint at the pad before hiding it, so it is already in place when a
        // step activates it. TutorialStepVpad keeps it aligned every frame.
        vpadAni.transform.position = joystick.gameObject.transform.position;

        platform.SetActive(false);
        click.gameObject.SetActive(false);
        skillVPadLock.SetActive(false);
        skillClickLock.SetActive(false);
        tagLock.SetActive(false);
        screenLock.SetActive(false);
        vpadAni.SetActive(false);
        fadeout.gameObject.SetActive(false);
        endText.gameObject.SetActive(false);
        controlExplain.SetActive(false);
        controlGuide.gameObject.SetActive(false);
        // Stage 1 hides zoom, score and the pad and offers Skip. Later stages show zoom and score,
        // and the pad follows the current control setting.
        if (Global.Tutorial.IsStage1())
        {
            zoomButton.SetActive(false);
            scoreButton.SetActive(false);
            joystick.pad.gameObject.SetActive(false);
            skipButton.gameObject.SetActive(true);
        }
        else
        {
            zoomButton.SetActive(true);
            scoreButton.SetActive(true);
            joystick.pad.gameObject.SetActive(ConfigUI.IsVPad);
            skipButton.gameObject.SetActive(false);
        }
        ShowControlButton(false);
        ShowTagButton(false, false);
        ShowSkillButton(false, false);
        ShowUnionSkillButon(false, false);
        ShowAutoButton(false, false);
    }

    /// <summary>
    /// Forwards the click and its option value to the level manager cast to LevelManagerTutorial.
    /// </summary>
    public void OnClick(int opt = 0)
    {
        LevelManagerTutorial levelMgr = LevelManager.Instance as LevelManagerTutorial;
        levelMgr.OnClick(opt);
    }

    public void OnPress(bool isPress)
    {
        LevelManagerTutorial levelMgr = LevelManager.Instance as LevelManagerTutorial;
        levelMgr.OnPress(isPress);
    }

    public void OnClickControlTab()
    {
    }

    public void OnClickSkipTutorial()
    {
        LevelManagerTutorial levelMgr = LevelManager.Instance as LevelManagerTutorial;
        levelMgr.SkipTutorial();
    }

    public void OnClickControlVPad()
    {
    }

    /// <summary>
    /// Maps isTab true to Controls 0 and false to Controls 1, tells the manager with OnClick(0)
    /// only when it is a tutorial manager, then hides the two control buttons. AutoSelect calls it
    /// with false, giving Controls 1.
    /// </summary>
    private void SelectControl(bool isTab)
    {
        ConfigUI.Controls = isTab ? 0 : 1;

        LevelManagerTutorial levelMgr = LevelManager.Instance as LevelManagerTutorial;
        if (levelMgr != null)
        {
            levelMgr.OnClick(0);
        }
        ShowControlButton(false);
    }

    /// <summary>
    /// Both control buttons always share one visibility. The explanation is always hidden and pause
    /// is always shown. The platform object is only ever switched on here, whenever channel change
    /// is enabled, even when show is false.
    /// </summary>
    public void ShowControlButton(bool show)
    {
        controlClick.gameObject.SetActive(show);
        controlVPad.gameObject.SetActive(show);
        controlExplain.SetActive(false);
        pauseButton.gameObject.SetActive(true);
        if (Global.service.IsChannelChangeEnable())
            platform.SetActive(true);
    }

    /// <summary>
    /// tap true lights the click flicker, greys the VPad button and leaves the click button Normal;
    /// tap false does the reverse. Both buttons are disabled, so the colours set here are fixed by
    /// hand and further presses have no effect. TutorialStepTutorialStageStart passes false, which
    /// leaves VPad highlighted and click greyed.
    /// </summary>
    public void SelectControlButton(bool tap = false)
    {
        controlVPadFlicker.SetActive(!tap);
        controlClickFlicker.SetActive(tap);

        controlVPad.enabled = false;
        controlClick.enabled = false;

        controlVPad.UpdateColor(true, tap ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal);
        controlClick.UpdateColor(true, !tap ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal);
    }

    /// <summary>
    /// Starts the control-style choice: pauses through LevelUIManager, hides pause and platform,
    /// re-enables both buttons in Normal colour, and plays each button's intro clip when a child
    /// Animation exists. Both flickers then pulse, the explanation appears after 0.5 s, and after 3
    /// s AutoSelect chooses the VPad style.
    /// </summary>
    public void PlayControlButtonAnim()
    {
        LevelUIManager.Instance.PauseGame(false, true);
        pauseButton.gameObject.SetActive(false);
        platform.SetActive(false);

        controlVPadFlicker.SetActive(true);
        controlClickFlicker.SetActive(false);

        controlVPad.enabled = true;
        controlClick.enabled = true;

        controlVPad.UpdateColor(true, UIButtonColor.State.Normal);
        controlClick.UpdateColor(true, UIButtonColor.State.Normal);

        Animation anim = controlClick.gameObject.GetComponentInChildren<Animation>();
        if (anim != null)
            anim.Play("Tutorial_StyleTab02");

        anim = controlVPad.gameObject.GetComponentInChildren<Animation>();
        if (anim != null)
            anim.Play("Tutorial_StylePad02");

        // Invoke looks methods up by name string, so renaming ShowControlExplain or AutoSelect
        // would silently stop these delayed calls.
        Invoke("ShowControlExplain", 0.5f);

        // Alpha runs from 1 to 0 over 0.5 s and PingPong bounces it back, so each flicker pulses
        // once per second per full cycle.
        TweenAlpha tween = TweenUtil.AddTweenAlpha(controlVPadFlicker, 1f, 0f, 0.5f);
        tween.style = UITweener.Style.PingPong;

        tween = TweenUtil.AddTweenAlpha(controlClickFlicker, 1f, 0f, 0.5f);
        tween.style = UITweener.Style.PingPong;

        Invoke("AutoSelect", 3.0f);
    }

    private void AutoSelect()
    {
        SelectControl(false);
    }

    public void ShowControlExplain()
    {
        controlExplain.SetActive(true);
    }

    /// <summary>
    /// Locking shows only the lock that matches the current control style. Unlocking clears both,
    /// so a lock set under the other style does not linger after a style change.
    /// </summary>
    public void LockSkillButton(bool locked)
    {
        if (locked)
        {
            if (ConfigUI.IsVPad)
            {
                skillVPadLock.gameObject.SetActive(locked);
            }
            else
            {
                skillClickLock.gameObject.SetActive(locked);
            }
        }
        else
        {
            skillVPadLock.gameObject.SetActive(false);
            skillClickLock.gameObject.SetActive(false);
        }
    }

    public void LockTagButton(bool locked)
    {
        tagLock.gameObject.SetActive(locked);
    }

    public void LockScreen(bool locked)
    {
        screenLock.gameObject.SetActive(locked);
    }

    /// <summary>
    /// Points the arrow at obj and does nothing when either obj or the arrow is missing. For 3D
    /// targets the world position goes through the target layer's camera into the viewport, then
    /// back out through the UI camera into the world. z is zeroed so the arrow lies on the UI
    /// plane.
    /// </summary>
    public void ShowClick(GameObject obj, bool is3DObj = true, float x = 0f, float y = 0f, UIWidget.Pivot pivot = UIWidget.Pivot.Top, bool ani = true)
    {
        if (obj == null)
            return;

        if (click == null)
            return;

        Camera UICamera = NGUITools.FindCameraForLayer(click.gameObject.layer);
        if (is3DObj)
        {
            Camera cam = NGUITools.FindCameraForLayer(obj.layer);
            Vector3 pos = cam.WorldToViewportPoint(obj.transform.position);
            pos = UICamera.ViewportToWorldPoint(pos);
            pos.z = 0;
            click.gameObject.transform.localRotation = Quaternion.identity;
            click.gameObject.transform.position = pos;
        }
        else
        {
            // For 2D targets the transform position is treated as viewport coordinates and
            // converted to screen pixels, so x and y are pixel offsets. On a 1000-pixel-wide
            // screen, x = 100 moves the arrow by 0.1 in viewport units.
            Vector3 pos = UICamera.ViewportToScreenPoint(obj.transform.position);
            pos.x += x;
            pos.y += y;
            Vector3 posViewPort = UICamera.ScreenToViewportPoint(pos);
            click.gameObject.transform.position = posViewPort;
            // Top keeps the arrow upright and Bottom turns it 180° about z to point the other way;
            // any other pivot keeps whatever rotation it already had.
            if (pivot == UIWidget.Pivot.Top)
                click.gameObject.transform.localRotation = Quaternion.identity;
            else if (pivot == UIWidget.Pivot.Bottom)
                click.gameObject.transform.localRotation = Quaternion.AngleAxis(180f, new Vector3(0f, 0f, 1f));
        }
        click.gameObject.SetActive(true);

        click.Show(true, false);
        if (ani)
            click.SetAni(0);

        // For UI targets the arrow's own button is disabled, so it does not respond to presses.
        if (!is3DObj)
            click.EnableButton(false);
    }

    public void HideClick()
    {
        click.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the chosen label with its text and pivot, then positions it. With the default y and no
    /// target, it sits 220 units above its parent's origin.
    /// </summary>
    public void ShowGuide(TUTORIAL_GUIDE tutoGuide, string text, float x = 0f, float y = 0f + 220f, UIWidget.Pivot pivot = UIWidget.Pivot.Center, GameObject target = null)
    {
        UILabel guide = GetGuide(tutoGuide);
        guide.gameObject.SetActive(true);
        guide.text = text;
        guide.pivot = pivot;

        UpdateGuidePosition(tutoGuide, x, y, target);
    }

    /// <summary>
    /// With a target, the same viewport-to-pixel-to-viewport conversion as ShowClick applies, so x
    /// and y are pixel offsets from the target. Without one, x and y are local coordinates.
    /// </summary>
    public void UpdateGuidePosition(TUTORIAL_GUIDE tutoGuide, float x, float y, GameObject target = null)
    {
        UILabel guide = GetGuide(tutoGuide);
        if (target != null)
        {
            Camera finalCam = NGUITools.FindCameraForLayer(guide.gameObject.layer);
            Vector3 pos = finalCam.ViewportToScreenPoint(target.transform.position);
            pos.x += x;
            pos.y += y;
            Vector3 posVector = finalCam.ScreenToViewportPoint(pos);
            guide.transform.position = posVector;
        }
        else
        {
            guide.transform.SetLocalPosition(x, y);
        }
    }

    /// <summary>
    /// Any value other than LEFT or RIGHT, including values not listed, falls back to the center
    /// label.
    /// </summary>
    UILabel GetGuide(TUTORIAL_GUIDE tutoGuide)
    {
        switch (tutoGuide)
        {
        case TUTORIAL_GUIDE.TUTORIAL_GUIDE_LEFT:
            return guideLeft;
        case TUTORIAL_GUIDE.TUTORIAL_GUIDE_RIGHT:
            return guideRight;
        default:
            return guideCenter;
        }
    }

    public void HideGuide(TUTORIAL_GUIDE tutoGuide)
    {
        UILabel guide = GetGuide(tutoGuide);
        guide.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only tag buttons reporting IsEnable are changed; others keep their state. The flicker flag
    /// drives the flicker, the guide arrow and the position tween together, so they start and stop
    /// as one.
    /// </summary>
    public void ShowTagButton(bool show, bool flicker = false)
    {
        List<ClickTag> list = LevelUIManager.Instance.tagButtonList;
        for (int i = 0, cnt = list.Count; i < cnt; ++i)
        {
            if (list[i].IsEnable())
            {
                list[i].gameObject.SetActive(show);
                list[i].Flicker(flicker);
                list[i].tagGuideArrow.SetActive(flicker);
                list[i].tweenposition.enabled = flicker;
            }
        }
    }

    /// <summary>
    /// Stops the flicker, arrow and tween on enabled tag buttons but leaves them visible.
    /// </summary>
    public void HideTagButtonFlicker()
    {
        List<ClickTag> list = LevelUIManager.Instance.tagButtonList;
        for (int i = 0, cnt = list.Count; i < cnt; ++i)
        {
            if (list[i].IsEnable())
            {
                list[i].Flicker(false);
                list[i].tagGuideArrow.SetActive(false);
                list[i].tweenposition.enabled = false;
            }
        }
    }

    /// <summary>
    /// The pad is hidden only in VPad mode. Resuming always sets time scale 1, whatever the scale
    /// was before the pause.
    /// </summary>
    public void Pause(bool pause)
    {
        if (ConfigUI.IsVPad)
        {
            joystick.pad.cachedGameObject.SetActive(!pause);
        }

        if (pause)
        {
            TimerManager.SetTimeScale(0.0f, false, false);
        }
        else
        {
            TimerManager.SetTimeScale(1f, false, false);
        }
    }

    /// <summary>
    /// Each button first refreshes for the current control style. Union buttons and buttons with
    /// skillId 0 are always hidden, whatever show is. Hiding the set also hides the normal skill
    /// button.
    /// </summary>
    public void ShowSkillButton(bool show, bool flicker = false)
    {
        List<ClickSkill> list = LevelUIManager.Instance.skillButtonList;
        for (int i = 0, cnt = list.Count; i < cnt; ++i)
        {
            ClickSkill button = list[i];
            button.OnControlsChanged();

            if (button.unionSkill || button.skillId == 0)
            {
                button.gameObject.SetActive(false);
                continue;
            }

            button.gameObject.SetActive(show);
            button.Flicker(flicker);
        }

        if (!show)
            ShowNormalSkillButton(false, false);
    }

    public void HideSkillButtonFlicker()
    {
        List<ClickSkill> list = LevelUIManager.Instance.skillButtonList;
        for (int i = 0, cnt = list.Count; i < cnt; ++i)
        {
            ClickSkill button = list[i];
            button.Flicker(false);
        }
    }

    /// <summary>
    /// The normal skill button appears only in VPad mode; in click mode it is hidden even when show
    /// is true. The control refresh runs only on the show path.
    /// </summary>
    public void ShowNormalSkillButton(bool show, bool flicker = false)
    {
        ClickSkill button = LevelUIManager.Instance.normalSkillButton;

        if (show)
        {
            if (!ConfigUI.IsVPad)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(true);
                button.Enable(true, false);
                button.Flicker(flicker);
            }

            button.OnControlsChanged();
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }

    public void HideNormalSkillButtonFlicker()
    {
        ClickSkill button = LevelUIManager.Instance.normalSkillButton;
        button.Flicker(false);
    }

    /// <summary>
    /// Visibility needs show to be true and the union button's skillId to be 0. Flicker is applied
    /// even when the button stays hidden.
    /// </summary>
    public void ShowUnionSkillButon(bool show, bool flicker = false)
    {
        ClickSkill button = GetUnionSkillButton();
        if (button != null)
        {
            button.gameObject.SetActive(show && button.skillId == 0);
            button.OnControlsChanged();
            button.Flicker(flicker);
        }
    }

    /// <summary>
    /// Returns the first button flagged unionSkill, or null when the list has none.
    /// </summary>
    public ClickSkill GetUnionSkillButton()
    {
        List<ClickSkill> list = LevelUIManager.Instance.skillButtonList;

        for (int i = 0, cnt = list.Count; i < cnt; ++i)
        {
            ClickSkill button = list[i];
            if (button.unionSkill)
            {
                return button;
            }
        }

        return null;
    }

    public void HideUnionSkillButtonFlicker()
    {
        ClickSkill button = GetUnionSkillButton();

        if (button != null)
        {
            button.Flicker(false);
        }
    }

    public void ShowAutoButton(bool show, bool flicker = false)
    {
    }

    public void ShowAutoButtonFlicker(bool flicker)
    {
    }

    public void SetControlEnable(bool enable)
    {
        LevelManager mgr = LevelManager.Instance;
        mgr.SetControlEnabled(enable);
    }

    /// <summary>
    /// Re-syncs the UI after a control-style change. The pad follows IsVPad, and the normal skill
    /// button follows it only while the first skill button is active, so the list needs at least
    /// one entry. The move target is cleared and the tutorial manager is told, if present.
    /// </summary>
    void OnControlsChanged()
    {
        LevelUIManager uiMgr = LevelUIManager.Instance;
        joystick.pad.cachedGameObject.SetActive(ConfigUI.IsVPad);

        if (uiMgr.skillButtonList[0].gameObject.activeSelf)
        {
            uiMgr.normalSkillButton.gameObject.SetActive(ConfigUI.IsVPad);
        }

        uiMgr.SetMoveTarget(null, false);

        LevelManagerTutorial levelMgr = LevelManager.Instance as LevelManagerTutorial;
        if (levelMgr != null)
        {
            levelMgr.OnControlChanged();
        }
    }

    /// <summary>
    /// Hooks every button of a type with a TutorialButtonClick component tagged with that type.
    /// Attack covers all skill buttons plus the normal skill button, so three skill buttons give
    /// four hooked objects. Tag covers all tag buttons, Union the union button and JoyStick the
    /// joystick hint.
    /// </summary>
    public void AddTutorialButton(TUTORIAL_BUTTON_TYPE type)
    {
        int cnt = 0;

        // One list per button type; a repeated call for a type whose list is still filled does
        // nothing.
        if (!tutorialActionButton.ContainsKey(type))
            tutorialActionButton.Add(type, new List<GameObject>());
        else if (0 < tutorialActionButton[type].Count)
            return;

        switch (type)
        {
            case TUTORIAL_BUTTON_TYPE.JoyStick:
                tutorialActionButton[type].Add(vpadAni.gameObject);
                break;
            case TUTORIAL_BUTTON_TYPE.Attack:
                cnt = LevelUIManager.Instance.skillButtonList.Count;
                for (int i = 0; i < cnt; ++i)
                    tutorialActionButton[type].Add(LevelUIManager.Instance.skillButtonList[i].gameObject);
                tutorialActionButton[type].Add(LevelUIManager.Instance.normalSkillButton.gameObject);
                break;
            case TUTORIAL_BUTTON_TYPE.Tag:
                cnt = LevelUIManager.Instance.tagButtonList.Count;
                for (int i = 0; i < cnt; ++i)
                    tutorialActionButton[type].Add(LevelUIManager.Instance.tagButtonList[i].gameObject);
                break;
            case TUTORIAL_BUTTON_TYPE.Union:
                tutorialActionButton[type].Add(GetUnionSkillButton().gameObject);
                break;
        }

        cnt = tutorialActionButton.Count;
        foreach (var item in tutorialActionButton)
        {
            if (item.Key != type)
                continue;
            for (int i = 0, len = item.Value.Count; i < len; ++i )
            {
                // Only the list just filled is walked, so earlier types keep their own hooks.
                item.Value[i].AddComponent<TutorialButtonClick>().type = type;
            }
        }
    }

    /// <summary>
    /// None, the default, means every type. Each recorded object loses its TutorialButtonClick
    /// component. For a single type only its list is emptied and the key stays, so a later
    /// AddTutorialButton for that type refills it. None clears the whole dictionary.
    /// </summary>
    public void RemoveTutorialButton(TUTORIAL_BUTTON_TYPE type = TUTORIAL_BUTTON_TYPE.None)
    {
        foreach (var item in tutorialActionButton)
        {
            int cnt = 0;
            if (type == item.Key || type == TUTORIAL_BUTTON_TYPE.None)
            {
                cnt = item.Value.Count;
                for (int i = 0; i < cnt; ++i)
                {
                    Destroy(item.Value[i].GetComponent<TutorialButtonClick>());
                }
            }
        }

        if (type == TUTORIAL_BUTTON_TYPE.None)
        {
            tutorialActionButton.Clear();
        }
        else
        {
            tutorialActionButton[type].Clear();
        }
    }

    /// <summary>
    /// True only while the type has a non-empty list, that is, between an AddTutorialButton and the
    /// matching RemoveTutorialButton.
    /// </summary>
    public bool IsButtonTutorial(TUTORIAL_BUTTON_TYPE type)
    {
        foreach (var item in tutorialActionButton)
        {
            if (type == item.Key && 0 < item.Value.Count)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Prefers the tag button at index 1 and falls back to index 0 when that slot holds null.
    /// Reading index 1 needs the list to have at least two entries.
    /// </summary>
    public ClickTag TagButton()
    {
        ClickTag clickTag = null;
        if (LevelUIManager.Instance.tagButtonList[1] != null)
        {
            clickTag = LevelUIManager.Instance.tagButtonList[1];
        }
        else
        {
            clickTag = LevelUIManager.Instance.tagButtonList[0];
        }

        return clickTag;
    }

    /// <summary>
    /// Picks the tag button the same way as TagButton, then checks the Animation on its parent. It
    /// reports false when the parent has none.
    /// </summary>
    public bool IsTagButtonAnimPlaying()
    {
        ClickTag clickTag = null;
        if (LevelUIManager.Instance.tagButtonList[1] != null)
        {
            clickTag = LevelUIManager.Instance.tagButtonList[1];
        }
        else
        {
            clickTag = LevelUIManager.Instance.tagButtonList[0];
        }

        Animation animation = clickTag.transform.parent.GetComponent<Animation>();

        if (animation == null)
        {
            return false;
        }
        else
        {
            return animation.isPlaying;
        }
    }
}

/// <summary>
/// Base of the tutorial's scripted steps. The base Update finishes on time alone; subclasses
/// replace it with condition checks that advance the step field through NextStep.
/// </summary>
public class TutorialStep
{
    public LevelManagerTutorial levelMgr;
    public TutorialLevelUI ui;
    /// <summary>
    /// Used only by the base Update, which finishes once elapsed exceeds this value. With 0, the
    /// first frame with a positive deltaTime finishes the step.
    /// </summary>
    public float duration;
    public TutorialTrigger trigger;

    /// <summary>
    /// Sub-step counter, starting at 0 and advanced one at a time by NextStep.
    /// </summary>
    protected int step;
    protected float elapsed;
    protected bool next;

    public TutorialStep()
    {
        next = true;
        elapsed = 0;
    }

    public AI Hero
    {
        get
        {
            return LevelManager.Instance.GetActiveHeroAI();
        }
    }

    public LevelUIManager levelUIMgr
    {
        get
        {
            return LevelUIManager.Instance;
        }
    }

    /// <summary>
    /// Adds the frame time and finishes once the total passes duration. With duration 2 and 0.5 s
    /// frames, the fourth call reaches exactly 2.0 and returns false, and the fifth reaches 2.5 and
    /// returns true.
    /// </summary>
    public virtual bool Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed > duration)
            return true;

        return false;
    }

    /// <summary>
    /// Activates the trigger object when one is assigned. Overrides that do not call this base
    /// leave it inactive.
    /// </summary>
    public virtual void Begin()
    {
        if (trigger != null)
            trigger.gameObject.SetActive(true);
    }

    public virtual void End() { }
    public virtual void OnClick(int opt = 0) { }
    public virtual void OnPress(bool isPress) { }
    public virtual void OnControlChanged() { }
    public virtual void OnTriggerEnter() { }

    public virtual string GetTriggerTag() { return null; }

    /// <summary>
    /// Advances only when nextStep is exactly step + 1. From step 1, NextStep(2) moves to 2 and
    /// returns true, and a second NextStep(2) returns false, so a condition seen again on later
    /// frames cannot advance twice.
    /// </summary>
    protected bool NextStep(int nextStep)
    {
        if (nextStep == step + 1)
        {
            step = step + 1;

            return true;
        }

        return false;
    }

    protected bool NextStep()
    {
        return NextStep(step + 1);
    }
}

/// <summary>
/// Opening step: blocks player control, shows pause, turns on level updates and mob navigation, and
/// sets auto-attack when hit. It then finishes through the base timer.
/// </summary>
public class TutorialStepBegin : TutorialStep
{
    public TutorialStepBegin()
    {
    }

    public override void Begin()
    {
        ui.SetControlEnable(false);
        ui.pauseButton.gameObject.SetActive(true);

        levelMgr.SetUpdateEnabled(true);

        levelUIMgr.ShowMobNavigation(true);

        ConfigUI.AutoAttackWhenHitted = 1;
    }
}

/// <summary>
/// Attack lesson with three sub-steps: 0 waits until the hero is within 3 units of its closest
/// target, 1 waits until every monster is dead, and 2 finishes. Begin hooks the attack buttons.
/// </summary>
public class TutorialStepAttackAndApproach : TutorialStep
{
    public TutorialStepAttackAndApproach()
    {
    }

    public override void Begin()
    {
        ui.AddTutorialButton(TUTORIAL_BUTTON_TYPE.Attack);
    }

    public override bool Update()
    {
        switch (step)
        {
            case 0:
                TargetObject target = Hero.FindClosestTarget(0f, -1, false, false);
                if (target.IsActive())
                {
                    float d = Vector3.Distance(Hero.GetPosition(), target.obj.transform.position);
                    // NextStep runs only when the hero is within range, and once step becomes 1
                    // this case is no longer reached, so the hint is shown once.
                    if (d < 3 && NextStep(1))
                    {
                        ui.ShowNormalSkillButton(true, true);

                        ui.textPanel.Hide();
                        ui.textPanel.Show(Localization.Get("TUTO_0003_1"));
                    }
                }
                else if (LevelRoundData.Instance.IsAllMonsterDead(true))
                {
                    // Taken when no active target remains and all monsters are already dead. The
                    // same text is shown, and step 1 sees the cleared field and finishes on the
                    // next Update.
                    ui.textPanel.Hide();
                    ui.textPanel.Show(Localization.Get("TUTO_0003_1"));

                    NextStep(1);
                }
                break;
            case 1:
                CheckAllDeadMob();
                break;
            case 2:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Any click stops the normal-button flicker and removes the hooks of every type, because
    /// RemoveTutorialButton is called with its default.
    /// </summary>
    public override void OnClick(int opt = 0)
    {
        ui.HideNormalSkillButtonFlicker();
        ui.RemoveTutorialButton();
    }

    /// <summary>
    /// Moves to sub-step 2 and clears the hint and all hooks once every monster is dead; until then
    /// it does nothing.
    /// </summary>
    private void CheckAllDeadMob()
    {
        if (LevelRoundData.Instance.IsAllMonsterDead(true))
        {
            NextStep(2);

            ui.HideNormalSkillButtonFlicker();
            ui.RemoveTutorialButton();
        }
    }

    public override void End()
    {
    }
}

/// <summary>
/// Waits for one mob group to die. The check runs only after more than a second has built up, and
/// elapsed is reset after each failed check, so the group is polled about once a second. duration
/// plays no part.
/// </summary>
public class TutorialStepWaitForMobGroupDeadForTag : TutorialStep
{
    private int mobGroup;

    public TutorialStepWaitForMobGroupDeadForTag(int mobGroup)
    {
        this.mobGroup = mobGroup;
    }

    /// <summary>
    /// Option 2 hides the text panel and the tag-button flicker; other options are ignored.
    /// </summary>
    public override void OnClick(int opt = 0)
    {
        if (opt == 2)
        {
            ui.textPanel.Hide();
            ui.HideTagButtonFlicker();
        }
    }

    public override void Begin()
    {
    }

    public override bool Update()
    {
        elapsed += Time.deltaTime;

        if (1f < elapsed)
        {
            if (LevelRoundData.Instance.IsAllGroupMobDead(mobGroup))
            {
                // The tag flicker is cleared only when tag buttons are currently hooked.
                if (ui.IsButtonTutorial(TUTORIAL_BUTTON_TYPE.Tag))
                {
                    ui.HideTagButtonFlicker();
                }
                return true;
            }
            else
            {
                elapsed = 0;
            }
        }

        return false;
    }
}

/// <summary>
/// Hides the text panel and finishes on its first Update.
/// </summary>
public class TutorialStepHideTextPanel : TutorialStep
{
    public TutorialStepHideTextPanel()
    {
    }

    public override void Begin()
    {
        ui.textPanel.Hide();
    }

    public override bool Update()
    {
        return true;
    }
}

/// <summary>
/// Writes Controls 0 and then 1, so the stored value ends at 1, the same value AutoSelect chooses.
/// It then stops the player portrait's scale tween, enables control and highlights the VPad button.
/// </summary>
public class TutorialStepTutorialStageStart : TutorialStep
{
    public TutorialStepTutorialStageStart()
    {
    }

    public override void Begin()
    {
        ConfigUI.Controls = 0;
        ConfigUI.Controls = 1;

        PlayerImage ai = HUDManager.instance.player;
        ai.tweenscale.enabled = false;

        ui.SetControlEnable(true);

        ui.SelectControlButton(false);
    }

    /// <summary>
    /// Step stays 0 here, so the first Update finishes the step.
    /// </summary>
    public override bool Update()
    {
        switch (step)
        {
            case 0:
                return true;
        }
        return false;
    }

    public override void End()
    {
    }
}

/// <summary>
/// Joystick lesson: Begin shows the hint text, the pad animation and the skill buttons without
/// flicker. Update waits for any stick movement and finishes on the following Update, and End hides
/// the animation.
/// </summary>
public class TutorialStepVpad : TutorialStep
{
    /// <summary>
    /// Receives the direction from GetMoveDirection; only the returned bool decides whether the
    /// step moves on.
    /// </summary>
    private Vector3 outVector;
    
    public TutorialStepVpad()
    {
    }

    public override void Begin()
    {
        ui.textPanel.Hide();
        ui.textPanel.Show(Localization.Get("TUTO_86"));

        ui.vpadAni.SetActive(true);

        ui.ShowSkillButton(true, false);
        ui.ShowNormalSkillButton(true, false);
    }

    public override bool Update()
    {
        // Re-aligned every frame so the hint follows the joystick if it moves.
        ui.vpadAni.transform.position = ui.joystick.gameObject.transform.position;

        switch (step)
        {
            case 0:
                if (ui.joystick.GetMoveDirection(out outVector))
                {
                    NextStep(1);
                }

                break;
            case 1:
                return true;
        }

        return false;
    }

    public override void End()
    {
        ui.vpadAni.SetActive(false);
        base.End();
    }
}
