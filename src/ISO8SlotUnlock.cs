/*
 * Reads a slot-unlock CSV and appends each row's second column to the list. The first column is
 * read into slotIndex but not stored, so an entry is found by its row position.
 */
using UnityEngine;
using System.Collections.Generic;

public class ISO8SlotUnlock
{
    public static void LoadCSV(string path, ref List<int> list)
    {
        var reader = new CSVReadValue();
        var loader = new CSVLoader();
        if (false == loader.Load(ref reader, path))
            return;

        while (true != reader.IsEOF())
        {
            int index = 0;
            var slotIndex = reader.GetInt(index);
            list.Add(reader.GetInt(++index));

            reader.MoveNext();
        }
    }
}
