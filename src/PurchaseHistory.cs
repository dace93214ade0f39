/*
 * Plain record pairing a goods ID with a purchase count.
 */
using UnityEngine;

public class PurchaseHistory
{
	public int goodsID;
	public int purchaseCount;
}
