// Stand-in for NGUI: value controls (toggle, progress bar, slider, input, popup list, text list).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A check box; toggles sharing a non-zero group are exclusive (setting one on turns the others off).
/// A click turns it on (in a group) or flips it (alone).
/// </summary>
public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set { if (!mStarted) startsActive = value; else Set(value, true); }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    void OnClick()
    {
        if (enabled) value = group != 0 || !value;
    }

    void Set(bool state, bool notify)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
            foreach (UIToggle t in list.ToArray())
                if (t != this && t.group == group && t.mIsActive) t.Set(false, notify);
        mIsActive = state;
        ActiveSprite(state);
        if (!notify) return;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }

    /// <summary>Sets the state without calling onChange or touching the group.</summary>
    public void SetState(bool state)
    {
        if (mStarted) mIsActive = state; else startsActive = state;
        ActiveSprite(state);
    }

    /// <summary>Shows or hides the check mark.</summary>
    public void ActiveSprite(bool state)
    {
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
    }
}

/// <summary>A 0..1 value, snapped to numberOfSteps when that is above 1; onChange runs when it changes.</summary>
public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (before == this.value) return;
            UIProgressBar prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }
}

public class UISlider : UIProgressBar { }

/// <summary>A text field: value (shown on the label, or defaultText when empty), onChange, and onSubmit on Submit().</summary>
public class UIInput : MonoBehaviour
{
    public static UIInput current;
    static UIInput mSelection;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = string.Empty;
    [SerializeField] string mDefaultText = string.Empty;

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? string.Empty;
            if (value == mValue) return;
            mValue = value;
            UpdateLabel();
            Run(onChange);
        }
    }

    public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? string.Empty; UpdateLabel(); } }

    public bool isSelected
    {
        get { return mSelection == this; }
        set { if (value) mSelection = this; else if (mSelection == this) mSelection = null; }
    }

    public void Submit() { Run(onSubmit); }

    void UpdateLabel()
    {
        if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText;
    }

    void Run(List<EventDelegate> list)
    {
        UIInput prev = current;
        current = this;
        EventDelegate.Execute(list);
        current = prev;
    }
}

/// <summary>A drop-down list of items; a click opens it (or closes it, unless keepDropList); onChange runs when value changes.</summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool keepDropList;
    [SerializeField] string mValue;
    bool mOpen;

    public string value
    {
        get { return mValue; }
        set
        {
            if (mValue == value) return;
            mValue = value;
            UIPopupList prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
            if (!keepDropList) Close();
        }
    }

    public void OnClick()
    {
        if (mOpen && !keepDropList) Close();
        else mOpen = enabled && items.Count > 0;
    }

    public void Close() { mOpen = false; }
}

/// <summary>Keeps added lines and shows them on the label of its object.</summary>
public class UITextList : MonoBehaviour
{
    readonly List<string> mLines = new List<string>();

    public void Add(string text) { mLines.Add(text); Show(); }
    public void Clear() { mLines.Clear(); Show(); }

    void Show()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = string.Join("\n", mLines);
    }
}
