/*
 * Reads CSV rows of an equipment id plus fourteen integer weights into a dictionary keyed by that
 * id, and maps ability ids to one of those weights.
 */
using System.Collections.Generic;

public class BattleWeightData
{
    float[] weight = new float[14];	//9001 ~ 9014
	public BattleWeightData()
	{
	}
	
	public static void LoadCSV(string path, ref Dictionary<int, BattleWeightData> table)
	{
		CSVReadValue	r = new CSVReadValue();
		CSVLoader		loader = new CSVLoader();
		int				i,c;

		if( loader.Load(ref r, path) == false )	{
			return;
		}

		while( r.IsEOF() == false )
		{
			c = 0;
			BattleWeightData data = new BattleWeightData();
			int equipId= r.GetInt(c);
			for( i = 0; i < 14; i++){
				data.weight[i] = CommonUtil.GetNormalizedPermillage(r.GetInt(++c));
				data.weight[i] = CommonUtil.GetPermillage(data.weight[i]);
			}
			
			table.Add(equipId, data);
			
			r.MoveNext();
		}
	}

    public float GetWeight(ABILITY abilityId)
    {
        // Ability 9001 gives index 0 and 9014 gives 13; any other id, such as 9015 giving 14, is
        // logged and gets a weight of 1.
        int index = (int)abilityId - 9000 - 1;
        if (index >= 0 && index < 14)
            return weight[index];
        Debug.LogError(string.Format("BattleWeight error, Invalid abilityId = {0}", abilityId), LogFilter.SYSTEM);
        return 1f;
    }
}
