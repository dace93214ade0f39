/*
 * Loads a CSV text asset from a path, rebuilds its rows in memory and writes them back to the same
 * path through CSVWriter. One Start overload forces chosen columns to fixed values and writes only
 * when some cell changed. The other keeps only rows whose cell in one column starts with one of
 * the given prefixes, and it always writes. Both fill the same instance fields (column names,
 * collected rows, target path), which Write then reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSVReset {
    string path_;
    /// <summary>
    /// Maps a column index to the value that column must hold. It is filled from the column names
    /// given to the first Start overload.
    /// </summary>
    Dictionary<int, string> resetTable_ = new Dictionary<int, string>();
    CSVReadValue rv_ = new CSVReadValue();

    List<string> colList_ = new List<string>();
    List<string[]> rowList_ = new List<string[]>();

    #region アイテム書くのにしか使わないです
    /*
	 * path 			処理をするCSVファイルのパス
	 * resetTable 		keyがカラム名で
	 * 					valueがリセットする内容が保存されたDictionary
	 * */
    public void Start(string path, Dictionary<string, string> resetTable) {
        // ファイルの読み込み
        TextAsset file = Resources.LoadAssetAtPath<TextAsset>(path);
        // A missing asset ends the call silently, with nothing parsed or written.
        if (file == null) {
            return;
        }

        CSVLoader loader = new CSVLoader();
        loader.LoadFromString(ref rv_, file.text);
        path_ = path;

        // カラム名をリストに格納
        rv_.GetColumnNames(ref colList_);

        // リセットするカラム名をカラム番号に変換して処理を簡単に
        Dictionary<string, string>.Enumerator iter = resetTable.GetEnumerator();
        while (iter.MoveNext()) {
            // Any unknown column name aborts the whole call before rows are read, so nothing is
            // written. GetColumIndex has already logged the name.
            int index = GetColumIndex(iter.Current.Key);
            if (index == -1) {
                return;
            }
            resetTable_.Add(index, iter.Current.Value);
        }

        // Writing is skipped when every reset cell already held its target value.
        if (IsReset()) {
            Write();
        }

    }

    int GetColumIndex(string key) {
        for (int i = 0; i < colList_.Count; i++) {
            if (colList_[i] == key) {
                return i;
            }
        }

        Debug.LogError("[CSVReset] find failed : " + key, LogFilter.SYSTEM);
        return -1;
    }

    /// <summary>
    /// Reads every remaining row, copying each cell and substituting the target value in reset
    /// columns. Returns true if at least one cell was replaced. For example, a reset column
    /// targeted at "0" that holds "3" in one row yields true, and that row is stored with "0".
    /// </summary>
    bool IsReset() {
        bool isReset = false;
        while (rv_.IsEOF() == false) {
            List<string> rowList = new List<string>();
            for (int i = 0; i < colList_.Count; i++) {
                string value = rv_.GetValue(i, false);

                if (resetTable_.ContainsKey(i)) {
                    if (resetTable_[i] != value) {
                        isReset = true;
                        value = resetTable_[i];
                    }
                }

                // csvの1行のデーアを保存
                rowList.Add(value);
            }
            rowList_.Add(rowList.ToArray());

            rv_.MoveNext();
        }

        return isReset;
    }


    #endregion

    #region 他のgachaテーブルから移動したIDを削除するのにしか使わないです。
    /*
	 * path 			処理をするCSVファイルのパス
	 * index			判定するカラムindex
	 * includeTables	残すgachaテーブル
	 * */
    public void Start(string path, int index, string[] includeTables) {
        // CSVfile の読み込み
        TextAsset file = Resources.LoadAssetAtPath<TextAsset>(path);
        if (file == null) {
            return;
        }

        CSVLoader loader = new CSVLoader();
        loader.LoadFromString(ref rv_, file.text);
        path_ = path;

        // カラム名をリストに格納
        rv_.GetColumnNames(ref colList_);
        while (rv_.IsEOF() == false) {
            List<string> rowList = new List<string>();
            bool canAdd = false;
            for (int i = 0; i < colList_.Count; i++) {
                string value = rv_.GetValue(i, false);

                // If index is not below the column count, this never matches, canAdd stays false
                // and every row is dropped.
                if (i == index) {
                    // Uses a prefix match with StartsWith: any one matching prefix keeps the row,
                    // and more matches change nothing.
                    foreach (string s in includeTables) {
                        if (value.StartsWith(s)) {
                            canAdd = true;
                        }
                    }
                }

                rowList.Add(value);
            }
            if (canAdd == true) {
                rowList_.Add(rowList.ToArray());
            }
            rv_.MoveNext();
        }

        // The file is written even when no row was dropped.
        Write();
    }
    #endregion

    // csvを書く
    private void Write() {
        // Writes the collected rows with the column names taken from the loaded file, to the path
        // the asset was loaded from.
        CSVWriter.Write(rowList_, colList_.ToArray(), path_);
    }
}
