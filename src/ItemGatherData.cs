/*
 * Loads a table that maps an id to the stages where it can be gathered; several CSV rows with the
 * same id become separate stages in file order.
 */
using System.Collections.Generic;

public class ItemGatherData
{
	public class Stage
	{
		public int stageId;
		public int descTextNo;

		private StageData data = null;

		public StageData Data
		{
			get
			{
				// Loaded on first access and cached; a null lookup is retried on the next access.
				if (data == null)
				{
					data = Global.db.GetStageData(stageId);
				}
				
				return data;
			}
		}
	}

	public List<Stage> stageList = new List<Stage>();

	public static void LoadCSV(string path, ref Dictionary<int, ItemGatherData> table)
	{
		CSVReadValue rv = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		bool load = loader.Load(ref rv, path);

		if (!load)
		{
			return;
		}

		while (false == rv.IsEOF())
		{
			Stage stage = new Stage();

			int index = 0;
			int id = rv.GetInt(index);
			stage.stageId = rv.GetInt(++index);
			stage.descTextNo = rv.GetInt(++index);

			if (!table.ContainsKey(id))
			{
				table.Add(id, new ItemGatherData());
			}

			// Every row appends, so duplicate rows give duplicate stages.
			table[id].stageList.Add(stage);

			rv.MoveNext();
		}
	}
}
