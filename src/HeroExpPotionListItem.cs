/*
 * Draws one row of an experience-potion picker. SetData binds an item, a hero copy and two
 * callbacks. Each plus, minus, max and cancel handler asks isButtonClickable first, then passes a
 * count change to onItemCountChanged, which may adjust the running total by reference. The
 * UseCountTotal setter then redraws the labels, and UpdateButtonEnable refreshes the buttons.
 * SetData must come before any click, because the handlers read the item and callbacks it stores.
 */
using UnityEngine;

public class HeroExpPotionListItem : MonoBehaviour
{
	public delegate void OnItemCountChanged(int exp, ref int useCountTotal, int useCount);
	public delegate bool IsButtonClickable();

	public UITexture texture;
	public UILabel name;
	public UILabel exp;

	public UILabel useCountLabel;
	public UILabel remainingCount;
	public UIButton btnMinus;
	public UIButton btnPlus;
	public UIButton btnAll;
	public UIButton btnCancel;

	public GameObject ui;
	public GameObject heroMapBg;
	
	private OnItemCountChanged onItemCountChanged;
	private IsButtonClickable isButtonClickable;
	private int useCountTotal = 0;

	/// <summary>
	/// Setting this shows remaining as owned minus used: with 10 owned and 3 used it shows 7 in the
	/// highlight color plus the multiplied count, while 0 shows white with an empty label.
	/// </summary>
	public int UseCountTotal
	{
		get { return useCountTotal; }
		set
		{
			useCountTotal = value;
			remainingCount.text = (itemInfo.itemCount - useCountTotal).ToString();

			if (useCountTotal != 0)
			{
				remainingCount.color = CommonColor.GetColor(0, 191, 243);
				useCountLabel.text = string.Format(Localization.Get("MULTIPLICATION_COUNT2"), useCountTotal);
			}
			else
			{
				remainingCount.color = Color.white;
				useCountLabel.text = string.Empty;
			}
		}
	}
	
	[HideInInspector] public MyItem itemInfo;

	private MyHeroInfo heroInfoClone;

	/// <summary>
	/// Hero-map items are worth the hero's tier experience instead of the item's own use value.
	/// </summary>
	public int useValue {
		get {
			return itemInfo.IsHeroMapType() ? heroInfoClone.Data.heroTierExp : itemInfo.Data.useValue;
		}
	}

	public void SetData(MyItem itemInfo, MyHeroInfo heroInfoClone, OnItemCountChanged onItemCountChanged, IsButtonClickable isButtonClickable)
	{
		this.isButtonClickable = isButtonClickable;

		ui.SetActive(true);
		this.itemInfo = itemInfo;
		this.heroInfoClone = heroInfoClone;
		this.onItemCountChanged = onItemCountChanged;

		CommonUtil.SetExtendTexture(texture, itemInfo.Data.Icon, itemInfo.Data.Icon_Alpha, false);
		name.text = itemInfo.Data.Name;
		exp.text = string.Format(Localization.Get("EXPCHIP_2"), useValue);
		if (heroMapBg)
			heroMapBg.SetActive(itemInfo.IsHeroMapType());
	
		UseCountTotal = 0;
		UpdateButtonEnable();
	}

	public void InitData()
	{
		ui.SetActive(false);
	}

	public void OnClickMinus()
	{
		if (!isButtonClickable())
			return;

		if (UseCountTotal <= 0)
		{
			UseCountTotal = 0;
			return;
		}

		// The callback gets the field by reference and may change the total. Reassigning through
		// the property then redraws the labels with whatever total it left.
		onItemCountChanged(useValue, ref useCountTotal, -1);
		UseCountTotal = useCountTotal;
		UpdateButtonEnable();
	}

	public void OnClickPlus()
	{
		if (!isButtonClickable())
			return;

		if (UseCountTotal >= itemInfo.itemCount)
		{
			UseCountTotal = itemInfo.itemCount;
			return;
		}

		onItemCountChanged(useValue, ref useCountTotal, 1);
		UseCountTotal = useCountTotal;
		UpdateButtonEnable();
	}

	public void OnClickMax()
	{
		if (!isButtonClickable())
			return;

		if (UseCountTotal >= itemInfo.itemCount)
		{
			UseCountTotal = itemInfo.itemCount;
			return;
		}

		// Requests the whole remaining amount at once: with 10 owned and 3 used this passes +7.
		onItemCountChanged(useValue, ref useCountTotal, itemInfo.itemCount - UseCountTotal);
		UseCountTotal = useCountTotal;
		UpdateButtonEnable();
	}

	public void OnClickCancel()
	{
		if (!isButtonClickable())
			return;

		if (UseCountTotal > 0)
		{
			// Passes the negated total to undo all uses, then forces the total to zero whatever
			// the callback left.
			onItemCountChanged(useValue, ref useCountTotal, -UseCountTotal);
			UseCountTotal = 0;
			UpdateButtonEnable();
		}
	}
	
	public void UpdateButtonEnable()
	{
		if (!ui.activeSelf)
			return;

		btnMinus.isEnabled = useCountTotal > 0;
		// Plus also needs the hero below max level, and All mirrors Plus. Cancel and All swap
		// places, so only one of them shows at a time.
		btnPlus.isEnabled = useCountTotal < itemInfo.itemCount && heroInfoClone.Level < heroInfoClone.LevelMax;
		btnCancel.gameObject.SetActive(useCountTotal > 0);
		btnAll.gameObject.SetActive(!btnCancel.gameObject.activeSelf);
		btnAll.isEnabled = btnPlus.isEnabled;
	}
}
