/*
 * Supports balance test runs for stages and PvP. It reads the settings from an INI file and writes
 * each finished test's stats to CSV files. LoadINIData must run first: it picks the INI for the
 * scene type, stores a save path, stamps a session date and optionally loads player and enemy
 * override values. SaveCsvUsingINI then takes the latest entry in TestStats and builds its CSV
 * row. It writes to a per-character file under savePath/date/character, adding a header when the
 * file is new or empty. The shared filePath is rebuilt only when the character changes and is
 * reused for later rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;
using UnityEngine;

public class BalanceTestData : TestData {
    public enum BalanceTestSceneType {
        Stage = 0,
        Pvp   = 1
    }

    private enum INIDataType {
        Id = 0,
        Grade,
        Awaken,
        Level,
        Skilllevel,
        Equiplevel,
        Tier,
    }

    private string iniStagePath = "StageBalance.ini";
    private string iniPvpPath = "PVPBalance.ini";
    /// <summary>
    /// This starts as the PvP INI and is replaced by LoadINIData before the parser is first created
    /// there.
    /// </summary>
    private string iniPath = "PVPBalance.ini";
    private INIParser refIniParser;

    private string fileName = "test.csv";
    private string savePath = string.Empty;
    private string date;
    private string filePath = string.Empty;
    private string prevSaveChar=string.Empty;
    
    private bool isLoad;

    public bool isApply;
    /// <summary>
    /// The parser is built once from whatever iniPath holds at first access. If it is read before
    /// LoadINIData, the later path change has no effect on it.
    /// </summary>
    public INIParser iniParser {
        get {
            if (refIniParser == null) {
                refIniParser = new INIParser(iniPath);
            }
            return refIniParser;
        }
    }

    public Dictionary<string, string> playerTestData = new Dictionary<string, string>();
    public Dictionary<string, string> enemyTestData = new Dictionary<string, string>();

    public void LoadINIData(BalanceTestSceneType type) {
        // Loading runs once per object. A second call with another scene type is ignored.
        if (isLoad) {
            return;
        }
        isLoad = true;

        switch (type) {
            case BalanceTestSceneType.Stage:
                iniPath = iniStagePath;
                // The save folder is the project path with "Assets" replaced by a test-specific
                // folder name, written back to the INI and then read again.
                iniParser.WriteValueAndSave("Path", "SavePath", Application.dataPath.Replace("Assets", "StageBalanceTest"));
                // The file-name suffix is empty for stages and "_PVP" for PvP. CheckExistFile adds
                // it after the character name and date.
                fileName = string.Empty;
                break;
            case BalanceTestSceneType.Pvp:
                iniPath = iniPvpPath;
                iniParser.WriteValueAndSave("Path", "SavePath", Application.dataPath.Replace("Assets", "PvpBalanceTest"));
                fileName = "_PVP";
                break;
        }

        // The timestamp is taken once per load, so every save in the session goes into the same
        // date folder and files.
        date = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        savePath = iniParser.ReadValue("Path", "SavePath", string.Empty);

        // The count of INIDataType names, 7 keys from Id to Tier, decides how many values are read
        // per section.
        int typeCnt = System.Enum.GetNames(typeof(INIDataType)).Length;
        string checkValue = iniParser.ReadValue("Simulation", "Apply", string.Empty);

        // Override data is read only when Simulation/Apply is present. Convert.ToBoolean throws
        // for any text other than true or false.
        if (!string.IsNullOrEmpty(checkValue)) {
            isApply = Convert.ToBoolean(iniParser.ReadValue("Simulation", "Apply", string.Empty));
            GetCharacterDataFromINI("Player", ref playerTestData, typeCnt, iniParser);
            GetCharacterDataFromINI("Enemy", ref enemyTestData, typeCnt, iniParser);
        }
    }

    private void GetCharacterDataFromINI(string section, ref Dictionary<string, string> data, int count, INIParser iniParser) {
        for (int i = 0; i < count; i++) {
            string key = ((INIDataType)i).ToString();
            string value = iniParser.ReadValue(section, key, string.Empty);

            // Add throws on a repeated key, which is one reason loading runs only once.
            data.Add(key, value);
        }
    }

    public void SaveCsvUsingINI(BalanceTestSceneType type) {
        try {
            StringBuilder sb = new StringBuilder();
            // Only the most recent stat entry is written. Its first player's name selects the
            // folder and file.
            int seq = TestStats.Count;

            string name = TestStats[seq - 1].players[0].name;
            string sumCsvText="";

            // A new character, or the first save, triggers the folder and file checks.
            // CheckExistFolder must run before CheckExistFile, because the file check appends the
            // file name to the folder path the folder check just stored.
            if (prevSaveChar==string.Empty || name != prevSaveChar) {
                prevSaveChar = name;
                bool folderCheck = CheckExistFolder(name);
                bool fileCheck = CheckExistFile(name + "_" + date);

                // A header is written only when the folder had to be created or the file is
                // missing or empty.
                if (!folderCheck || !fileCheck) {
                    switch (type) {
                        case BalanceTestSceneType.Stage:
                            sb.Append("Stage").Append(",");
                            sb.Append("Rank").Append(",");
                            sb.Append("Time").Append(",");
                            sb.Append("GetCoin").Append(",");
                            sb.Append("HeroId").Append(",");
                            sb.Append("HeroLevel").Append(",");
                            sb.Append("HeroExp").Append(",");
                            sb.Append("HeroActiveTime").Append(",");
                            sb.Append("HeroTotalGivenDamage").Append(",");
                            sb.Append("HeroGivenDPS").Append(",");
                            sb.Append("HeroTotalRecvDamage").Append(",");
                            sb.Append("HeroRecvDPS").Append(",");
                            sb.Append("RemainHPRate").Append(",");
                            sb.Append("RemainHP").Append(",");
                            sb.Append("MaxHP").Append("\n");
                            break;
                        case BalanceTestSceneType.Pvp:
                            sb.Append("Time").Append(",");
                            sb.Append("PlayerHeroName").Append(",");
                            sb.Append("PlayerHeroID").Append(",");
                            sb.Append("EnemyHeroName").Append(",");
                            sb.Append("EnemyHeroID").Append(",");
                            sb.Append("GivenDamage").Append(",");
                            sb.Append("GivenHitCount").Append(",");
                            sb.Append("ReceiveDamage").Append(",");
                            sb.Append("ReceiveHitCount").Append(",");
                            sb.Append("Result").Append(",");
                            sb.Append("ResultPoint").Append(",");
                            sb.Append("RemainHP(%)").Append(",");
                            sb.Append("RoundTime(s)").Append("\n");
                            break;
                    }
                }

               sumCsvText = BuildCsvUsingINI(ref sb, seq - 1, type);

                // Existing non-empty files get the new text appended. Otherwise the file is
                // created or overwritten with header plus row.
                if (folderCheck && fileCheck) {
                    OverWriteCsvUsingINI(sumCsvText);
                } else {
                   System.IO.File.WriteAllText(filePath, sumCsvText, Encoding.UTF8);
               }
            } else {
                // For the same character as the last save, filePath from that save is reused and
                // the row is appended with no checks.
                sumCsvText = BuildCsvUsingINI(ref sb, seq - 1, type);
                OverWriteCsvUsingINI(sumCsvText);
            }
        } catch (Exception e) {
            Debug.LogException(e);
        }
    }



    public string BuildCsvUsingINI(ref StringBuilder sb, int seq, BalanceTestSceneType type) {
        switch (type) {
            case BalanceTestSceneType.Stage:
                SetBuildStageText(ref sb, TestStats[seq]);
                break;
            case BalanceTestSceneType.Pvp:
                SetBuildPVPText(ref sb, TestStats[seq]);
                break;
        }

        // The returned text includes everything already in sb, so a header appended earlier comes
        // out before the row.
        return sb.ToString();
    }

    private void SetBuildPVPText(ref StringBuilder sb, StageTestStat testStats) {
        string nowTime = DateTime.Now.ToString("yyyy-MM-dd / HH:mm:ss");
        sb.Append(nowTime).Append(",");
        sb.Append(testStats.players[0].name).Append(",");
        sb.Append(testStats.players[0].heroId).Append(",");
        sb.Append(testStats.enemies[0].name).Append(",");
        sb.Append(testStats.enemies[0].heroId).Append(",");
        sb.Append(testStats.players[0].accGivenDamage).Append(",");
        sb.Append(testStats.players[0].accGivenHitCount).Append(",");
        sb.Append(testStats.players[0].accRecvDamage).Append(",");
        sb.Append(testStats.players[0].accRecvHitCount).Append(",");
        // Only the first player and first enemy are reported. A win scores 1 and a loss -1.
        sb.Append(testStats.win? "Win" : "Lose").Append(",");
        sb.Append(testStats.win ? 1 : -1).Append(",");
        // On a win this column holds the player's remaining HP. On a loss it holds the enemy's
        // remaining HP prefixed with "-", so an enemy left at 40 is written as -40.
        sb.Append(testStats.win ? string.Empty : "-").Append(testStats.win ? testStats.players[0].remainHP : testStats.enemies[0].remainHP).Append(",");
        sb.Append(testStats.clearTime).Append("\n");
    }

    private void SetBuildStageText(ref StringBuilder sb, StageTestStat testStats) {
        // Each player gets its own row, and the stage, rank, time and coin columns repeat on every
        // row.
        foreach (var player in testStats.players) {
            sb.Append(testStats.stage).Append(",");
            sb.Append(testStats.rank).Append(",");
            sb.Append(testStats.clearTime).Append(",");
            sb.Append(testStats.addCoin).Append(",");
            sb.Append(player.heroId).Append(",");
            sb.Append(player.level).Append(",");
            sb.Append(player.exp).Append(",");
            sb.Append(player.activationTime).Append(",");
            sb.Append(player.accGivenDamage).Append(",");
            sb.Append(player.GivenDPS).Append(",");
            sb.Append(player.accRecvDamage).Append(",");
            sb.Append(player.RecvDPS).Append(",");
            sb.Append(player.RemainHPRate).Append(",");
            sb.Append(player.curHp).Append(",");
            sb.Append(player.maxHp).Append("\n");
        }
    }

    private void OverWriteCsvUsingINI(string csv) {
        System.IO.File.AppendAllText(filePath, csv, Encoding.UTF8);
    }

    private bool CheckExistFolder(string folderName) {
        // Colons are removed so the character name is usable as a folder name. The folder is
        // created when missing, and the return value says whether it already existed.
        folderName = folderName.Replace(":", string.Empty);

        bool check = System.IO.Directory.Exists(savePath + "/" + date + "/" + folderName);
        if (!check) {
            System.IO.Directory.CreateDirectory(savePath + "/" + date+"/" + folderName);
        }

        filePath = savePath + "/" + date +"/"+ folderName;
        return check;
    }

    private bool CheckExistFile(string charName) {
        bool check = false;
        charName = charName.Replace(":", string.Empty);

        // For example, name "A:B" with the PvP suffix gives savePath/date/AB/AB_date_PVP.csv. An
        // empty existing file counts as absent, so it gets a header.
        filePath = filePath + "/" + charName + fileName + ".csv";
        if (System.IO.File.Exists(filePath) && new System.IO.FileInfo(filePath).Length != 0) {
            check = true;
        }

        return check;
    }

    public string GetSavePath() {
        return savePath;
    }
}
