/*
 * Holds one chapter row (id, stage type, chapter number, image name) loaded from CSV into a table
 * keyed by chapter id. The properties do no caching: each image read calls AssetBundleLoader
 * again, and each text read queries Localization with a key built from chapterId, e.g. id 3 gives
 * CHAPTER_NAME_3.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageChapterData
{
    public int chapterId;
    public STAGE_TYPE type;
    public string chapterImage;
    public int chapter;

    #region Property

    public Texture ChapterImage
    {
        get { return AssetBundleLoader.Load<Texture>("ui/chapter/" + chapterImage + ".png"); }
    }
    public Texture ChapterAlpha
    {
        get { return AssetBundleLoader.Load<Texture>("ui/chapter/alpha.png"); }
    }
    public string Name
    {
        get { return Localization.Get("CHAPTER_NAME_" + chapterId); }
    }
    public string Desc
    {
        get { return Localization.Get("CHAPTER_DESC_" + chapterId); }
    }
    #endregion // Property

    /// <summary>
    /// Column order differs from field order: id, type, chapter number, then image name. A repeated
    /// chapter id makes Add throw.
    /// </summary>
    public static void LoadCSV(string path, ref Dictionary<int, StageChapterData> list)
    {
        CSVReadValue reader = new CSVReadValue();
        CSVLoader csvLoader = new CSVLoader();
        if (csvLoader.Load(ref reader, path) == false)
        {
            return;
        }

        while (!reader.IsEOF())
        {
            StageChapterData data = new StageChapterData();

            int i = 0;
            data.chapterId = reader.GetInt(i);
            data.type = (STAGE_TYPE)reader.GetInt(++i);
            data.chapter = reader.GetInt(++i);
            data.chapterImage = reader.GetValue(++i);

            list.Add(data.chapterId, data);

            reader.MoveNext();
        }
    }
}
