// Stand-in for the game's HTTP server: the data tables it shares with the game, read from the shipped files
// (Assets/Resources/text/data/NAME.csv), so that prices, rewards and levels are the ones the game shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.VisualBasic.FileIO;

namespace GameServer
{
    public static class Tables
    {
        static readonly Dictionary<string, List<string[]>> read = new Dictionary<string, List<string[]>>();

        /// <summary>The folder of the shipped tables: under UNITY_DATA_PATH (the game's Assets), else the first Assets
        /// folder that holds them from the working folder up.</summary>
        static string Folder()
        {
            string assets = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
            for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); assets == null && dir != null; dir = dir.Parent)
                if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources", "text", "data")))
                    assets = Path.Combine(dir.FullName, "Assets");
            return Path.Combine(assets ?? "Assets", "Resources", "text", "data");
        }

        /// <summary>The rows of table name (its header left out), each as its fields in column order; none when it isn't shipped.</summary>
        public static IReadOnlyList<string[]> Rows(string name)
        {
            lock (read)
            {
                if (read.TryGetValue(name, out List<string[]> rows)) return rows;
                rows = new List<string[]>();
                string file = Path.Combine(Folder(), name + ".csv");
                if (File.Exists(file))
                    using (var parser = new TextFieldParser(file) { TextFieldType = FieldType.Delimited, HasFieldsEnclosedInQuotes = true })
                    {
                        parser.SetDelimiters(",");
                        parser.ReadFields();
                        while (!parser.EndOfData)
                            if (parser.ReadFields() is string[] fields && fields.Any(f => f.Length > 0)) rows.Add(fields);
                    }
                return read[name] = rows;
            }
        }

        /// <summary>The rows of table name whose column holds value.</summary>
        public static IEnumerable<string[]> Where(string name, int column, object value) =>
            Rows(name).Where(r => column < r.Length && r[column] == value.ToString());

        /// <summary>The first row of table name whose column holds value, or null.</summary>
        public static string[] Row(string name, int column, object value) => Where(name, column, value).FirstOrDefault();

        /// <summary>A setting of GAME_CONFIG.csv (key, value) as a number.</summary>
        public static int Config(string key) => Row("GAME_CONFIG", 0, key).Int(1);

        /// <summary>The mobs a stage's level script (text/level/STAGEID.txt beside the tables) brings, one entry for each it places.</summary>
        public static IEnumerable<int> StageMobs(int stage)
        {
            string file = Path.Combine(Folder(), "..", "level", stage + ".txt");
            var nodes = new Stack<JsonNode>(File.Exists(file) ? new[] { JsonNode.Parse(File.ReadAllText(file)) } : new JsonNode[0]);
            while (nodes.TryPop(out JsonNode node))
                if (node is JsonArray array) foreach (JsonNode n in array) nodes.Push(n);
                else if (node is JsonObject o)
                    foreach (var (key, value) in o)
                        if (key == "mob") yield return (int)value;
                        else nodes.Push(value);
        }

        /// <summary>A field read as a number (0 when empty or not one).</summary>
        public static int Int(this string[] row, int column) => row != null && column < row.Length && int.TryParse(row[column], out int v) ? v : 0;
    }
}
