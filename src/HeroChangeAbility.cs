/*
 * Activates itself and shows one stat change: the localized stat name, then the old and new values
 * as plain integers.
 */
using UnityEngine;

public class HeroChangeAbility : MonoBehaviour
{
    public UILabel labelKind;
    // 능력치
    public UILabel labelOldValue;
    public UILabel labelNewValue;

    public void Set(string textKey, int oldValue, int newValue)
    {
        gameObject.SetActive(true);
        labelKind.text = Localization.Get(textKey);
        labelOldValue.text = oldValue.ToString();
        labelNewValue.text = newValue.ToString();
    }
}
