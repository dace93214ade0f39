/*
 * One reward-item cell. Awake caches the IconSlot, the background sprite and the tooltip found on
 * the slot's object. SetData picks the background frame by item kind and grade, sets the icon and
 * the tooltip with the owned count, and shows one star per grade level. Clear puts back the plain
 * frame and empties the icon, tooltip and stars.
 */
using UnityEngine;

public class StageInfoRewardScrollItem : cUIScrollListBase
{
    public GameObject grade = null;

    IconSlot slot = null;
    UISprite spriteBG = null;
    Tooltip tooltip = null;

    void Awake()
    {
        slot        = GetComponent<IconSlot>();
        spriteBG    = GetComponent<UISprite>();
        // The tooltip is looked up on the IconSlot's object rather than on this item directly.
        tooltip     = slot.GetComponent<Tooltip>();
    }

    public void SetData(ItemData itemData)
    {
        if(spriteBG) {
            if(itemData.IsHeroMap()) {
                spriteBG.spriteName = "BioMetrics_frame"; // 히어로맵 슬롯 이미지로 변경
            } else {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append("common_slot04");
                // The frame suffix is grade minus one and appears only above grade 1; for example,
                // grade 3 gives "common_slot042", while grade 1 or an item with no grade keeps
                // "common_slot04".
                if (itemData.HasGrade() && itemData.grade > 1) {
                    builder.Append(itemData.grade - 1);
                }
                spriteBG.spriteName = builder.ToString();
            }
        }
        if(slot) {
            slot.Init(itemData.Icon, itemData.Icon_Alpha);
        }
        if (tooltip) {
            int ownCount = Global.me.inventory.GetItemCount(itemData.itemID);
            tooltip.SetData(itemData.Name,
                string.Format(Localization.Get("LB_SELL_OWNCOUNT"), ownCount));
        }
        if (grade) {
            grade.SetActive(itemData.HasGrade() && itemData.DisplayGradeStar());
            if(grade.gameObject.activeSelf) {
                // Inactive children are included, so stars hidden by an earlier item can be shown
                // again.
                var gradeSprites = grade.GetComponentsInChildren<UISprite>(true);
                for(int i = 0; i < gradeSprites.Length; i++) {
                    // The first grade-count sprites are shown; for example, grade 3 activates
                    // indices 0 to 2 and hides the rest.
                    gradeSprites[i].gameObject.SetActive(i < itemData.grade);
                }
            }
        }
    }

    public void Clear()
    {
        if(spriteBG) {
            // Resets to the plain frame also used for items without a grade.
            spriteBG.spriteName = "common_slot04";
        }
        if(slot) {
            slot.Init(null, null);
        }
        if (tooltip) {
            tooltip.SetData(string.Empty, string.Empty);
        }
        if (grade) {
            grade.SetActive(false);
        }
    }
}
