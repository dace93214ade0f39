/*
 * Fills one row of an ability list with a colored name, a current value and an optional result
 * value, plus "new", change-arrow and selection markers. Every label is set through SetLabelText,
 * which hides a label whose text is null or empty, so leaving paramRight out hides the result
 * label.
 */
using UnityEngine;

public class AbilityListItem : MonoBehaviour
{
	public UISprite spriteNew;
	public UILabel labelNew;
	public UILabel labelName;
	public UILabel labelValue;
	public UILabel labelResultValue;
	public UISprite spriteChange;
	public GameObject selectedGo;

	public void Init(bool isBase, string name, string param, bool isNew = false, string paramRight = null)
	{
		gameObject.SetActive(true);
		// The change arrow and the highlight color apply only when both param and paramRight are
		// present.
		bool hasChange = !string.IsNullOrEmpty(param) && !string.IsNullOrEmpty(paramRight);
		if (spriteNew != null)
		{
			spriteNew.gameObject.SetActive(isNew);
		}
		if (spriteChange != null)
		{
			spriteChange.gameObject.SetActive(hasChange);
		}
		if (isBase)
		{
			// isBase picks the base color, otherwise the random color; the NGUI "[-]" closes the
			// color tag so later text is not tinted.
			this.SetLabelText(this.labelName, string.Format("{0}{1}[-]", CommonColor.abilityBase, name));
		}
		else
		{
			this.SetLabelText(this.labelName, string.Format("{0}{1}[-]", CommonColor.abilityRandom, name));
		}
		string valueColor = CommonColor.abilityValue;
		string resultColor = (!hasChange) ? CommonColor.abilityValue : CommonColor.abilityNewValue;
		this.SetLabelText(this.labelValue, string.Format("{0}{1}[-]", valueColor, param));
		this.SetLabelText(this.labelResultValue, string.Format("{0}{1}[-]", resultColor, paramRight));
		this.SetLabelText(this.labelNew, Localization.Get("LB_EQUIPUPGRADE_OPTION_NEW"));
	}

	public void SetNewLabelText(string text)
	{
		this.SetLabelText(this.labelNew, text);
	}

	public void SetSelected(bool selected)
	{
		if (this.selectedGo != null)
		{
			this.selectedGo.SetActive(selected);
		}
	}

	private void SetLabelText(UILabel lbl, string text)
	{
		if (lbl == null)
		{
			return;
		}
		// Null or empty text hides the label. Null also leaves the previous text in place, while
		// an empty string overwrites it.
		lbl.gameObject.SetActive(!string.IsNullOrEmpty(text));
		if (text != null)
		{
			lbl.text = text;
		}
	}
}
