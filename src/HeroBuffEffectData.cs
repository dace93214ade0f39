/*
 * Loads buff icon rows from a CSV file into a table keyed by ability group id. Both static helpers
 * look up that table through Global.db and either report whether an entry exists or load its icon
 * into a UI texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroBuffEffectData
{
    public int abilityGroupId;
    public int abilityId;
    public string buffIcon;
    
    public static Texture alpha;

    public static void LoadCSV(string path, ref Dictionary<int, HeroBuffEffectData> table)
    {
        CSVReadValue csv = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        if (loader.Load(ref csv, path) == false)
            return;
        while (csv.IsEOF() == false)
        {
            HeroBuffEffectData data = new HeroBuffEffectData();
            int i = 0;
            data.abilityGroupId = csv.GetInt(i);
            data.abilityId = csv.GetInt(++i);
            data.buffIcon = csv.GetValue(++i, false);

            // Dictionary.Add throws if two rows share an ability group id, so each id must appear
            // only once in the file.
            table.Add(data.abilityGroupId, data);
            csv.MoveNext();
        }
    }
    
    public static bool IsIconExist(int abilityGroupId)
    {
        HeroBuffEffectData data = Global.db.GetHeroBuffEffectData(abilityGroupId);
        // True whenever Global.db returns an entry for the id.
        return !(data == null);
    }

    public static void SetIcon(UITexture destTexture, int abilityGroupId, bool grey = false)
    {
        HeroBuffEffectData data = Global.db.GetHeroBuffEffectData(abilityGroupId);
        if (data != null)
        {
            // The path is built from the icon name, so the icon "atk" becomes "ui/buff/atk.png".
            // When no entry exists, the texture is left unchanged.
            Ability.SetIcon(destTexture, "ui/buff/" + data.buffIcon + ".png", grey);
        }
    }
}
