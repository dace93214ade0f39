/*
 * Fills a singleton notice after a faction stage with several parts: the points earned, and an
 * optional ratio against the table's point value for the stage type. It also sets a win, loss or
 * draw title from the two camps' totals and the war's point icon.
 */
using UnityEngine;

public class InfluenceWarNotify : AbstractSigletonUI<InfluenceWarNotify>
{
	public UILabel title;
	public UILabel point;
	public UITexture pointIcon;

	public static void Show(int p)
	{
		// Any existing instance is disconnected before Show_ runs through instance.
		if (AbstractSigletonUI<InfluenceWarNotify>.HasInstance())
		{
			AbstractSigletonUI<InfluenceWarNotify>.DisconnectInstance();
		}
		instance.Show_(p);
	}

	void Show_(int destpoint)
	{
		OnShow();

		var war = Global.me.influenceWar;
		var longPoint = Global.db.GetInfluenceWarPoint(war.id, LevelPlayData.StageType);

		var pointText = string.Format(Localization.Get("FACTION_CLEAR_MSG_GET"), destpoint);//포인트
		// The ratio is added only when the table value is nonzero and below the earned points; for
		// example, 150 earned against 100 gives 150.
		if (longPoint != 0 && longPoint < destpoint)
		{
			pointText += string.Format(Localization.Get("FACTION_CLEAR_MSG_GET01"), destpoint * 100 / longPoint);//보상
		}
		point.text = pointText;

		long winlose = war.myCampPoint - war.otherCampPoint;
		if (winlose == 0)
		{
			title.text = Localization.Get("FACTION_CLEAR_MSG_DRAW");
		}
		else if (winlose > 0)
		{
			title.text = Localization.Get("FACTION_CLEAR_MSG_01");
		}
		else
		{
			title.text = Localization.Get("FACTION_CLEAR_MSG_02");
		}

		if (war.data != null)
		{
			CommonUtil.SetTexture(pointIcon, war.data.pointSymbool);
		}
	}
}
