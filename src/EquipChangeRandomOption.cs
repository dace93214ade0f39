/*
 * A popup that lets the player reroll one random option on a piece of equipment. Show loads the
 * equipment's table data and builds a scroll list of its non-empty random abilities. Selecting an
 * entry refreshes the price label and the min ~ max range of every option that entry's group can
 * roll. Both change buttons first check coins in CheckCondition. A single change goes through a
 * confirm popup to SendEquipChangeOption, and a consecutive change goes through a chooser for a
 * target ability; both send EquipChangeOption with the selected group id. OnEquipChangeOptionOk
 * applies a returned result, logs the old and new options, notifies the caller's delegate and
 * hides.
 */
using System.Text;
using System.Collections.Generic;

public class EquipChangeRandomOption : PopupBase
{
    /// <summary>
    /// Static, so these hold the last request's index, group and target ability across every
    /// instance; each is written just before an EquipChangeOption send.
    /// </summary>
    public static int SELECTED_OPTION_INDEX = 0;
    public static int SELECTED_GROUPID = 0;
    /// <summary>
    /// Only the consecutive path sets this; the single-change path sends ABILITY.None and leaves
    /// the previous value here.
    /// </summary>
    public static ABILITY SELECTED_ABILITY = 0;

    private EquipmentInfo mEquipInfo = null;
    private EquipmentData mEquipData = null;
    private int mSelectedOptionIdx = 0;

    public delegate void OnOptionChangedDelegate(EquipChangeRandomOption sender, Ability changedAbility, EquipOptionChangeResult result);

    private OnOptionChangedDelegate mOnOptionChangedDelegate = null;

    /// <summary>
    /// Holds only the abilities whose Id is non-zero, so its indices can differ from
    /// randomOption.abilities: abilities [A, empty, B] give [A, B], and picking B gives index 1,
    /// not 2. That filtered index is also what gets passed to FindEquipmentDataWithOptionIndex.
    /// </summary>
    private List<Ability> mRandomAbilities = new List<Ability>();

    #region VARIABLE
    public UIPanel panel = null;

    public UIReuseScrollView scrollView = null;
    public UILabel priceLabel = null; // required price to change.
    public UILabel[] optionNames = null;
    public UILabel[] optionValues = null;
    #endregion

    #region PROPERTY
    public EquipmentInfo EquipInfo { get { return this.mEquipInfo; } }

    public EquipmentData EquipData
    {
        get { return this.mEquipData; }
    }

    public int SelectedOptionIdx { get { return mSelectedOptionIdx; } }
    #endregion

    #region FUNCTIONS
    /// <summary>
    /// mEquipInfo is assigned before its null check, and if either the info or its table data is
    /// missing, the popup is never shown. Otherwise it shows the base popup, activates the panel,
    /// then builds the list.
    /// </summary>
    public void Show(EquipmentInfo equipInfo, OnOptionChangedDelegate onOptionChangedDelegate)
    {
        this.mEquipInfo = equipInfo;
        if (this.mEquipInfo == null)
            return;

        this.mEquipData = Global.db.GetEquipmentData(this.mEquipInfo.ItemId);
        if (this.mEquipData == null)
            return;

        this.mOnOptionChangedDelegate = onOptionChangedDelegate;

        Show();

        if (panel != null) panel.gameObject.SetActive(true);
        InitLayout();
    }

    /// <summary>
    /// Deactivates the panel as well, which Show turns back on.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        if (panel != null) panel.gameObject.SetActive(false);
    }

    void InitLayout()
    {
        if (this.mEquipInfo == null)
            return;

        if (scrollView == null)
            return;

        // Every Show starts with the first entry selected.
        this.mSelectedOptionIdx = 0;

        this.mRandomAbilities.Clear();
        var abilities = this.mEquipInfo.randomOption.abilities;
        foreach (var it in abilities)
        {
            // An Id of 0 marks an empty slot, which gets no row in the list.
            if (it.Id == 0)
                continue;

            this.mRandomAbilities.Add(it);
        }

        // The item callback reads mRandomAbilities and mSelectedOptionIdx when it runs, so rows
        // bound later reflect the current selection; a click selects by the row's list index.
        scrollView.Init(this.mRandomAbilities.Count, delegate (UIListItem item, int index)
        {
            var scrollItem = item.GetContent<EquipAbilityScrollItem>();
            if (scrollItem != null)
            {
                if (index < this.mRandomAbilities.Count)
                {
                    scrollItem.Init(this.mRandomAbilities[index], false, delegate (EquipAbilityScrollItem clicked)
                    {
                        SelectOption(clicked.ListItem.Index);
                    });

                    if (index == this.mSelectedOptionIdx)
                    {
                        scrollItem.SetSelected(true);
                    }
                    else
                    {
                        scrollItem.SetSelected(false);
                    }
                }
            }
        });

        UpdateRequiredMaterials();
        UpdateApplyAbleRandomOption();
    }

    /// <summary>
    /// The price is taken from the table row for the selected filtered index. For a consecutive
    /// change it is multiplied by the consecutive count: a price of 1000 with a count of 10 needs
    /// 10000 coins. When coins fall short, an OK/Cancel popup appears whose OK hides this popup and
    /// opens the gold shop, and false is returned.
    /// </summary>
    bool CheckCondition(bool consecutive)
    {
        // check price
        var data = Global.db.FindEquipmentDataWithOptionIndex(this.mEquipInfo.ItemId, this.mSelectedOptionIdx);

        var requiredCoin = data.optionChangePrice;
        if (consecutive)
        {
            requiredCoin *= Global.constant.EquipOptionConsecutiveChangeCount;
        }

        if (requiredCoin > Global.me.Coin)
        {
            Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), delegate()
            {
                Hide();
                Global.sceneMgr.MoveToGoldShop();
            }, null, null);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Group id 0 is used if the selection is out of range. The chooser popup lists that group's
    /// option data, and its callback records the group, index and chosen ability type, then sends
    /// the change with the consecutive flag set to true.
    /// </summary>
    public void OnClickDoConsecutiveChangeOption()
    {
        if (!CheckCondition(true))
            return;

        var optionGroupId = 0;
        if (this.mRandomAbilities.Valid(this.mSelectedOptionIdx))
        {
            optionGroupId = this.mRandomAbilities[this.mSelectedOptionIdx].RandOptionGroupId;
        }
        var randomOptionDatas = Global.db.GetRandomOptionDataWithOptionGroup(optionGroupId);

        EquipmentData equipData = Global.db.FindEquipmentDataWithOptionIndex(this.mEquipInfo.ItemId, this.mSelectedOptionIdx);
        EquipmentOptionChangePopup popup = Global.GetPrefab<EquipmentOptionChangePopup>();
        popup.Show(equipData, randomOptionDatas, delegate (RandomOptionData optionData)
        {
            var ability = GetSelectedAbility();
            if (ability == null)
                return;

            SELECTED_GROUPID = ability.RandOptionGroupId;
            SELECTED_OPTION_INDEX = this.mSelectedOptionIdx;
            SELECTED_ABILITY = (ABILITY)optionData.type;

            Global.packetTransfer.EquipChangeOption(this.gameObject, mEquipData, SELECTED_GROUPID, true, SELECTED_ABILITY);
        });
    }

    /// <summary>
    /// Builds the confirm text: the ability name in the random-ability color, closed by the NGUI
    /// "[-]" color reset, then its value on the next line.
    /// </summary>
    public void OnClickDoChangeOption()
    {
        if (!CheckCondition(false))
            return;

        var ability = GetSelectedAbility();
        if (ability == null)
            return;

        StringBuilder abText = new StringBuilder();
        abText.Append(CommonColor.abilityRandom);
        abText.Append(ability.Name);
        abText.Append("[-]");
        abText.Append("\n");
        abText.Append(ability.GetParamText());

        // The method is named by string for the OK button, so renaming SendEquipChangeOption must
        // also change this string.
        Global.popup.ShowOkCancel(string.Format(Localization.Get("LB_CHANGE__EQUIP_OPT"), abText.ToString()), gameObject, "SendEquipChangeOption", string.Empty);
    }

    void SendEquipChangeOption()
    {
        var ability = GetSelectedAbility();
        if (ability == null)
            return;

        SELECTED_GROUPID = ability.RandOptionGroupId;
        SELECTED_OPTION_INDEX = this.mSelectedOptionIdx;
        Global.packetTransfer.EquipChangeOption(this.gameObject, this.mEquipData, SELECTED_GROUPID, false, ABILITY.None);
    }

    /// <summary>
    /// The equipment info is copied before it changes so the log gets both the old and new option
    /// strings. An empty tryOption means the new option is read directly; otherwise ReadTryOption
    /// receives both strings.
    /// </summary>
    public void OnEquipChangeOptionOk(EquipOptionChangeResult result)
    {
        if (this.mEquipInfo == null)
            return;

        var ability = GetSelectedAbility();
        if (ability == null)
            return;

        var prevEquip = mEquipInfo.Copy(true);

        if (string.IsNullOrEmpty(result.tryOption))
            this.mEquipInfo.randomOption.ReadOption(result.option);
        else
            this.mEquipInfo.randomOption.ReadTryOption(result.option, result.tryOption, 0);

        Global.nmlog.EquipChangeOption(this.mEquipData, prevEquip.randomOption.GetOptionAsString(), this.mEquipInfo.randomOption.GetOptionAsString());

        if (this.mOnOptionChangedDelegate != null)
            this.mOnOptionChangedDelegate(this, ability, result);

        Hide();
    }

    public override void OnClickCancel()
    {
        Hide();
    }

    /// <summary>
    /// Clears the highlight on every item currently held in scrollView.mList.
    /// </summary>
    public void DeselectAllOptions()
    {
        var list = this.scrollView.mList;
        for (int i = 0; i < list.Count; i++)
        {
            var scrollItem = list[i].GetContent<EquipAbilityScrollItem>();
            if (scrollItem != null)
            {
                scrollItem.SetSelected(false);
            }
        }
    }

    /// <summary>
    /// Out-of-range indices are ignored. The order is: clear all highlights, store the index,
    /// highlight the new row, then refresh the price and the range labels for it.
    /// </summary>
    public void SelectOption(int optionIdx)
    {
        if (this.mRandomAbilities == null)
            return;

        if (optionIdx < 0 || optionIdx >= this.mRandomAbilities.Count)
            return;

        DeselectAllOptions();

        this.mSelectedOptionIdx = optionIdx;
        var item = GetSelectedAbilityItem();
        if (item != null)
        {
            item.SetSelected(true);
        }

        UpdateRequiredMaterials();
        UpdateApplyAbleRandomOption();
    }

    public Ability GetSelectedAbility()
    {
        if (this.mRandomAbilities == null || this.mSelectedOptionIdx < 0 || this.mSelectedOptionIdx >= this.mRandomAbilities.Count)
        {
            return null;
        }

        return this.mRandomAbilities[this.mSelectedOptionIdx];
    }

    /// <summary>
    /// Returns null when the scroll view has no item for the selected index.
    /// </summary>
    public AbilityListItem GetSelectedAbilityItem()
    {
        var uiListItem = this.scrollView.GetItem(this.mSelectedOptionIdx);
        if (uiListItem != null)
        {
            var scrollItem = uiListItem.GetContent<EquipAbilityScrollItem>();
            if (scrollItem != null)
            {
                return scrollItem.abilityListItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike CheckCondition, this checks both the table row and the label before writing the
    /// price.
    /// </summary>
    public void UpdateRequiredMaterials()
    {
        var data = Global.db.FindEquipmentDataWithOptionIndex(this.mEquipInfo.ItemId, this.mSelectedOptionIdx);

        if (data != null && priceLabel)
        {
            priceLabel.text = CommonUtil.GetRequiredCoin(data.optionChangePrice, false);
        }
    }

    void UpdateApplyAbleRandomOption()
    {
        UpdateApplyAbleRandomOption(this.mSelectedOptionIdx);
    }

    /// <summary>
    /// Label slot i shows the min ~ max range of the group's option data at i, with percent types
    /// converted through permillage normalization; slots with no data are blanked. An invalid index
    /// falls back to group id 0.
    /// </summary>
    void UpdateApplyAbleRandomOption(int optionIndex)
    {
        var optionGroupId = 0;
        if (this.mRandomAbilities.Valid(optionIndex))
        {
            optionGroupId = this.mRandomAbilities[optionIndex].RandOptionGroupId;
        }

        var randomOptionDatas = Global.db.GetRandomOptionDataWithOptionGroup(optionGroupId);

        Ability ableMin = new Ability();
        Ability ableMax = new Ability();

        // The loop is driven by optionNames, so optionValues needs at least as many entries.
        for (var i = 0; i < optionNames.Length; i++)
        {
            if (randomOptionDatas != null && randomOptionDatas.Valid(i))
            {
                // min
                ableMin.Id = (ABILITY)randomOptionDatas[i].type;
                if (Ability.IsPercent(ableMin.Id))
                {
                    ableMin.Param = CommonUtil.GetNormalizedPermillage(randomOptionDatas[i].min);
                }
                else
                {
                    ableMin.Param = randomOptionDatas[i].min;
                }

                // max
                ableMax.Id = (ABILITY)randomOptionDatas[i].type;
                if (Ability.IsPercent(ableMin.Id))
                {
                    ableMax.Param = CommonUtil.GetNormalizedPermillage(randomOptionDatas[i].max);
                }
                else
                {
                    ableMax.Param = randomOptionDatas[i].max;
                }

                optionNames[i].text = ableMin.Name;
                optionValues[i].text = string.Format("{0} ~ {1}", ableMin.GetParamText(),
                    ableMax.GetParamText());
            }
            else
            {
                optionNames[i].text = string.Empty;
                optionValues[i].text = string.Empty;
            }
        }
    }
    #endregion
}
