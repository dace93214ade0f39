/*
 * One material slot of the converter panel: Init fills it from item data or clears it, and a click
 * on a filled slot hands the item id back to the panel and empties the slot.
 */
using UnityEngine;

public class ShieldLabConvertMaterialSlot : MonoBehaviour
{
    public ShieldLabConverterPanel panel;
    public UITexture texture;
    public UISprite spriteBG;
    

    /// <summary>
    /// Zero marks an empty slot, which is what the panel's GetEmptySlot looks for.
    /// </summary>
    int itemId;
    public int ItemId { get { return itemId; } }

    public void Init(ItemData itemData, SHIELDCONVERTER_TYPE convertType)
    {
        if (null == itemData)
        {
            itemId = 0;

            if (texture)
            {
                texture.mainTexture = null;
                texture.gameObject.SetActive(false);
            }

            if (spriteBG)
                spriteBG.gameObject.SetActive(false);
        }    
        else
        {
            itemId = itemData.itemID;

            // The background sprite is shown only for Biometrics materials.
            if (spriteBG)
                spriteBG.gameObject.SetActive(convertType == SHIELDCONVERTER_TYPE.Biometrics);

            if (texture)
            {
                texture.gameObject.SetActive(true);
                CommonUtil.SetExtendTexture(texture, itemData.Icon, itemData.Icon_Alpha, false);                
            }
        }
    }

    /// <summary>
    /// The panel is told first, while this slot still holds the id, and then the slot clears itself
    /// so it counts as empty again.
    /// </summary>
    void OnClick()
    {
        // 추가된 아이템 제거
        if (itemId > 0)
        {
            if (panel)
                panel.OnClickMaterialSlot(itemId);

            Init(null, SHIELDCONVERTER_TYPE.None);
        }
    }
}
