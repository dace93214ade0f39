/*
 * Fills a reusable scroll view with one mob card per id. The callback receives each item and its
 * index, and indices outside the list are skipped. A null list leaves the view as it was.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidBossInfoList : MonoBehaviour
{
	public UIReuseScrollView heroScrollview;

	//---------------------------------------------
	public void SetData(List<int> mobIdList)
	{
		if (mobIdList == null) return;

		heroScrollview.Init(mobIdList.Count, (item, index) =>
		{
			if ( mobIdList.Valid(index) )
			{
				var listItem = item.GetContent<MobCardScrollItem>();
				listItem.SetData(mobIdList[index]);
			}
		});
	}

	public bool Show( bool isShow )
	{
		this.gameObject.SetActive( isShow );

		return isShow;
	}
	//---------------------------------------------
}
