/*
 * Maps alliance war weekly conditions by dayOfWeek. Each condition holds a stage id, a hero grade
 * range, a class type, a character type and a gender. The JsonMember attributes name the JSON keys
 * for each field. LoadCSV reads the same fields by CSV column position, in declaration order.
 */
using System.Collections.Generic;


[JsonContract]
public class AllianceWarWeeklyConditionData
{
    [JsonMember("CHAPTER")]
    public int dayOfWeek;
    [JsonMember("STAGE_ID")]
    public int stageId;
    [JsonMember("HERO_GRADE_MIN")]
    public int fromGrade;
    [JsonMember("HERO_GRADE_MAX")]
    public int toGrade;
    [JsonMember("HERO_TYPE")]
    public int classType;
    [JsonMember("CHARACTER")]
    public int characterType;
    [JsonMember("GENDER")]
    public int gender;

    public AllianceWarWeeklyConditionData()
    {
    }

    /// <summary>
    /// The dictionary must already exist, because rows are added to it in place. Each row is keyed
    /// by its first column, so a repeated dayOfWeek makes Dictionary.Add throw.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, AllianceWarWeeklyConditionData> table)
    {
        CSVReadValue src = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();

        if (!csvLoader.Load(ref src, path))
            return;

        while (!src.IsEOF())
        {
            AllianceWarWeeklyConditionData data = new AllianceWarWeeklyConditionData();

            int index = 0;
            data.dayOfWeek = src.GetInt(index);
            data.stageId = src.GetInt(++index);
            data.fromGrade = src.GetInt(++index);
            data.toGrade = src.GetInt(++index);
            data.classType = src.GetInt(++index);
            data.characterType = src.GetInt(++index);
            data.gender = src.GetInt(++index);

            table.Add(data.dayOfWeek, data);

            src.MoveNext();
        }

        return;
    }
}
