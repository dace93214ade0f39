/*
 * Shows the rotation timer text, a bought marker, and a description chosen by whether the rotation
 * item was bought. Refresh reads goodsData, so Show must run first.
 */
using UnityEngine;

public class ShopRotationGoodsPanel : ShopGoodsPanelBase
{
	public UILabel rotationTimeDesc;
	public UILabel rotationTime;
	public GameObject rotationBuyed;

	public override void Refresh ()
	{
		RotationGoodsData rotationGoodsData = goodsData.rotationGoods;

		rotationTime.text = rotationGoodsData.rotationTimeString;
		rotationBuyed.SetActive (rotationGoodsData.Buyed);
		rotationTimeDesc.text = Localization.Get (rotationGoodsData.Buyed ? "SHOP_ROTATE_3" : "SHOP_ROTATE_1");
	}
}
