using UnityEngine;

/// <summary>
/// Tooltip of a monster or hero slot: name, class and class sprite, shown while the slot is
/// pressed. The frame sits at the slot's position moved by the given offset.
/// </summary>
public class MobInfoTooltip : MonoBehaviour
{
	public Transform frame;
	public UILabel nameLabel;
	public UILabel classLabel;
	public UISprite synastry;

	public void Show(MobData mobData, float x, float y, float iconWidth, float offsetX, float offsetY)
	{
		Show(mobData.Name, mobData.ClassTypeName, mobData.SynastrySpriteName, x, y, iconWidth, offsetX, offsetY);
	}

	public void Show(HeroData heroData, float x, float y, float iconWidth, float offsetX, float offsetY)
	{
		Show(heroData.Name, heroData.ClassTypeName, heroData.SynastrySpriteName, x, y, iconWidth, offsetX, offsetY);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>The frame goes above the icon: half the icon width plus offsetY up, offsetX across.</summary>
	void Show(string title, string className, string spriteName, float x, float y, float iconWidth, float offsetX, float offsetY)
	{
		nameLabel.text = title;
		classLabel.text = className;
		synastry.spriteName = spriteName;
		gameObject.SetActive(true);

		frame.position = new Vector3(x, y, 0f);
		frame.localPosition += new Vector3(offsetX, iconWidth * 0.5f + offsetY, 0f);
	}
}
