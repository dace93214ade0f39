/*
 * Shows one item in an inventory or equipment slot: icon, grade stars, slot frame, enchant label,
 * lock overlay and tooltips. The public SetData overloads record either a MyItem or an
 * EquipmentInfo. They then funnel into the private SetData, which looks the item up in Global.db
 * and drives UpdateGradeInfo, UpdateSlotBG, UpdateEnchantInfo and SetUpgradeRate. InitData returns
 * the slot to an empty, locked state. Press and release drive tooltips: own items get a delayed
 * coroutine tooltip and other users' items an immediate one, while slots with showGatherPlace open
 * gather info on click instead.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class EquipSlot : MonoBehaviour
{
	public GameObject lockSprite;
	public UILabel labelUnlockLv;
	public GameObject alarmSprite;
	public UILabel enchantLabel;
    public UILabel upgradeRate;
	public GameObject gradeObj;
    public UITexture icon;
	/// <summary>
	/// Gates both OnPress and OnRelease; without it no tooltip is shown or hidden.
	/// </summary>
	public bool showTooltip;
	/// <summary>
	/// SMALL uses the common_slot02 frame family and other non-MANUAL sizes use common_slot04;
	/// MANUAL leaves the sprite untouched.
	/// </summary>
	public SlotSize size = SlotSize.SMALL;

	protected bool showingTooltip = false;
	protected ItemData itemData;
	protected MyItem itemInfo;
	protected string itemName;
	protected int itemId;
	/// <summary>
	/// Chooses the tooltip path on press: true runs the delayed UpdateToolTip coroutine, false
	/// shows UserSlotToolTip at once.
	/// </summary>
	protected bool my = true;
	protected bool showGatherPlace = false;

	private UISprite slotSprite;
	private UIButton slotButton;
	private EquipmentInfo equipmentInfo;

    /// <summary>
    /// Captured from the first star sprite on first use. The awaken name is the "_red" variant when
    /// the atlas has it, otherwise the same sprite.
    /// </summary>
    private string gradeSpriteName;
    private string awakenSpriteName;

    private Vector2 iconSize = Vector2.zero;

	public bool Alarm
	{
        set
        {
			if (alarmSprite != null)
			{
                alarmSprite.SetActive(value);
            }
        }
	}

	public UISprite SlotSprite
	{
		get
		{
			if (null == slotSprite)
			{
				// Looked up lazily and cached, so the component is fetched once per slot.
				slotSprite = GetComponent<UISprite>();
			}

			return slotSprite;
		}
	}

	public UIButton SlotButton
	{
		get
		{
			if (null == slotButton)
			{
				slotButton = GetComponent<UIButton>();
			}

			return slotButton;
		}
	}

    private Vector2 IconSize
    {
        get
        {
            if(iconSize.x == 0)
            {
                // 값이 없으면, 이곳에서 알아서 구해준다
                iconSize = icon.localSize;
            }

            return iconSize;
        }
    }

	public bool My
	{
		get { return my; }
		set { my = value; }
	}

	private void UpdateGradeInfo(int grade)
	{
        // Stars cap at 6 and the excess becomes awakened stars; for example, grade 8 shows 6 stars
        // with the first 2 drawn as awakened, while grade 4 shows 4 plain stars.
        UpdateGradeInfo(Mathf.Min(6, grade), Mathf.Max(0, grade - 6));
	}

    public void SetUpgradeRate(int rate)
    {
        if (upgradeRate == null)
        {
            return;
        }

        // 0 and 100 both clear the label; 35 shows "35%".
        if (rate == 0 || rate == 100)
        {
            upgradeRate.SetText(null);
        }
        else
        {
            upgradeRate.SetText(rate + "%");
        }
    }

	private void UpdateGradeInfo(int grade, int awaken)
	{
        if (gradeObj == null)
        {
            return;
        }

		// Grade 0 hides the whole star container and skips the per-star work.
		gradeObj.SetActive(grade > 0);

        if (!gradeObj.activeSelf)
        {
            return;
        }

        int childCount = gradeObj.transform.childCount;

		for (int i = 0; i < childCount; ++i)
		{
			Transform child = gradeObj.transform.GetChild(i);

            // 설계 불량인데?
			if (child == null) continue;

			// Child i shows when i < grade; for example, grade 3 shows children 0, 1 and 2.
			child.gameObject.SetActive(grade > i);

			UISprite sp = child.GetComponent<UISprite>();

			if (sp != null)
			{
                // The names are read once, before any star is recoloured, because later calls
                // overwrite spriteName and would otherwise capture the red variant.
                if (String.IsNullOrEmpty(gradeSpriteName))
                {
                    gradeSpriteName = sp.spriteName;

                    string awakenSpriteNameCandidate = sp.spriteName + "_red";

                    if (sp.atlas.GetSprite(awakenSpriteNameCandidate) != null)
                    {
                        awakenSpriteName = awakenSpriteNameCandidate;
                    }
                    else
                    {
                        awakenSpriteName = gradeSpriteName;
                    }
                }

				sp.spriteName = (i < awaken) ? awakenSpriteName : gradeSpriteName;
			}
		}
	}

	private void UpdateSlotBG(int grade)
	{
		// Hero map items always get a fixed frame, whatever their grade or the slot size.
		if (itemData != null && itemData.IsHeroMap())
		{
			if (SlotSprite)
			{
				SlotSprite.spriteName = "BioMetrics_frame";

				if (SlotButton)
				{
					// The button's normal sprite is kept equal to the frame so returning to the
					// normal state does not swap the frame back.
					SlotButton.normalSprite = SlotSprite.spriteName;
				}
			}
			
			return;
		}

        if (size != SlotSize.MANUAL)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append((size == SlotSize.SMALL) ? "common_slot02" : "common_slot04");

            // The grade suffix caps at 6; for example, a SMALL slot with grade 1 gets
            // "common_slot02", grade 3 gets "common_slot022", and grade 9 gets "common_slot026".
            if (grade > 1)
            {
                sb.Append(Mathf.Min(grade - 1, 6));
            }

            if (SlotSprite)
            {
                SlotSprite.spriteName = sb.ToString();
                
                if (SlotButton)
                {
                    SlotButton.normalSprite = SlotSprite.spriteName;
                }
			}
		}
	}

	private void UpdateEnchantInfo(int enchant)
	{
        if (enchantLabel == null)
        {
            return;
        }

		// Enchant 0 or less hides the label; 5 shows "+5".
		bool visible = enchant > 0;
		enchantLabel.enabled = visible;

        if (enchantLabel != null)
        {
            enchantLabel.gameObject.SetActive(visible);
        }

		if (visible)
		{
            enchantLabel.text = string.Format("+{0}", enchant);
            enchantLabel.MarkAsChanged();
		}
	}

	private void SetData(int itemId, int enchantLevel, MyHeroInfo heroInfo, bool showGatherPlace)
	{
		this.itemId = itemId;
		this.showGatherPlace = showGatherPlace;

		itemName = null;

		// The slot is unlocked and the alarm cleared before filling, so a reused slot keeps no
		// earlier state.
		SetLock(false, 0);
		Alarm = false;

		int grade = 0;

		itemData = Global.db.GetItemData(itemId);
        bool displayGradeStar = false;

		if (itemData != null)
		{
            icon.gameObject.SetActive(true);

			if (heroInfo != null)
			{
				EquipmentInfo.SetIcon(ref icon, ref itemName, itemData, enchantLevel, heroInfo);
			}
			else
			{
				// 0906 서버로부터 아이템ID와 강화레벨만 받기 때문에, 이렇게 강제로 set해줌
				CommonUtil.SetExtendTexture(icon, itemData.Icon, itemData.Icon_Alpha);
			}

			grade = itemData.displayGrade;

			// Items without a grade use 0, giving the base frame and no stars.
			if (!itemData.HasGrade())
			{
				grade = 0;
			}

			displayGradeStar = itemData.DisplayGradeStar();
        }

        // Stars need DisplayGradeStar, but the frame below still uses the item's grade.
        UpdateGradeInfo(displayGradeStar ? grade : 0);

		UpdateSlotBG(grade);
		UpdateEnchantInfo(enchantLevel);
        SetUpgradeRate(0);
    }

    public void SetData(int itemId, int enchantLevel = 0, bool showGatherPlace = true, MyItem itemInfo = null)
	{
		this.itemInfo = itemInfo;
		// Clearing equipmentInfo makes UserSlotToolTip fall back to database abilities for this
		// slot.
		this.equipmentInfo = null;

		SetData(itemId, enchantLevel, null, showGatherPlace);
	}

    public void SetData(EquipmentInfo equipInfo, int enchantLevel, MyHeroInfo heroInfo)
    {
		this.itemInfo = null;
		this.equipmentInfo = equipInfo;
		// Equipment slots never show gather places, so their press shows tooltips instead.
		SetData(equipInfo.ItemId, enchantLevel, heroInfo, false);
    }

	public virtual void InitData()
	{
        if (size != SlotSize.MANUAL)
        {
            string baseImageName = (size == SlotSize.SMALL) ? "common_slot02" : "common_slot04";

            if (SlotSprite)
            {
                SlotSprite.spriteName = baseImageName;
            }
		}

		itemData = null;
		this.equipmentInfo = null;
		itemId = 0;
		showGatherPlace = false;

		itemName = null;

		// Unlock level 0 shows the lock sprite without the level label.
		SetLock(true, 0);
		Alarm = false;

        if (enchantLabel != null)
        {
            enchantLabel.gameObject.SetActive(false);
        }

        icon.gameObject.SetActive(false);

        if (gradeObj != null)
        {
            gradeObj.SetActive(false);
        }

        SetUpgradeRate(0);
    }

    public virtual void OnClick()
    {
		if (null == itemData) return;

		if (showGatherPlace)
		{
			Global.itemGatherInfo.Show(itemId);
		}
    }
    
    public IEnumerator UpdateToolTip()
    {
		// If OnRelease stops the coroutine within 0.5 seconds, a short tap shows no tooltip.
		yield return new WaitForSeconds(0.5f);

        StringBuilder sb = new StringBuilder();

		// Per-item abilities from MyItem take priority over the database template's abilities.
		if (itemInfo != null)
		{
			for (int i = 0; i < itemInfo.Abilities.Count; i++)
			{
				Ability.ComposeAbilityDesc(itemInfo.Abilities[i].Id, itemInfo.Abilities[i].Param, i, ref sb);
			}
		}
		else
		{
            for (int i = 0; i < itemData.abilities.Count; i++)
            {
				Ability.ComposeAbilityDesc(itemData.abilities[i].Id, itemData.abilities[i].Param, i, ref sb);
			}
        }

		showingTooltip = true;
		
        Global.tooltip.Show(itemName, sb.ToString(), transform.position.x, transform.position.y, icon.width);
    }
    
    private void UserSlotToolTip()
    {
		StringBuilder sb = new StringBuilder();

		// Special equipment, regular equipment and ISO8 items with a MyItem each build their own
		// text. Any other type shows an empty description.
		if (itemData.itemType == ITEM_TYPE.EquipSpecial)
		{
			if (itemName == null)
			{
				itemName = itemData.Name;
			}

			sb.Append(itemData.GetSpecialEquipAbilityDesc(equipmentInfo, null));
		}
		else if (itemData.IsEquipType())
		{
			if (equipmentInfo != null)
			{
				sb.Append(equipmentInfo.Desc);
			}
			else
			{
				for (int i = 0; i < itemData.abilities.Count; ++i)
				{
					Ability.ComposeAbilityDesc(itemData.abilities[i].Id, itemData.abilities[i].Param, i, ref sb);
				}
			}

			if (itemName == null)
			{
				itemName = itemData.Name;
			}
		}
		else if ((itemData.IsISO8Type()) && (itemInfo != null))
		{
            sb.Append(itemInfo.Desc);
            // Unlike the other branches, this one overwrites any existing itemName.
            itemName = itemInfo.Name;
		}
		
		showingTooltip = true;

		Global.tooltip.Show(itemName, sb.ToString(), transform.position.x, transform.position.y, icon.width);
        
    }
    
    public void OnPress()
    {
		if (null == itemData) return;
        if (!showTooltip) return;

        if (!showGatherPlace)
        {
			if (my == true)
			{
				StartCoroutine("UpdateToolTip");
			}
			else
			{
				UserSlotToolTip();
			}
        }
    }

    public void OnRelease()
    {
		if (null == itemData) return;
        if (!showTooltip) return;

		showingTooltip = false;

        // Stopping by name matches the string-based StartCoroutine in OnPress.
        StopCoroutine("UpdateToolTip");

        if (!showGatherPlace)
        {
            Global.tooltip.Hide();
        }
    }

	public void SetLock(bool isLock, int unlockLevel)
	{
		if (lockSprite != null)
		{
			lockSprite.SetActive(isLock);
		}

		if (labelUnlockLv != null)
		{
			// The level label appears only on a locked slot with a positive unlock level,
			// formatted through the COMMON_LV string.
			bool showLabel = isLock && unlockLevel > 0;
			labelUnlockLv.gameObject.SetActive(showLabel);

			if (showLabel == true)
			{
				labelUnlockLv.text = string.Format(Localization.Get("COMMON_LV"), unlockLevel);
			}
		}
	}
}
