/*
 * Builds the language selection list. The panel asks for language codes by index until it gets an
 * empty one, and the reused scroll view fills each row through SetLanguageCode. Clicking a row
 * opens a confirmation popup. Confirming calls ChangeLanguage, which stores the language, updates
 * the chat language when the server knows the code, reloads localization and goes back to the
 * title level. Cancelling calls Cancel, which re-checks the current language's toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigUILanguageListItem : cUIScrollListBase
{
	public UISprite flagSprite;

	private string languageCode_;

	/// <summary>
	/// This is static, so it is shared by all rows. It holds the current language's toggle so
	/// Cancel can switch the selection back, and any row's destruction clears it.
	/// </summary>
	private static UIToggle selected_;

	void OnDestroy()
	{
		selected_ = null;
	}

	public void SetLanguageCode(string code)
	{
		languageCode_ = code;

		UILabel[] labelList = GetComponentsInChildren<UILabel>(true);

		for (int i = 0; i < labelList.Length; ++i)
		{
			labelList[i].text = Localization.Get("BTN_OPTION_LANG_" + code.ToUpper());
		}

		if (LocalizationModule.GetLanguageCode() == code)
		{
			selected_ = GetComponent<UIToggle>();
			selected_.value = true;

			// The current language's row cannot be clicked, so choosing it again never opens the
			// popup.
			collider2D.enabled = false;
		}
		else
		{
			GetComponent<UIToggle>().value = false;
			collider2D.enabled = true;
		}
		flagSprite.spriteName = "Lang_" + code.ToUpper();
	}

	void OnClick()
	{
		Global.popup.ShowOkCancel(string.Format(Localization.Get("LB_OPTION_LANGUAGE"), Localization.Get("BTN_OPTION_LANG_" + languageCode_.ToUpper())), gameObject, "ChangeLanguage", "Cancel");
	}

	void ChangeLanguage()
	{
		LocalizationModule.SetLanguageCode(languageCode_);

		// The chat language follows only when the server lists this code.
		if (ServerInfo.ExistsChatLangaugeCode(languageCode_))
		{
			ServerInfo.ChatLanguageCode = languageCode_;
		}

		Localization.Reload();

		LevelLoader.LoadTitleLevel();
	}

	void Cancel()
	{
		selected_.value = true;
	}
}

public class ConfigUILanguagePanel : MonoBehaviour
{
	public UIReuseScrollView scrollview;

	void Start()
	{
		InitList();
	}

	void InitList()
	{
		var languageCodeList = new List<string>();
		var index = 0;
		while (true)
		{
			var code = LocalizationModule.GetLanguageCode(index);
			if (string.IsNullOrEmpty(code))
			{
				break;
			}
			languageCodeList.Add(code);
			++index;
		}

		scrollview.Init(
			languageCodeList.Count,
			(item, q) =>
			{
				var content = item.GetContent<ConfigUILanguageListItem>();
				// q is the row index into languageCodeList; rows are reused, so each call
				// overwrites the row's previous code, labels and flag.
				content.SetLanguageCode(languageCodeList[q]);
			});
	}
}
