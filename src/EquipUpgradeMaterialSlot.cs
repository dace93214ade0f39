/*
 * Material slot icon that can show a plus marker when empty.
 */
using UnityEngine;

public class EquipUpgradeMaterialSlot : ItemIcon
{
    public GameObject plusImage;
	public void ShowPlusImage(bool on)
    {
        plusImage.SetActive(on);        
    }
}
