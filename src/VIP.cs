/*
 * Loads VIP levels from a CSV with one row per level: the level, the required cash consumption,
 * then 18 ability group ids. Each positive id found in Global.db becomes a VIPBenefitInfo, grouped
 * under its ability in benefitTable. VIPBenefitInfo exposes the first two params of its data, or 0
 * when there is no data. Global.db's ability group data has to be loaded before LoadCSV runs.
 */
using System.Collections.Generic;


using UnityEngine;

public class VIPBenefitInfo
{
    public AbilityGroupData abilityGroupData;

    public int GetParam1()
    {
        if ( abilityGroupData != null )
        {
            // The cast truncates toward zero, so a param of 2.7 gives 2.
            return (int)abilityGroupData.param[ 0 ];
        }

        return 0;
    }

	public float GetParam1Float()
	{
		if ( abilityGroupData != null )
		{
			return abilityGroupData.param[ 0 ];
		}

		return 0.0f;
	}

    public int GetParam2()
    {
        if ( abilityGroupData != null )
        {
            return (int)abilityGroupData.param[ 1 ];
        }

        return 0;
    }
}

public class VIPData
{
    public int level;
    public int requiredCashConsumption;

	public Dictionary<ABILITY, List<VIPBenefitInfo>> benefitTable;

    public static void LoadCSV( string path, ref List<VIPData> list )
    {
        CSVReadValue csv = new CSVReadValue();
        CSVLoader loader = new CSVLoader();

        // A failed load leaves the list unchanged.
        if ( false == loader.Load( ref csv, path ) )
        {
            return;
        }

        while ( false == csv.IsEOF() )
        {
            VIPData vip = new VIPData();

            // Starting at -1 with pre-increment reads column 0 for the level, column 1 for the
            // cost and columns 2 to 19 for the ability ids.
            int i = -1;
            vip.level = csv.GetInt( ++i );
            vip.requiredCashConsumption = csv.GetInt( ++i );
			vip.benefitTable = new Dictionary<ABILITY, List<VIPBenefitInfo>>();

            for ( int index = 0; index < 18; ++index )
            {
                int a_id = csv.GetInt( ++i );
                // Ids of zero or less, and ids not found in Global.db, are skipped, so a level may
                // end up with an empty table.
                if ( a_id > 0 )
                {
                    AbilityGroupData data = Global.db.GetAbilityGroupData( a_id);
                    if ( data != null )
                    {
                        VIPBenefitInfo benefitInfo = new VIPBenefitInfo();
                        benefitInfo.abilityGroupData = data;

                        // Several ids that share an ability are kept together under one key, in
                        // column order.
                        if( false == vip.benefitTable.ContainsKey( data.abilityId ) )
                        {
                            vip.benefitTable.Add( data.abilityId, new List<VIPBenefitInfo>() );
                        }

                        vip.benefitTable[ data.abilityId ].Add( benefitInfo );
                    }
                }
            }

            // Rows are appended to the caller's list, which is never cleared here.
            list.Add( vip );

            csv.MoveNext();
        }
    }
}
