/*
 * Shows a short "+N" point notice at a given position for one of several types and closes it after
 * two seconds. Show_ stores the values and draws them at once only if Start has already run;
 * otherwise Start draws them.
 */
using UnityEngine;

public class EarnBuddyPointtAlarmUI : AbstractSigletonUI_NonDestory<EarnBuddyPointtAlarmUI> 
{
	public UILabel[] labels;
	public GameObject[] typeRoots;

	bool	isStart;

	int		earnPoint;
	int		type;
	Vector3 position;
	
    public static void Show(int earnPoint, int type, Vector3 position)
    {
		EarnBuddyPointtAlarmUI.instance.Show_(earnPoint, type, position);
	}

    void Show_(int earnPoint, int type, Vector3 position)
    {
		OnShow();

		this.earnPoint = earnPoint;
		this.type = type;
		this.position = position;

		if(isStart)
			Show();
	}

	void Start()
	{
		isStart = true;

		Show();
	}

	void Show()
	{
		// Cancelling the pending close lets a repeated call restart the two-second timer. The type
		// index must be valid for both arrays.
		CancelInvoke("OnClose");
		
		for(int i=0 ; i<labels.Length ; ++i)
		{
			typeRoots[i].SetActive(false);

			if(i == type)
			{
				typeRoots[i].gameObject.SetActive(true);
				typeRoots[i].transform.position = position;
				labels[i].text = string.Format("+{0}", earnPoint);
			}
		}		

		Invoke("OnClose",2f);
	}
}
