/*
 * Shows a popup that lists the player's heroes eligible for an evolution, awakening or
 * tier-evolution ticket, lets the player pick one, and reports the pick or a cancel through two
 * delegates. The caller sets the delegates and then calls Show(title, target, type). Show fills
 * mHeroList from Global.me according to the type, closes with a message when the list is empty,
 * and otherwise sets up the reusable scroll view and the use button. Clicking a row stores its
 * index and hero. OnClickUse opens a confirmation whose OK calls DoEvoluteAwake by name, which
 * fires the select delegate and closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SelectEvoluteAwakeHeroPopup : PopupBase
{
    /// <summary>
    /// Picks which Global.me hero query Show runs and which confirmation text OnClickUse uses; each
    /// LUXURY variant runs the same query as its plain form with an extra true argument, and NONE
    /// matches no case in Show.
    /// </summary>
    public enum SELECT_TYPE
    {
        NONE = 0,
        EVOLUTE,
        AWAKEN,
        LUXURY_EVOLUTE,
        LUXURY_AWAKEN,
		TIER_EVOLUTE,
		LUXURY_TIER_EVOLUTE
    }

	public delegate void OnSelectDelegate(MyHeroInfo selected, SELECT_TYPE type);

	public delegate void OnCancelDelegate(SELECT_TYPE type);

    // --------------------------------------------------
    // inspector
    // --------------------------------------------------
    public UILabel         labelTitle;
    public UIReuseScrollView  scrollView;
    public UIButton        btnCancel;
    public UIButton        btnUse;

	/// <summary>
	/// Ticket target level: Show queries with one less than this value, and the evolution and
	/// awakening confirmations show it. For example, EVOLUTE with target 5 lists heroes at
	/// evolution 4.
	/// </summary>
	private int mTargetHeroEvoAwake = 0;
	private SELECT_TYPE mSelectType = SELECT_TYPE.NONE;

	private List<MyHeroInfo> mHeroList = null;
	private MyHeroInfo mSelectedHero = null;
	/// <summary>
	/// -1 means no row is selected; the index is kept apart from mSelectedHero so the scroll view
	/// callback can re-highlight the row when it is rebuilt.
	/// </summary>
	private int mSelectedIndex = -1;

	private OnSelectDelegate mOnSelectDelegate = null;
	private OnCancelDelegate mOnCancelDelegate = null;

    // --------------------------------------------------
    // implement of MonoBehaviour
    // --------------------------------------------------
    void OnDestroy()
    {
        if (Global.isQuit) 
            return;

        Global.db.ClearRandomPickTable();
    }

	public void SetEnableBtnUse(bool enabled)
	{
		if (btnUse != null)
		{
			btnUse.isEnabled = enabled;
		}
	}
    
	public void Show(string title, int targetHeroEvoAwake, SELECT_TYPE type, bool bLuxuryUpgradeHeroTicket = false)
	{
		if (labelTitle != null)
		{
			labelTitle.text = title;
		}

		mTargetHeroEvoAwake = targetHeroEvoAwake;
		mSelectType = type;
		// With no hero selected, RefreshUI keeps the use button disabled until a row is clicked.
		mSelectedHero = null;

		switch (type)
		{
		case SELECT_TYPE.AWAKEN:
			// Awakening passes both the previous level and the target, e.g. target 3 queries with
			// (2, 3).
			mHeroList = Global.me.GetHeroesWithAwaken(targetHeroEvoAwake - 1, targetHeroEvoAwake);
			break;

		case SELECT_TYPE.EVOLUTE:
			mHeroList = Global.me.GetHeroesWithEvolution(targetHeroEvoAwake - 1);
			break;
		

		case SELECT_TYPE.LUXURY_AWAKEN:
			mHeroList = Global.me.GetHeroesWithAwaken(targetHeroEvoAwake - 1, targetHeroEvoAwake, true);
			break;

		case SELECT_TYPE.LUXURY_EVOLUTE:
			mHeroList = Global.me.GetHeroesWithEvolution(targetHeroEvoAwake - 1, true);
			break;

		case SELECT_TYPE.TIER_EVOLUTE:
			mHeroList = Global.me.GetHeroesWithTierEvolution();
			break;
		case SELECT_TYPE.LUXURY_TIER_EVOLUTE:
			mHeroList = Global.me.GetHeroesWithTierEvolution(true);
			break;
		}

		// For an empty list the base Show() is never called, so only the message appears and the
		// popup closes.
		if (mHeroList.Count == 0)
		{
			Global.popup.ShowOk(Localization.Get("RANKUP_TICKET_NOT_HERO"));

			Close();
			return;
		}

		// The base Show runs first, then the rows are built and the button state is set from the
		// reset selection.
		Show();
	
		InitItemList();
		RefreshUI();
	}

	public void SetDelegate_OnSelect(OnSelectDelegate onDelegate)
	{
		mOnSelectDelegate = onDelegate;
	}

	public void SetDelegate_OnCancel(OnCancelDelegate onDelegate)
	{
		mOnCancelDelegate = onDelegate;
	}

    // --------------------------------------------------
    // initialize
    // --------------------------------------------------
    private void RefreshUI()
	{
		// 선택한 영웅이 없다면 사용 버튼 비활성화
		if (mSelectedHero == null)
		{
			SetEnableBtnUse(false);
		}
		else
		{
			SetEnableBtnUse(true);
		}
    }

    private void InitItemList()
    {
		if (mHeroList != null)
		{
			scrollView.gameObject.SetActive(mHeroList.Count > 0);
			if (mHeroList.Count > 0)
			{
				// The callback runs for each row the scroll view fills, and it restores the
				// highlight when the row's index equals mSelectedIndex.
				scrollView.Init(mHeroList.Count, delegate(UIListItem item, int index)
					{
						SelectEvoluteAwakeHeroListItem content = item.GetContent<SelectEvoluteAwakeHeroListItem>();

						if (index < mHeroList.Count)
						{
							content.InitData();
							content.SetData(mHeroList[index], gameObject);

							// 선택된 항목이면 표시
							if (mSelectedIndex == index)
							{
								content.SetVisibleSelected(true);
							}
						}
					});
			}
		}
    }

    // --------------------------------------------------
    // ui event handlers
    // --------------------------------------------------
    public void OnClickUse()
	{
		if (mSelectedHero != null)
		{
			if (mSelectType == SELECT_TYPE.EVOLUTE || mSelectType == SELECT_TYPE.LUXURY_EVOLUTE)
			{
				// The confirmation receives this gameObject and the method name, so its OK button
				// calls DoEvoluteAwake; the selection stays unchanged until then.
				Global.popup.ShowOkCancel(string.Format(Localization.Get("RANKUP_TICKET_USE"),
					mSelectedHero.Name, mTargetHeroEvoAwake), gameObject, "DoEvoluteAwake");
			}
			else if (mSelectType == SELECT_TYPE.AWAKEN || mSelectType == SELECT_TYPE.LUXURY_AWAKEN)
			{
				Global.popup.ShowOkCancel(string.Format(Localization.Get("AWAKEN_TICKET_USE"),
					mSelectedHero.Name, mTargetHeroEvoAwake), gameObject, "DoEvoluteAwake");
			}
			else if (mSelectType == SELECT_TYPE.TIER_EVOLUTE || mSelectType == SELECT_TYPE.LUXURY_TIER_EVOLUTE)
			{
				// The tier message is formatted with the hero name only, with no target level.
				Global.popup.ShowOkCancel(string.Format(Localization.Get("POPUP_MSG_ADVENCED_TICKET"),
					mSelectedHero.Name), gameObject, "DoEvoluteAwake");
			}
		}
    }
    
    /// <summary>
    /// Runs after the confirmation; it hands the stored hero and type to the select delegate, if
    /// one is set, before closing.
    /// </summary>
    public void DoEvoluteAwake()
	{
		if (mOnSelectDelegate != null)
		{
			mOnSelectDelegate(mSelectedHero, mSelectType);
		}
        Close();
	}
    
    public override void OnClickCancel()
	{
		if (mOnCancelDelegate != null)
		{
			mOnCancelDelegate(mSelectType);
		}
        Close();
	}

	// --------------------------------------------------
	public void SelectItem(int index, bool selected)
	{
		// Looks up the row at the stored mSelectedIndex; when the scroll view returns null for it,
		// nothing is changed.
		UIListItem item = scrollView.GetItem(mSelectedIndex);
		if (item != null)
		{
			SelectItem(item.GetContent<SelectEvoluteAwakeHeroListItem>(), selected);
		}
	}

	public void SelectItem(SelectEvoluteAwakeHeroListItem content, bool selected)
	{
		if (content != null)
		{
			content.SetVisibleSelected(selected);
		}
	}

	public void OnClick_SelectEvoluteAwakeListItem(SelectEvoluteAwakeHeroListItem content)
	{
		// 이전 선택 해제
		if (mSelectedIndex >= 0)
		{
			SelectItem(mSelectedIndex, false);
		}

		// 선택
		mSelectedIndex = content.ListItem.Index;
		mSelectedHero = content.HeroInfo;
		SelectItem(content, true);

		RefreshUI();
	}

	public void OnClick_CancelEvoluteAwakeListItem(SelectEvoluteAwakeHeroListItem content)
	{
		// 이전 선택 해제
		if (mSelectedIndex >= 0)
		{
			SelectItem(mSelectedIndex, false);
		}
		mSelectedIndex = -1;
		mSelectedHero = null;

		RefreshUI();
	}
}
