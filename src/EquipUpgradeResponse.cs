/*
 * Carries upgrade flags, raw JSON and material items; the flags start false and the list starts
 * empty.
 */
using System.Collections.Generic;

public class EquipUpgradeResponse
{
	public bool useCash = false;
	public bool autoUpgrade = false;
	public string json;
	public bool sendLog = false;
	public List<MyItem> materialList = new List<MyItem>();
}
