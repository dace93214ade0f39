/*
 * Holds a chapter number and writes the same stage name into every label; Select shows the
 * selected and normal visuals as opposites.
 */
using UnityEngine;

public class DayButton : MonoBehaviour {

	public UILabel[] labelLIst;
	public GameObject selectObject;
	public GameObject normalObject;

	[HideInInspector]
	public int chapter;

	public void Init(int _chapter, string stageName)
	{
		chapter = _chapter;
		for (int i = 0; i < labelLIst.Length; ++i)
		{
			labelLIst[i].text = stageName;
		}
	}

	public void Select(bool bSelect)
	{
		selectObject.SetActive(bSelect);
		normalObject.SetActive(!bSelect);
	}
}
