/*
 * A scroll-list row for one hero that shows a portrait, name, level and two rows of grade pips,
 * with select and cancel buttons. SetData stores the hero and an event target, and InitData clears
 * both and resets every display to empty. OnClick_SelectCancel chooses between select and cancel
 * from the flag that SetVisibleSelected keeps. The click handlers only send messages to the event
 * target and never change that flag themselves.
 */
using UnityEngine;

public class SelectEvoluteAwakeHeroListItem : cUIScrollListBase
{
    public UITexture imageTexture = null;
    public UILabel labelLevel = null;
    public UILabel labelName = null;
    public GameObject btnSelect = null;
    public GameObject btnCancel = null;
    public UISprite selectedImage = null;
    public GameObject evoGradeGo;
    public GameObject awakeGradeGo;

    /// <summary>
    /// Set only by SetVisibleSelected; it decides which message OnClick_SelectCancel sends.
    /// </summary>
    bool mSelected = false;
    GameObject mEventTarget = null;

    MyHeroInfo mHeroInfo = null;
    public MyHeroInfo HeroInfo { get { return mHeroInfo; } }

    public void SetVisibleSelected( bool visible )
    {
        // The check image and cancel button follow the flag while the select button shows the
        // opposite, so when both buttons exist exactly one of them is visible.
        mSelected = visible;

        if ( null != selectedImage )
            selectedImage.gameObject.SetActive( visible );

        if ( btnSelect != null )
            btnSelect.gameObject.SetActive( !visible );

        if ( btnCancel != null )
            btnCancel.gameObject.SetActive( visible );
    }

    /// <summary>
    /// Shows the first evo (or awaken) children of each grade container and hides the rest, or
    /// hides the whole container at zero; evo 3 with 5 children turns on children 0 to 2 and off 3
    /// to 4. A value above the child count shows every child.
    /// </summary>
    public void SetGrade(int evo, int awaken)
    {
        if (evoGradeGo != null)
        {
            evoGradeGo.SetActive(evo > 0);
            // Children are only updated while the container is active, so at zero their previous
            // states are left as they were.
            if (evoGradeGo.activeSelf) {
                int childCnt = evoGradeGo.transform.childCount;
                for (int i = 0; i < childCnt; ++i) {
                    Transform child = evoGradeGo.transform.GetChild(i);
                    if (child != null) {
                        child.gameObject.SetActive(evo > i);
                    }
                }
            }
        }

        if (awakeGradeGo != null)
        {
            awakeGradeGo.SetActive(awaken > 0);
            if (awakeGradeGo.activeSelf) {
                int childCnt = awakeGradeGo.transform.childCount;
                for (int i = 0; i < childCnt; ++i) {
                    Transform child = awakeGradeGo.transform.GetChild(i);
                    if (child != null) {
                        child.gameObject.SetActive(awaken > i);
                    }
                }
            }
        }
    }

    public void SetHeroLevel( int level, int maxLevel )
    {
        if (labelLevel != null)
        {
            // Level 0 hides the label, as InitData does, although its text is still set.
            labelLevel.gameObject.SetActive( level > 0 );
            labelLevel.text = $"{level}/{maxLevel}";
        }
    }

    public void SetHeroName( string name )
    {
        if (labelName != null)
            labelName.text = name;
    }

    public void SetTexture()
    {
        if (imageTexture != null)
        {
            // The portrait is hidden first, so a null hero leaves no stale picture from a reused
            // row.
            imageTexture.gameObject.SetActive( false );

            if (mHeroInfo != null)
            {
                imageTexture.gameObject.SetActive( true );
                CommonUtil.SetCharacterTexture( imageTexture, mHeroInfo.Data );
            }
        }
    }

    /// <summary>
    /// Clearing the event target means a reset row sends no click messages until SetData runs
    /// again.
    /// </summary>
    public void InitData()
    {
        mEventTarget = null;
        mHeroInfo = null;

        SetTexture();
        SetVisibleSelected( false );
        SetGrade(0, 0);
        SetHeroLevel( 0, 0 );
        SetHeroName( string.Empty );
    }

    public void SetData( MyHeroInfo heroInfo, GameObject eventTarget )
    {
        mHeroInfo = heroInfo;
        mEventTarget = eventTarget;

        // SetTexture runs before the null check, so a null hero still hides the portrait, while
        // the name, level and grades keep their earlier values.
        SetTexture();

        if (mHeroInfo != null)
        {
            SetHeroName( mHeroInfo.Name );
            SetHeroLevel( mHeroInfo.Level, mHeroInfo.LevelMax );
            SetGrade(mHeroInfo.Grade, mHeroInfo.AwakenGrade);
        }        
    }

    public void OnClick_SelectCancel()
    {
        if ( mSelected )
        {
            OnClick_Cancel();
        }
        else
        {
            OnClick_Select();
        }
    }

    public void OnClick_Select()
    {
        if ( mEventTarget != null )
        {
            // SendMessage calls the named method on the target's scripts and passes this row, so
            // the handler can read HeroInfo.
            mEventTarget.SendMessage( "OnClick_SelectEvoluteAwakeListItem", this );
        }
    }

    public void OnClick_Cancel()
    {
        if ( mEventTarget != null )
        {
            mEventTarget.SendMessage( "OnClick_CancelEvoluteAwakeListItem", this );
        }
    }

    /// <summary>
    /// Ignores the index-change flag and always resets the tween target of the first UIButtonOffset
    /// found in the children, if there is one.
    /// </summary>
    public override void OnLateChangeIndex(bool isIndexChanged)
    {
        UIButtonOffset buttonOffset = gameObject.GetComponentInChildren<UIButtonOffset>();
        if (buttonOffset != null)
            buttonOffset.ResetTweenTarget();
    }
}
