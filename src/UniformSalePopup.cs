/*
 * Sale popup that records whether the player went to the costume sale shop and stores the current
 * Unix time under "fbu" each time it hides.
 */
using UnityEngine;

public class UniformSalePopup : PopupBase
{
	private bool clickedGotoShop = false;

	public bool ClickedGotoShop { get { return clickedGotoShop; } }

	public void Show(OnDelegate d)
	{
		// Reset on each showing, so ClickedGotoShop reflects only the current one.
		clickedGotoShop = false;
		SetOnCloseDelegate(d);

		base.Show();
	}

	public void OnClickGotoShop()
	{
		clickedGotoShop = true;
		Global.sceneMgr.SwitchSceneWithOption(SCENE.HeroCostume, COSTUME_SHOP_CATEGORY.SALE);
	}

	public override void Hide()
	{
		PlayerPrefs.SetInt("fbu", CommonUtil.GetUnixTime());
		base.Hide();
	}
}
