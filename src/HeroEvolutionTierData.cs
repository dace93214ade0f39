/*
 * Loads per-group evolution costs from a CSV table and checks them against the player's inventory.
 * Each row becomes one HeroEvolutionTierData keyed by hero group id, holding its material entries
 * and an enchant price. EnableEvoultionCheckMaterial then compares each entry's qty with
 * Global.me.inventory.
 */
using System.Collections.Generic;

/// <summary>
/// 진화시 필요한 승효의 파편, 승효의 맹세
/// </summary>
public class HeroEvolutionTierMaterialData
{
	public int itemId;
	public int qty;
}

public class HeroEvolutionTierData
{
	public int heroGroupId;
	public int enchantPrice;

	public List<HeroEvolutionTierMaterialData> materialDataList = new List<HeroEvolutionTierMaterialData>();

	public static void LoadCSV( string path, ref Dictionary<int, HeroEvolutionTierData> table )
	{
		CSVReadValue csvImport = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		
		if( loader.Load( ref csvImport, path ) == false ) return;			
		
		int itemId = 0;
		int qty = 0;
		
		HeroEvolutionTierMaterialData materialData = null;
		HeroEvolutionTierData data = null;	
		
		while( csvImport.IsEOF() == false )
		{	
			int iOffset = 0;
			data = new HeroEvolutionTierData();
			data.heroGroupId = csvImport.GetInt( iOffset );

			// Each row carries five itemId/qty column pairs. Pairs with itemId 0 are skipped, so
			// the list holds zero to five entries.
			for( int i = 0; i < 5; ++i )
			{
				itemId = csvImport.GetInt( ++iOffset );
				qty = csvImport.GetInt( ++iOffset );
				if( itemId != 0 )
				{
					materialData = new HeroEvolutionTierMaterialData();
					materialData.itemId = itemId;
					materialData.qty = qty;
					data.materialDataList.Add( materialData );

				}
			}

			data.enchantPrice = csvImport.GetInt( ++iOffset );
			table.Add( data.heroGroupId, data );
			
			csvImport.MoveNext();				
		}		
	}

	/// <summary>
	/// 트리니티(진화) 히어로 진화에 필요한 재료가 충분한지 체크 
	/// </summary>
	/// <returns></returns>
	public bool EnableEvoultionCheckMaterial()
	{
		//필요한 재료 체크
		for(int i = 0, count = this.materialDataList.Count; i < count; ++i)
		{
			// Any material below its qty fails the check, and an empty list passes.
			if(this.materialDataList[i].qty > Global.me.inventory.GetItemCount(this.materialDataList[i].itemId))
				return false;
		}

		return true;
		
	}

}
