/*
 * Lists what one shield lab machine level requires, and checks whether the current player meets
 * it.
 */
using LitJson;
using System.Collections.Generic;

public class ShieldUpgradeRequiredData
{
	public SHIELD_LAB	type;
	public int			machineLv;
	public int			reqShieldLv;
	public int			reqAntimatter;
	public int			reqGold;	
	public List<ShieldUpgradeMaterialItem>		reqItemlist;
	
	public ShieldUpgradeRequiredData( SHIELD_LAB labType)
	{
		type = labType;
	}

	public bool IsEnableMake()
	{
		// Every lab except the antimatter generator needs the generator finished first; after
		// that, shield level, antimatter, coin and each listed item must cover the requirement,
		// and the first shortfall returns false.
		if( type != SHIELD_LAB.ANTIMATTER_GENERATOR && Global.me.shieldLabInfo.IsMakeCompleted(SHIELD_LAB.ANTIMATTER_GENERATOR) == false)	return false;
		if( reqShieldLv > Global.me.ShieldLevel )	return false;
		if( reqAntimatter > Global.me.shieldLabInfo.Antimatter )	return false;
		if( reqGold > Global.me.Coin )	return false;
		
		for( int i = 0 ; i < reqItemlist.Count ; i++ )
		{
			int itemId = reqItemlist[i].itemId;
			int cnt = reqItemlist[i].itemQty;
			// Entries with an id of 0 or less are skipped.
			if( itemId > 0 )
			{
				int haveCount = Global.me.GetItemCount(itemId);	
				if( cnt > haveCount )	return false;	
			}
		}
		return true;
	}
}
