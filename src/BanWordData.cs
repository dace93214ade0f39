/*
 * Holds banned words grouped by a type number, loaded from a CSV chosen by the current language
 * code. It checks nicknames against those words and against character and length rules. A lazily
 * created shared instance is used. The static Load refills wordList, and Validate relies on
 * IsBadName reading that list. Validate returns 0 when a name passes, or a nonzero code for the
 * first rule that failed.
 */
using System.Collections.Generic;
using System.Globalization;

public class BanWordData
{
	public Dictionary<int,List<string>> wordList = new Dictionary<int, List<string>>();

	private static BanWordData instance = null;
	public static BanWordData Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new BanWordData();
			}
			return instance;
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static bool Load()
	{
		if(Instance == null)
			return false;

		string loadCsvFileName = string.Format(
			"BAD_WORDS_{0}",
			LocalizationModule.GetLanguageCode()
			);

		return Instance.Load(loadCsvFileName);
	}

	//------------------------------------------------------------//
	// CVSロード
	//------------------------------------------------------------//
	private bool Load(string csv)
	{
		// Words from any earlier load are dropped first, so a failed load leaves the list empty.
		wordList.Clear();

		CSVReadValue csvValue = new CSVReadValue();
		CSVLoader csvLoader = new CSVLoader();
		if(!csvLoader.Load(ref csvValue, string.Format("text/data/{0}.csv", csv)))
		{
			return false;
		}

		while(!csvValue.IsEOF())
		{
			int type = csvValue.GetInt(0);
			string word = csvValue.GetValue(1);
			// Rows with an empty word are skipped, and those rows never create a type entry.
			if(word == string.Empty)
			{
				csvValue.MoveNext();
				continue;
			}

			if(wordList.ContainsKey(type))
			{
				wordList[type].Add(word);
			}
			else
			{
				List<string> insertList = new List<string>();
				insertList.Add(word);
				wordList.Add(type, insertList);
			}

			csvValue.MoveNext();
		}

		return true;
	}
		

	public int Validate(string nickname, int byteMin, int byteMax)
	{
		// A banned word or any disallowed character returns 31.
		if(this.IsBadName(nickname))
		{
			return 31;
		}

		int length = 0;
		int fullLength = 0;
		char[] charList = nickname.ToCharArray();
		// Latin letters, digits and spaces count 1 toward both lengths. Other letters count 1
		// toward length and 2 toward fullLength. For example, "ab" followed by one such letter
		// gives length 3 and fullLength 4.
		foreach( var character in charList ) 
		{
			switch(char.GetUnicodeCategory(character))
			{
			case UnicodeCategory.UppercaseLetter:
			case UnicodeCategory.LowercaseLetter:
				{
					length++;
					fullLength++;
				}
				break;
			case UnicodeCategory.OtherLetter:
				{
					// Any character that appears in the TITLE12 localized string is rejected, even
					// though its category is allowed.
					if(CheckKoreanCharacter(character) == false)
						return 31;

					length++;
					fullLength += 2;
				}
				break;
			case UnicodeCategory.SpaceSeparator:
			case UnicodeCategory.DecimalDigitNumber:
				{
					length++;
					fullLength++;
				}
				break;
			default:
				return 31;
			}
		}

		// The minimum is checked against the plain count and the maximum against the weighted
		// count. Failing either returns 34.
		if(byteMin > length || byteMax < fullLength)
			return 34;

		int connectSpace = 0;
		for(int i = 0; i < charList.Length; ++i)
		{
			switch(char.GetUnicodeCategory(charList[i]))
			{
			case UnicodeCategory.SpaceSeparator:
				{
					connectSpace++;
					// A space in the first or last position returns 32, so a single-space name
					// fails here. Two spaces in a row return 33.
					if(i == 0 || i == charList.Length - 1)
						return 32;
				}
				break;
			default:
				connectSpace = 0;
				break;
			}

			if(connectSpace >= 2)
				return 33;
		}
		return 0;
	}

	public bool IsBadName(string name)
	{
		// With no words loaded, every name passes.
		if(wordList.Count == 0)
			return false;

		var e = wordList.GetEnumerator();
		while(e.MoveNext())
		{
			int count = e.Current.Value.Count;
			for(int i = 0; i < count; ++i)
			{
				var word = e.Current.Value[i];
				// A name matches when any word from any type appears inside it, ignoring case. For
				// example, a listed word "abc" matches the name "xABCx".
				if(name.IndexOf(word, System.StringComparison.OrdinalIgnoreCase) >= 0)
					return true;
			}
		}
		return false;
	}

	//Special character excuse
	private bool CheckKoreanCharacter(char c)
	{
		string str = Localization.Get("TITLE12");
		char[] charList = str.ToCharArray();
		foreach( var character in charList ) 
		{
			if(c == character)
				return false;
		}
		return true;
	}
}
