/*
 * A confirmation popup that lists a quantity and a price for each grade, plus their totals, before
 * a sale. The static Show forwards to the shared instance. Show_ fills one row per entry and
 * writes the sums into the last label of each array, so the last label is the total row.
 * OnClickSell closes the popup and then calls the stored sell delegate.
 */
using UnityEngine;

public class SellGradeItemConfirmPopup : AbstractPopupUI<SellGradeItemConfirmPopup>
{
    public delegate void OnClickSellDelegate();
    public UILabel[] qtyLabelList;
    public UILabel[] priceLabelList;
    public GameObject awaken;
    private OnClickSellDelegate onClickSellDelegate;

    public static void Show(int[] qtyList, int[] priceList, OnClickSellDelegate _onClickSellDelegate, bool awaken)
    {
        instance.Show_(qtyList, priceList, _onClickSellDelegate, awaken);
    }

    void Show_(int[] qtyList, int[] priceList, OnClickSellDelegate _onClickSellDelegate, bool awaken)
    {
        OnShow(null, string.Empty);

        this.onClickSellDelegate = _onClickSellDelegate;

        int totalQty = 0;
        int totalPrice = 0;

        // The loop stops at the shorter of qtyList and qtyLabelList; for example, 3 grades with 4
        // labels fill rows 0–2, and row 3 gets the totals.
        for (int i = 0; i < qtyList.Length && i < qtyLabelList.Length; ++i)
        {
            qtyLabelList[i].text = NumberToString(qtyList[i]);
            priceLabelList[i].text = NumberToString(priceList[i]);
            totalQty += qtyList[i];
            totalPrice += priceList[i];
        }
        int lastIndex = qtyLabelList.Length - 1;
        qtyLabelList[lastIndex].text = NumberToString(totalQty);
        priceLabelList[lastIndex].text = NumberToString(totalPrice);

        this.awaken.SetActive(awaken);
    }

    /// <summary>
    /// A zero value is prefixed with the CommonColor.Gray string; every value is formatted by
    /// CommonUtil.GetNumFromLanguage.
    /// </summary>
    string NumberToString(int value)
    {
        string result = string.Empty;

        if (value == 0)
        {
            result += CommonColor.Gray;
        }

        return result + CommonUtil.GetNumFromLanguage(value);
    }

    public void OnClickSell()
    {
        // Closes first, then calls the delegate; Show must have set it.
        OnClose();

        onClickSellDelegate();
    }
}
