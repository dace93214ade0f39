/*
 * One tab button for a special-mission act. Init stores the act and the click callback, sets up
 * the UIToggle and the drag-scroll link, and builds the sprite and label keys from the act number.
 * For act 3, for example, the sprite is "subtab3" and the label key is "LIBRARY_ACT_NAME_3".
 * OnClick passes the act to the stored callback.
 */
using UnityEngine;

public class SpecialMissionSubTab : MonoBehaviour
{
    #region Inspector
    public UISprite sprite;
    public UILabel label;
    #endregion

    #region Delegates

    /// <summary>
    /// 클릭할 경우 콜백.
    /// </summary>
    public delegate void OnClickSpecialMissionTabDelegate(int stageAct);
    #endregion

    #region Property

    public int StageAct
	{
		get { return this.stageAct; }
	}
    #endregion

    #region Fields

    /// <summary>
    /// Stays -1 until Init is called.
    /// </summary>
    private int stageAct = -1;
	private UIToggle toggle = null;

	/// <summary>
	/// 클릭할 경우 호출하는 델리게이트.
	/// </summary>
	private OnClickSpecialMissionTabDelegate onClickSpecialMissionTabDelegate = null;
    #endregion

    #region Public Methods

    /// <summary>
    /// 초기화.
    /// </summary>
    public void Init(int stageAct, int toggleIndex, int  toggleCount, UIScrollView scrollView,
		OnClickSpecialMissionTabDelegate onClickSpecialMissionTabDelegate)
	{
		this.stageAct = stageAct;
		this.onClickSpecialMissionTabDelegate = onClickSpecialMissionTabDelegate;

		toggle = GetComponent<UIToggle>();
		if (toggle != null)
		{
			// Only the tab with index 0 starts active, and the group number is the tab count, so
			// tabs set up with the same count share one exclusive group.
			toggle.startsActive = (toggleIndex == 0);
			toggle.group = toggleCount;
		}
		else
		{
			Debug.LogError( "toggle is null");
		}
		
		UIDragScrollView dragScrollView = GetComponent<UIDragScrollView>();
		if (dragScrollView != null)
		{
			dragScrollView.scrollView = scrollView;
		}
		else
		{
			Debug.LogError( "dragScrollView is null");
		}

		sprite.spriteName = string.Format("subtab{0}", stageAct);
		label.text = Localization.Get(string.Format("LIBRARY_ACT_NAME_{0}", stageAct));
	}

	/// <summary>
	/// 선택.
	/// </summary>
	public void Select( bool select)
	{
		// Uses the toggle cached by Init, so Init must run first.
		toggle.value = select;
		if (select == false)
		{
			// Deselecting also calls SetState(false) in addition to clearing the value.
			toggle.SetState(false);
		}
	}

	/// <summary>
	/// 클릭시 호출.
	/// </summary>
	public void OnClick()
	{
		if (onClickSpecialMissionTabDelegate != null)
		{
			// Without a callback a click does nothing.
			onClickSpecialMissionTabDelegate(stageAct);
		}
	}

    #endregion
}
