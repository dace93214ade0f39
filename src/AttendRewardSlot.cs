/*
 * Fills one attendance calendar day from one AttendData and the current attendance count: the
 * reward icon, the reward text, the tooltip, the day label and the claimed and today marks.
 */
using UnityEngine;

public class AttendRewardSlot : MonoBehaviour
{
	public UITexture itemTexture;
	public UITexture heroTexture;
	public UILabel nameLabel;
	public UILabel dayLabel;
	public UILabel rewardtitle;

	public GameObject rewarded;
	public GameObject todayRewardmark;

	public Tooltip tooltip;
	
	public void SetData(AttendData attendData, int attendanceCount, ATTENDANCE_TYPE type)
	{
		// Both icons are hidden first and at most one is enabled below; an item-table reward with
		// no item data leaves both hidden.
		if(heroTexture != null)
			heroTexture.gameObject.SetActive(false);
		itemTexture.gameObject.SetActive(false);
		
		if (RewardData.IsItemTable(attendData.rewardType))
		{
			ItemData itemData = Global.db.GetItemData(attendData.rewardValue);
			if (itemData != null)
			{
				// Hero-map materials use the separate hero texture when the slot has one;
				// otherwise they fall back to the item texture.
				if(heroTexture != null && itemData.itemType == ITEM_TYPE.MaterialHeroMap)
				{
					heroTexture.gameObject.SetActive(true);
					CommonUtil.SetExtendTexture(heroTexture, itemData.Icon, itemData.Icon_Alpha);
				}
				else
				{
					itemTexture.gameObject.SetActive(true);
					CommonUtil.SetExtendTexture(itemTexture, itemData.Icon, itemData.Icon_Alpha);
				}
			}
		}
		else
		{
			itemTexture.gameObject.SetActive(true);
			CommonUtil.SetRewardTexture(itemTexture, attendData.rewardType, false );
		}
		
		if(type != ATTENDANCE_TYPE.byEvent)
			nameLabel.text = string.Format(Localization.Get("ATTEND_REWARD"), attendData.Name, attendData.rewardCount.ToString());
		else
			nameLabel.text = string.Format(Localization.Get("MULTIPLICATION_COUNT"), attendData.rewardCount.ToString());

		if (tooltip != null)
		{
			tooltip.SetData( string.Format( Localization.Get("ATTEND_REWARD"), attendData.Name, attendData.rewardCount.ToString() ) );
		}
		// Days whose count is below the attendance count show as claimed, and the equal day shows
		// as today; later days get neither. E.g. count 5 marks days 1 to 4 as claimed and day 5 as
		// today.
		if (rewarded != null)
			rewarded.SetActive( attendData.count < attendanceCount );
		if (todayRewardmark != null)
			todayRewardmark.SetActive(attendData.count == attendanceCount);
		
		if(dayLabel != null)
		{
			dayLabel.text = string.Format(Localization.Get("ATTEND_4"), attendData.count.ToString());
		}

		if(rewardtitle != null)
		{
			// New-user and returning-user calendars title each slot with its day number; all other
			// types use the fixed daily title.
			if(type == ATTENDANCE_TYPE.byNewUser || type == ATTENDANCE_TYPE.byReturnUser)
			{
				rewardtitle.text = string.Format(Localization.Get("ATTEND_4"), attendData.count.ToString());
			}
			else
			{
				rewardtitle.text = Localization.Get("ATTEND_DAILY");
			}
		}
	}
}
