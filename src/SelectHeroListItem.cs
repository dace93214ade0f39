/*
 * A scroll-list cell that shows one reward as either an item or a hero. SetData resolves the
 * reward to ItemData or HeroData through Global.db, then SetTexture, SetGrade, SetCount and the
 * mark setters drive the child widgets from that stored state. InitData clears the stored data and
 * hides the widgets, so callers run it before SetData to drop whatever the reused cell showed
 * last. A click forwards the cell to the event target by SendMessage. The rank and selection-rate
 * widgets are driven only by their own setters.
 */
using UnityEngine;

public class SelectHeroListItem : cUIScrollListBase {
    public UISprite slotSprite;

    public UITexture imageTexture;				/// 이미지 Texture
    public GameObject haveMark;					/// 보유 여부 마크
    public GameObject gradeGo;					/// 등급 (별) 
    public UILabel labelQty;					/// 수량 라벨
    public GameObject selectedImage;			///	선택 여부 마크
    public GameObject suggestMark;              /// 서버 등급별 추천 아이템 마크

    public UILabel labelSelectedRate;
    public GameObject[] rankNumber;
    public GameObject selectedRankRoot;

    /// <summary>
    /// Object that receives OnClick_SelectHeroListItem on click; when null, clicks go nowhere.
    /// </summary>
    GameObject mEventTarget;
    RewardData mRewardData;
    ItemData mItemData;
    HeroData mHeroData;

    #region Properties
    public RewardData RewardData { get { return mRewardData; } }
    public ItemData ItemData { get { return mItemData; } }
    public HeroData HeroDta { get { return mHeroData; } }

    /// <summary>
    /// Position of this cell's data in the owning list, set by SetData.
    /// </summary>
    public int DataIndex { get; set; }
    #endregion

    #region public Method
    /// <summary>
    /// Shows or hides the rank root and every rank number together; unlike SetRankAndSelectedRate
    /// it does not pick out one rank.
    /// </summary>
    public void SetVisibleSelectedRate(bool visible) {
        if (selectedRankRoot != null) selectedRankRoot.SetActive(visible);
        if (rankNumber != null) {
            for (int i = 0; i < rankNumber.Length; ++i) {
                rankNumber[i].SetActive(visible);
            }
        }
    }

    /// <summary>
    /// Rank numbers are 1-based: element i stands for rank i+1, so rank 2 with showRank true leaves
    /// only rankNumber[1] active. A rank outside 1..Length, or showRank false, hides them all,
    /// while the root is still shown.
    /// </summary>
    public void SetRankAndSelectedRate(string selectedRate, int rank, bool showRank) {
        if (selectedRankRoot != null) selectedRankRoot.SetActive(true);
        if (labelSelectedRate != null) labelSelectedRate.text = selectedRate;
        if (rankNumber != null) {
            for (int i = 0; i < rankNumber.Length; ++i) {
                int r = i + 1;
                rankNumber[i].SetActive(showRank && rank == r);
            }
        }
    }

    public void SetVisibleHaveMark(bool visible) {
        if (haveMark != null) haveMark.SetActive(visible);
    }

    public void SetVisibleSelected(bool visible) {
        if (null != selectedImage) selectedImage.SetActive(visible);
    }

    public void SetVisibleSuggestMark(bool visible) {
        if (suggestMark != null) suggestMark.SetActive(visible);
    }


    /// <summary>
    /// Star count: a grade of 0 or less hides the whole star group; otherwise the first grade
    /// children are shown. For example, grade 3 with 5 children shows children 0–2 and hides 3 and
    /// 4. A grade above the child count shows all children.
    /// </summary>
    public void SetGrade(int grade) {
        if (gradeGo != null) {
            gradeGo.SetActive(grade > 0);
            if (gradeGo.activeSelf) {
                int childCount = gradeGo.transform.childCount;
                for (int i = 0; i < childCount; ++i) {
                    Transform child = gradeGo.transform.GetChild(i);
                    if (child != null) {
                        child.gameObject.SetActive(grade > i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A count of zero or less hides the label, but its text is still written.
    /// </summary>
    public void SetCount(int count) {
        if (labelQty != null) {
            labelQty.gameObject.SetActive(count > 0);
            labelQty.text = count.ToString();
        }
    }

    /// <summary>
    /// Hides the texture first, so a cell with neither item nor hero data shows no picture. Item
    /// data wins when both are set. The slot frame sprite changes only in the item branch, so a
    /// hero cell keeps whatever frame was set last.
    /// </summary>
    public void SetTexture() {
        if (imageTexture != null) {
            imageTexture.gameObject.SetActive(false);

            if(mItemData != null) {
                //공용영웅획득권 : 돈보이 틀 사용
                if (mItemData.IsHeroMap()) {
                    if (slotSprite) slotSprite.spriteName = "BioMetrics_frame";
                } else {
                    if (slotSprite) slotSprite.spriteName = "common_slot04";
                }
                imageTexture.gameObject.SetActive(true);
                CommonUtil.SetExtendTexture(imageTexture, mItemData.Icon, mItemData.Icon_Alpha, false);
            } else if (mHeroData != null) {
                imageTexture.gameObject.SetActive(true);
                CommonUtil.SetCharacterTexture(imageTexture, mHeroData, false);
            }
        }
    }

    /// <summary>
    /// Returns the cell to its empty state; the suggest mark is left to SetData.
    /// </summary>
    public void InitData() {
        mEventTarget = null;
        mRewardData = null;
        mItemData = null;
        mHeroData = null;

        SetTexture();
        SetVisibleHaveMark(false);
        SetVisibleSelected(false);
        SetVisibleSelectedRate(false);
        SetGrade(0);
        SetCount(0);
    }

    /// <summary>
    /// rewardData must not be null, since it is dereferenced at once. Fields that are not
    /// reassigned here keep their earlier values (for example, mHeroData for an ITEM reward), which
    /// is why the popups call InitData first.
    /// </summary>
    public void SetData(RewardData rewardData, GameObject eventTarget, int dataIndex, bool showHaveMark, bool showCount = true) {
        DataIndex = dataIndex;
        mRewardData = rewardData;
        mEventTarget = eventTarget;

        if (mRewardData.type == REWARD_TYPE.HERO) {
            mHeroData = Global.db.GetHeroData(mRewardData.value);
        }

        if (mRewardData.type == REWARD_TYPE.ITEM) {
            mItemData = Global.db.GetItemData(mRewardData.value);
        }

        SetTexture();

        SetVisibleSuggestMark(mRewardData.highlight);

        // A hero reward never shows a count; an item reward shows qty unless showCount is false.
        if (mHeroData != null) {

            //영웅 보유 마크 설정
            if (showHaveMark && Global.me.HasHeroByGroupId(mHeroData.HeroGroupId)) {
                // The have mark is only ever turned on here, so it relies on InitData having
                // hidden it.
                SetVisibleHaveMark(true);
            }

            //등급  설정
            SetGrade(mHeroData.grade);

            SetCount(0);
        } else if (mItemData != null) {
            // Only chest item types from CHEST1 to CHEST9, in enum order, show stars; other items
            // get grade 0.
            if (mItemData.itemType >= ITEM_TYPE.CHEST1 && mItemData.itemType <= ITEM_TYPE.CHEST9) {
                SetGrade(mItemData.grade);
            } else {
                SetGrade(0);
            }
            SetCount(showCount ? mRewardData.qty : 0);
        }
    }
    #endregion

    #region private Method
    /// <summary>
    /// Invoked by the UI on click. SendMessage finds the handler on the target by name, and the
    /// handler receives this cell as its argument.
    /// </summary>
    void OnClick() {
        if (mEventTarget != null) {
            mEventTarget.SendMessage("OnClick_SelectHeroListItem", this);
        }
    }
    #endregion

    /// <summary>
    /// Runs after the cell is moved to a new index; it resets the tween target of the first
    /// UIButtonOffset found in this cell or its children, if there is one.
    /// </summary>
    public override void OnLateChangeIndex(bool isIndexChanged)
    {
        UIButtonOffset buttonOffset = gameObject.GetComponentInChildren<UIButtonOffset>();
        if (buttonOffset != null)
        {
            buttonOffset.ResetTweenTarget();
        }
    }
}
