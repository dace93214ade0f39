using UnityEngine;
using System.Collections.Generic;

public class RaidSetData
{
    public int raidId;//레이드 ID
    public string camJson;//카메라 연출 json 파일
    public string img_boss;//보스 이미지
    public string img_bg;//배경 이미지

    public RaidSetData() { }

    /// <summary>
    /// Adds one entry per CSV row keyed by raid ID; a failed load leaves the table unchanged. A
    /// raid ID already in the table makes Add throw.
    /// </summary>
    public static void LoadCSV( string path, ref Dictionary<int, RaidSetData> table )
    {
        CSVReadValue r = new CSVReadValue();
        CSVLoader loader = new CSVLoader();

        if (!loader.Load(ref r, path)) return;

        while (!r.IsEOF())
        {
            RaidSetData data = new RaidSetData();

            // The column index starts at -1 so each ++i reads the next column; a bare i++ skips a
            // column the game does not use here.
            int i = -1;

            data.raidId = r.GetInt(++i);//레이드 ID
            i++;//이름
            i++;//레벨
            i++;//난이도
            i++;
            data.camJson = r.GetValue(++i, false);//카메라 연출 json 파일
            i++;//진입가능 레벨
            data.img_boss = r.GetValue(++i, false);//보스 이미지
            data.img_bg= r.GetValue(++i, false);//배경 이미지

            table.Add(data.raidId, data);
            r.MoveNext();
        }
    }
}
