/*
 * Holds one condition-shop popup entry and fills it from a LitJson reader one property at a time:
 * LoadJson reads the current property name and stores its value in the matching field, with
 * popupID going into id.
 */
using UnityEngine;

public class ConditionShopData
{
	public int id;
	public int goodsId;
	public string backImage;
	public string title;
	public CALL_TYPE callType;
	public int groupId;
	public int stepId;
	public POPUP_TYPE popupType;

	public void LoadJson(LitJson.JsonReader reader)
	{
		string propertyName = JsonUtil.GetPropertyName(reader);
		// Switches on the first letter before comparing the full name. A property that matches no
		// case, including a differently cased name, sets no field.
		switch (propertyName[0])
		{
			case 'g':
				if (propertyName.Equals("goodsID"))
				{
					goodsId = JsonUtil.GetValueInt(reader);
				}
				else if (propertyName.Equals("groupID"))
				{
					groupId = JsonUtil.GetValueInt(reader);
				}
				break;

			case 'p':
				if (propertyName.Equals("popupID"))
				{
					id = JsonUtil.GetValueInt(reader);
				}
				break;

			case 'i':
				if (propertyName.Equals("image"))
				{
					backImage = JsonUtil.GetValue(reader);
				}
				break;

			case 's':
				if (propertyName.Equals("stepID"))
				{
					stepId = JsonUtil.GetValueInt(reader);
				}
				break;

			case 't':
				if (propertyName.Equals("title"))
				{
					title = JsonUtil.GetValue(reader);
				}
				break;
		}
	}

}
