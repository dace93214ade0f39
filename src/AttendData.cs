/*
 * Loads attendance reward rows filtered by a group id, from two CSV layouts. The
 * monthly/new/return layout includes nameKey and highlight columns that the weekly layout lacks.
 * The public LoadCSV_ wrappers choose the group id and the destination, and Name picks either a
 * localized override or the reward's own name. WeeklyAttendData loads a separate layout, keeping
 * only rows whose id equals the given event number, into a dictionary keyed by that number.
 */
using System.Collections.Generic;

public class AttendData
{
    public int count;
    public REWARD_TYPE rewardType;
    public int rewardValue;	  // 보상 유형에 따라 해당 값을 안쓰기도 함
    public int rewardCount;
    public int nameKey;      // "ATTEND_REWARD_NAME_{0}" 보상 명칭 루트. 값 0 일때는 RewardData에서 습득하여 사용.
    public bool bestReward;
    public bool highlight;
    public int heroId;
    public string camera;

    /// <summary>
    /// For example, nameKey 5 looks up "ATTEND_REWARD_NAME_5". A nameKey of 0 or less falls back to
    /// RewardData.GetName.
    /// </summary>
    public string Name
    {
        get
        {
            if (nameKey > 0)
            {
                return Localization.Get(string.Format("ATTEND_REWARD_NAME_{0}", nameKey));
            }
            else
            {
                return RewardData.GetName(rewardType, rewardValue);
            }
        }
    }

    public AttendData()
    {
    }

    /// <summary>
    /// Rows whose first column differs from _attendGroupId are skipped without reading their
    /// remaining columns. Matching rows are appended, so the list is never cleared, and loading
    /// twice duplicates rows.
    /// </summary>
    private static void LoadCSV(string _path, ref List<AttendData> _table, int _attendGroupId)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, _path))
            return;

        while (!src.IsEOF())
        {
            int index = 0;
            // Post-increment reads column 0 and leaves index at 1, so the next read gets column 1.
            int attendGroupId = src.GetInt(index++);
            if (attendGroupId == _attendGroupId)
            {
                AttendData data = new AttendData();
                
                data.count = src.GetInt(index++);
                data.rewardType = (REWARD_TYPE)src.GetInt(index++);
                data.rewardValue = src.GetInt(index++);
                data.rewardCount = src.GetInt(index++);
                data.nameKey = src.GetInt(index++);
                data.bestReward = src.GetBool(index++);
                data.highlight = src.GetBool(index++);
                data.heroId = src.GetInt(index++);
                data.camera = src.GetValue(index++);
                // "0" in the camera column means no camera, and it is stored as an empty string.
                if (data.camera == "0") data.camera = string.Empty;

                _table.Add(data);
            }

            src.MoveNext();
        }
    }


    /// <summary>
    /// Same filtering as LoadCSV, but the column order has no nameKey or highlight. Those fields
    /// keep their defaults (0 and false), so Name falls back to RewardData.GetName.
    /// </summary>
    private static void LoadCSVWeeklyData(string _path, ref List<AttendData> _table, int _attendGroupId)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, _path))
            return;

        while (!src.IsEOF())
        {
            int index = 0;
            int attendGroupId = src.GetInt(index++);

            if (attendGroupId == _attendGroupId)
            {
                AttendData data = new AttendData();

                data.count = src.GetInt(index++);
                data.rewardType = (REWARD_TYPE)src.GetInt(index++);
                data.rewardValue = src.GetInt(index++);
                data.rewardCount = src.GetInt(index++);
                data.bestReward = src.GetBool(index++);
                data.heroId = src.GetInt(index++);
                data.camera = src.GetValue(index++);
                if (data.camera == "0") data.camera = string.Empty;

                _table.Add(data);
            }

            src.MoveNext();
        }
    }

    /// <summary>
    /// Makes sure the group's list exists first, then fills that same list object. Rows therefore
    /// land inside the dictionary entry even though a local variable is passed by ref.
    /// </summary>
    public static void LoadCSV_Month(string path, ref Dictionary<int, List<AttendData>> table, int _attendGroupId)
    {
        if (!table.ContainsKey(_attendGroupId))
        {
            table.Add(_attendGroupId, new List<AttendData>());
        }

        List<AttendData> attendAList = table[_attendGroupId];

        LoadCSV(path, ref attendAList, _attendGroupId);
    }

    /// <summary>
    /// Uses group id 1.
    /// </summary>
    public static void LoadCSV_NewUser(string path, ref List<AttendData> table)
    {
        LoadCSV(path, ref table, 1);
    }

    /// <summary>
    /// Uses group id 2.
    /// </summary>
    public static void LoadCSV_ReturnUser(string path, ref List<AttendData> table)
    {
        LoadCSV(path, ref table, 2);
    }

    public static void LoadCSV_Weekly(string path, ref List<AttendData> table, int _attendGroupId)
    {
        LoadCSVWeeklyData(path, ref table, _attendGroupId);
    }
}


public class WeeklyAttendData
{
    public int id;
    public int count;
    public REWARD_TYPE rewardType;
    public int rewardValue;	  
    public int rewardCount;
    public bool bestReward;
    public int heroId;
    public string camera;

    public string Desc
    {
        get {
      
            return Localization.Get(string.Format("WEEKLY_ATTEND_{0}", id));
        }
    }

    public string Name { get { return RewardData.GetName(rewardType, rewardValue); } }

    /// <summary>
    /// Every column is read before the id check. Only rows with id equal to eventNo are kept. The
    /// eventNo key is created only when at least one row matches, so an event with no rows leaves
    /// the dictionary unchanged.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, List<WeeklyAttendData>> table, int eventNo)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, path))
            return;


        while (!src.IsEOF())
        {
            WeeklyAttendData data = new WeeklyAttendData();

            int index = 0;
            data.id = src.GetInt(index);
            data.count = src.GetInt(++index);
            data.rewardType = (REWARD_TYPE)src.GetInt(++index);
            data.rewardValue = src.GetInt(++index);
            data.rewardCount = src.GetInt(++index);
            data.bestReward = src.GetBool(++index);
            data.heroId = src.GetInt(++index);
            data.camera = src.GetValue(++index);
            if (data.camera == "0") data.camera = string.Empty;

            if (data.id == eventNo)
            {
                if (!table.ContainsKey(eventNo))
                {
                    table.Add(eventNo, new List<WeeklyAttendData>());
                }
                table[eventNo].Add(data);
            }

            src.MoveNext();
        }
    }
}
