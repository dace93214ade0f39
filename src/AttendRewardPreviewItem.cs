/*
 * Shows one attendance reward as an icon plus name, day and type labels. The icon is taken from
 * the item table when the reward type refers to it, and from the reward type otherwise. The labels
 * come from localized format strings.
 */
using UnityEngine;

public class AttendRewardPreviewItem : cUIScrollListBase
{
	public UITexture itemTexture = null;
	public UITexture heroTexture = null;

	public UILabel nameLabel = null;
	public UILabel dayLabel = null;
	public UILabel attendTypeLabel = null;

	private AllAttendData data;

	public void SetData(AllAttendData allAttendData)
	{
		int attendanceCount = allAttendData.attendanceCount;
		AttendData attendData = allAttendData.attendData;
		ATTENDANCE_TYPE type = allAttendData.type;

		// Both textures are hidden first so only one icon ends up visible; if the item lookup
		// fails, neither is shown.
		if(heroTexture != null)
		{
			heroTexture.gameObject.SetActive(false);
		}

		itemTexture.gameObject.SetActive(false);
		
		if(RewardData.IsItemTable(attendData.rewardType))
		{
			ItemData itemData = Global.db.GetItemData(attendData.rewardValue);
			if(itemData != null)
			{
				// Hero-map materials use the separate hero texture when one is assigned, and
				// otherwise fall back to the normal item texture.
				if(heroTexture != null && itemData.itemType == ITEM_TYPE.MaterialHeroMap)
				{
					heroTexture.gameObject.SetActive(true);
					CommonUtil.SetExtendTexture(heroTexture, itemData.Icon, itemData.Icon_Alpha, false);
				}
				else
				{
					itemTexture.gameObject.SetActive(true);
					CommonUtil.SetExtendTexture(itemTexture, itemData.Icon, itemData.Icon_Alpha, false);
				}
			}
		}
		else
		{
			itemTexture.gameObject.SetActive(true);
			CommonUtil.SetRewardTexture(itemTexture, attendData.rewardType, false);
		}

		// Event rewards show only the amount, for example "X 5", without the reward name.
		if(type != ATTENDANCE_TYPE.byEvent)
		{
			nameLabel.text = string.Format(Localization.Get("ATTEND_REWARD"), attendData.Name, attendData.rewardCount.ToString());
		}
		else
		{
			nameLabel.text = string.Format("X {0}", attendData.rewardCount.ToString());
		}

		if(dayLabel != null)
		{
			dayLabel.text = string.Format(Localization.Get("ATTEND_4"), attendData.count.ToString());
		}

		switch(type)
		{
		case ATTENDANCE_TYPE.byNormal:
			attendTypeLabel.text = Localization.Get("ATTEND_REWARD_MONTHLY");
			break;
		case ATTENDANCE_TYPE.byWeekly:
			attendTypeLabel.text = Localization.Get("ATTEND_REWARD_WEEKLY");
			break;
		case ATTENDANCE_TYPE.byNewUser:
			attendTypeLabel.text = Localization.Get("ATTEND_REWARD_NEW");
			break;
		case ATTENDANCE_TYPE.byReturnUser:
			attendTypeLabel.text = Localization.Get("ATTEND_REWARD_RETURN");
			break;
		// Any kind without its own label, including byEvent and None, leaves the type label blank.
		default:
			attendTypeLabel.text = string.Empty;
			break;
		}
	}
}
