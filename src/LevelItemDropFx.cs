using UnityEngine;

/// <summary>
/// The pick-up notice of the level screen: the item's icon and count, shown for a moment.
/// </summary>
public class LevelItemDropFx : MonoBehaviour
{
	const float ShowTime = 1.5f;

	public UITexture icon;
	public UILabel count;

	float remainTime;

	public void Show(int itemId, int itemCount)
	{
		ItemData data = Global.db.GetItemData(itemId);
		if (icon != null && data != null)
			icon.mainTexture = data.Icon;
		if (count != null)
			count.text = "x" + itemCount;
		gameObject.SetActive(true);
		remainTime = ShowTime;
	}

	void Update()
	{
		if (remainTime <= 0f)
			return;
		remainTime -= Time.deltaTime;
		if (remainTime <= 0f)
			gameObject.SetActive(false);
	}
}
