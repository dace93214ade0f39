/*
 * A click opens the shop at the configured category and reward type.
 */
using UnityEngine;

public class ButtonToShop : MonoBehaviour
{
	public SHOP_CATEGORY	category;
	public REWARD_TYPE		type;

	void OnClick ()
	{
		Global.sceneMgr.MoveShop(category, type);
	}
}
