/*
 * Holds UI colors both as bracketed hex tags for inline text and as Color values. Helpers pick a
 * grade or chat color by index and build a colored, localized grade name. Three ability colors are
 * converted from packed values on first read and then cached.
 */
using UnityEngine;

public static class CommonColor
{
    private static readonly uint abilityBaseValue   = 0xAAFFFF;
    private static readonly uint abilityRandomValue = 0xff8844ff;
    private static readonly uint abilityChangeValue = 0xff8844ff;
    /// <summary>
    /// White marks a color that has not been converted yet; the getters below test for it.
    /// </summary>
    private static UnityEngine.Color colorAbilityBase = UnityEngine.Color.white;
    private static UnityEngine.Color colorAbilityRandom = UnityEngine.Color.white;
    private static UnityEngine.Color colorAbilityChange = UnityEngine.Color.white;

    static readonly public string Increase = "[00FE01]";
    static readonly public string Decrease = "[00BFF3]";
    static readonly public string Enough = "[1CED24]";
    static readonly public string NotEnough = "[FF0000]";
    static readonly public string Gold = "[FCF370]";
    static readonly public string Cash = "[32D0FF]";
    static readonly public string Required = "[00FF00]";
    static readonly public string abilityBase = "[F7941D]";
    static readonly public string abilityRandom = "[00BFF3]";
    static readonly public string abilityRandomSkill = "[BAFF00]";
    static readonly public string abilityChange = "[00FF00]";
    static readonly public string abilityValue = "[FFFFFF]";
    static readonly public string abilityNewValue = "[F2DB22]";
    static readonly public string equipUpgraded = "[FFFF00]";
    static readonly public string isoUpgraded = "[FFFF00]";
    static readonly public string Stat = "[FFFFFF]";
    /// <summary>
    /// Includes an arrow glyph and the closing [-] tag, so it is a complete colored fragment rather
    /// than only an opening tag.
    /// </summary>
    static readonly public string ChangeValue = "[F28F1C]▶[-]";
    static readonly public string CostumeName = "[FFC282]";
    static readonly public string Gray = "[808080]";
    static readonly public string fixedRandomOption = "[FF0000]";

    /// <summary>
    /// Indexed by grade starting at 0; GradeColor maps indexes it rejects to the last entry.
    /// </summary>
    static readonly public string[] gradeColor = {"[FFFFFF]", "[00ff00]", "[07f4ff]", "[c852ff]", "[ff760d]", "[ff2424]", "[FCFF00]"};
    /// <summary>
    /// Built when the class initializes, from channel values of 0 to 255 passed through GetColor.
    /// </summary>
    static readonly public Color[] chatColor = { GetColor(255, 255, 255), GetColor(144, 255, 55), GetColor(56, 230, 255) };
    
    private static UnityEngine.Color HexToColor(uint value)
    {
        return NGUIMath.HexToColor(value);
    }

    private static string DecimalToHex24(uint value)
    {
        return NGUIMath.DecimalToHex24((int)value);
    }

    public static Color ColorAbilityBase
    {
        get
        {
            if (colorAbilityBase == Color.white)
            {
                colorAbilityBase = HexToColor(abilityBaseValue);
            }
            return colorAbilityBase;
        }
    }

    /// <summary>
    /// Scales each channel from 0–255 to 0–1 with full alpha; GetColor(255, 128, 0) gives about (1,
    /// 0.502, 0).
    /// </summary>
    public static Color GetColor(int r, int g, int b){
        return new Color(r/255.0f, g/255.0f, b/255.0f);
    }

    public static Color ColorAbilityRandom
    {
        get
        {
            if (colorAbilityRandom == Color.white)
            {
                colorAbilityRandom = HexToColor(abilityRandomValue);
            }
            return colorAbilityRandom;
        }
    }

    public static Color ColorAbilityChange
    {
        get
        {
            if (colorAbilityChange == Color.white)
            {
                colorAbilityChange = HexToColor(abilityChangeValue);
            }
            return colorAbilityChange;
        }
    }
    
    public static Color ChatColor(int index)
    {
        // An index at or past the length falls back to entry 0, so the index must not be negative.
        if (index >= chatColor.Length)
            return chatColor[0];

        return chatColor[index];
    }

    public static string GradeColor(int index)
    {
        // An index that the Valid check rejects gets the last entry instead.
        if (gradeColor.Valid(index))
            return gradeColor[index];
    
        return gradeColor[gradeColor.Length-1];
    }

    public static string GradeText(int index)
    {
        // Localization keys count from 1, so index 0 looks up GRADE_NAME_1.
        return Localization.Get(string.Format("GRADE_NAME_{0}", index+1));
    }

    public static string GradeColorText(int index)
    {
        string gradeColor = CommonColor.GradeColor(index);
        string gradeText = CommonColor.GradeText(index);

        // The trailing [-] closes the color tag; index 2 gives the third color tag followed by the
        // GRADE_NAME_3 text.
        return string.Format("{0}{1}[-]", gradeColor, gradeText);
    }
}
