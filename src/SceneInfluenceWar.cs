/*
 * Runs a tabbed screen with info, rank and help panels, one visible at a time, and watches the
 * entry event: when it stops being active, an OK popup appears, and closing it returns to the
 * previous scene.
 */
using UnityEngine;
using System.Collections;

public class SceneInfluenceWar : SceneBase<SceneInfluenceWar>
{
	public enum CATEGORY {
		INFO = 0,
		RANK,
		HELP,
	}
	
	public GameObject info;
	public GameObject rank;
	public GameObject help;
	/// <summary>
	/// Start sets this. Until then Show skips its refresh and the watcher, because Start does both
	/// on first display.
	/// </summary>
	bool isStart;
	
	void Awake()
	{
		AddScene(SCENE.InfluenceWar);
		SetTap(CATEGORY.INFO);
	}
	
	void Start()
	{
		isStart = true;
		UpdateUI();
		StartCoroutine(UpdateExpire());
	}
	
	override public void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		
		if( isStart )
		{
			if( !isBack )
				UpdateUI();
			
			StartCoroutine(UpdateExpire());
		}
	}
	
	void OnBack()
	{
		CommonUtil.ResetToggles(gameObject);
	}
	
	override public void Hide(bool isBack)
	{
		base.Hide(isBack);
	}
		
	#region Events

	public void OnClickInfo()
	{
		SetTap(CATEGORY.INFO);
	}
	
	public void OnClickRank()
	{
		SetTap(CATEGORY.RANK);
	}
	
	public void OnClickHelp()
	{
		SetTap(CATEGORY.HELP);
	}

	void SetTap(CATEGORY cate)
	{
		info.SetActive(cate == CATEGORY.INFO);
		rank.SetActive(cate == CATEGORY.RANK);
		help.SetActive(cate == CATEGORY.HELP);
	}
	
	void UpdateUI()
	{
		SetTap(CATEGORY.INFO);
	}

	IEnumerator UpdateExpire()
	{
		// Polls once per second. The event reference is read once, before the loop starts.
		WaitForSeconds w = new WaitForSeconds(1f);
		ServerEvent e = Global.me.influenceWar.enterEvent;
		
		while( e.isActive )
		{
			yield return w;
		}

		Global.popup.ShowOk(Localization.Get("LB_E0080039"), ()=> {
			Global.sceneMgr.SwitchToPrevScene(true);
		});
	}
	
	#endregion
}
