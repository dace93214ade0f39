using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's language: the code saved by the language option, else the device's UI language when
/// it is one of languageCodes_, else English.
/// </summary>
public static class LocalizationModule
{
	const string PREF_KEY = "LANGUAGE_CODE";

	/// <summary>
	/// Every language the game offers, in the order the language lists show them.
	/// </summary>
	public static readonly string[] languageCodes_ = { "en", "ko", "ja", "zh_cn", "zh_tw", "th", "de", "fr", "es", "pt", "ru" };

	/// <summary>
	/// Languages that write 1.234,5 where English writes 1,234.5.
	/// </summary>
	static readonly string[] commaDecimalCodes_ = { "de", "fr", "es", "pt", "ru" };

	static string languageCode_;

	public static string GetLanguageCode()
	{
		if (string.IsNullOrEmpty(languageCode_))
		{
			languageCode_ = PlayerPrefs.GetString(PREF_KEY, string.Empty);
			if (System.Array.IndexOf(languageCodes_, languageCode_) < 0)
				languageCode_ = GetDeviceLanguageCode();
		}
		return languageCode_;
	}

	/// <summary>
	/// The index-th offered code, or null past the end.
	/// </summary>
	public static string GetLanguageCode(int index)
	{
		return (index >= 0 && index < languageCodes_.Length) ? languageCodes_[index] : null;
	}

	/// <summary>
	/// Saves the choice and switches the text table; callers reload the screens.
	/// </summary>
	public static void SetLanguageCode(string code)
	{
		languageCode_ = code;
		PlayerPrefs.SetString(PREF_KEY, code);
		PlayerPrefs.Save();
		Localization.language = code;
	}

	/// <summary>
	/// Number text comes out of ToString with '.' as decimal point and ',' between thousands; for
	/// languages that use them the other way round the two are swapped. The value is changed in
	/// place and returned.
	/// </summary>
	public static string ReplaceDemicalPointSymbol(ref string value)
	{
		if (string.IsNullOrEmpty(value) || System.Array.IndexOf(commaDecimalCodes_, GetLanguageCode()) < 0)
			return value;

		StringBuilder sb = new StringBuilder(value);
		for (int i = 0; i < sb.Length; ++i)
		{
			if (sb[i] == '.') sb[i] = ',';
			else if (sb[i] == ',') sb[i] = '.';
		}
		value = sb.ToString();
		return value;
	}

	static string GetDeviceLanguageCode()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		string code = culture.TwoLetterISOLanguageName;
		if (code == "zh")
		{
			string name = culture.Name;
			return (name.Contains("TW") || name.Contains("HK") || name.Contains("Hant")) ? "zh_tw" : "zh_cn";
		}
		return System.Array.IndexOf(languageCodes_, code) >= 0 ? code : "en";
	}
}
