using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>A real table read through its own LoadCSV: CSVLoader finds tests/data/Resources/text/data/LOCATION.csv and CSVReadValue walks it.</summary>
[Collection("UnityDataPath")]
public class TableTests
{
    [Fact]
    public void LocationTableLoadsItsRows()
    {
        string previous = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "data"));
        try
        {
            var table = new Dictionary<string, LocationData>();
            LocationData.LoadCSV("text/data/LOCATION.csv", ref table);

            // The header is skipped, the blank line too; quoted fields keep commas and doubled quotes.
            Assert.Equal(new[] { "KR", "U,S", "Say \"hi\"", "JP" }, new List<string>(table.Keys).ToArray());
            Assert.Equal(37.5665f, table["KR"].latitude, 4);
            Assert.Equal(-77.03f, table["U,S"].longitude, 4);
            Assert.Equal(2f, table["Say \"hi\""].longitude, 4);
            Assert.Equal(35.68f, table["JP"].latitude, 4);

            var missing = new Dictionary<string, LocationData>();
            LocationData.LoadCSV("text/data/NO_SUCH_TABLE.csv", ref missing);
            Assert.Empty(missing);
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", previous);
        }
    }
}
