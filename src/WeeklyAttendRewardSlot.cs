/*
 * Shows one day of the weekly attendance: the day number, the reward icon and count, and a
 * completed mark.
 */
using UnityEngine;

public class WeeklyAttendRewardSlot : MonoBehaviour 
{
	public UITexture		itemTexture;
	public UILabel			dayCountLabel;
	public UILabel			itemCountLabel;
	public GameObject		completeSprite;
	public GameObject		biometricBG;

	private Animation					achiveAni;

	void Awake()
	{
		achiveAni = completeSprite.GetComponent<Animation>();
	}

	public void SetData(WeeklyAttendData attendData, int attendanceCount)
	{
		dayCountLabel.text = attendData.count.ToString();

		if (RewardData.IsItemTable(attendData.rewardType))
		{
			ItemData data = Global.db.GetItemData(attendData.rewardValue);
			if (data != null)
			{
				// The extra background appears only for hero-map material items.
				biometricBG.SetActive(data.itemType == ITEM_TYPE.MaterialHeroMap);
				CommonUtil.SetExtendTexture(itemTexture, data.Icon, data.Icon_Alpha);
			}
			else
			{
				biometricBG.SetActive(false);
			}
		}
		else
		{
			biometricBG.SetActive(false);
			CommonUtil.SetRewardTexture(itemTexture, attendData.rewardType);
		}

		itemCountLabel.text = string.Format(Localization.Get("MULTIPLICATION_COUNT"), attendData.rewardCount.ToString());
		// Days up to the attendance count are marked complete, and only the day equal to it plays
		// the achievement animation. For example, a count of 3 marks days 1 to 3 and animates day
		// 3.
		completeSprite.SetActive(attendData.count <= attendanceCount);

		if (attendData.count == attendanceCount)
		{
			achiveAni.Play("attendReward7day");
		}
	}
}
