/*
 * Puts a texture, or a texture paired with a separate alpha texture through a shared helper, on
 * the slot's icon; both do nothing when no icon is assigned.
 */
using UnityEngine;

public class IconSlot : MonoBehaviour
{
    public UITexture icon;

    public void Init(Texture texture)
    {
        if (icon)
        {
            icon.mainTexture = texture;
        }
    }

    public void Init(Texture texture, Texture alpha)
    {
        if (icon)
        {
            CommonUtil.SetExtendTexture(icon, texture, alpha, false);
        }
    }
}
