/*
 * Static entry that opens the singleton hidden stage guide popup with no event receiver.
 */
using UnityEngine;


public class HiddenStageGuidePopup : AbstractPopupUI<HiddenStageGuidePopup>
{
	public static void Show()
	{
		instance.OnShow(null, string.Empty);
	}
}
