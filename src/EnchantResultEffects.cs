/*
 * Shows enchant result effects, one object at a time per array, chosen by character grade. Show
 * uses resultEffects at index grade - 1 and ShowMix uses mixResultEffects the same way. Each
 * remembers its last index so it can turn that effect off before showing the next one. HideAll
 * deactivates everything.
 */
using UnityEngine;


public class EnchantResultEffects : MonoBehaviour
{
    public GameObject[] resultEffects;
    public GameObject[] mixResultEffects;

    int currentShowEffectId = -1;
    int currentMixShowEffectId = -1;

    public void Show(int characterGrade)
    {
        // Valid grades run from 1 to the array length; for example, grade 3 shows element 2.
        if (characterGrade < 1 || resultEffects.Length < characterGrade)
            return;

        // The check is >= 0, so any effect shown before, including index 0, is turned off here.
        if (currentShowEffectId >= 0)
        {
            resultEffects[currentShowEffectId].SetActive (false);
        }

        currentShowEffectId = characterGrade - 1;
        resultEffects[currentShowEffectId].SetActive(true);
    }
    
    public void ShowMix(int characterGrade)
    {
        // 2, 3, 4 등급이 유효
        if (characterGrade < 2 || mixResultEffects.Length < characterGrade)
            return;

        if (currentMixShowEffectId > 0)
        {
            mixResultEffects[currentMixShowEffectId].SetActive(false);
        }

        currentMixShowEffectId = characterGrade - 1;
        mixResultEffects[currentMixShowEffectId].SetActive(true);
	}
	
	public void HideAll()
	{
		CommonUtil.SetActive(resultEffects, false);

		// Only the mix array is null-checked before hiding.
		if (mixResultEffects != null)
		{
			CommonUtil.SetActive(mixResultEffects, false);
		}
	}
}
