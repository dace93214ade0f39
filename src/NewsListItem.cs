/*
 * A news entry in a draggable list. It shows the news text and image, and its goto button is
 * visible only when the news names a target scene.
 */
using UnityEngine;

public class NewsListItem : UIDragScrollView {
	public UITexture image;
	public UILabel title;
	public UILabel desc;
	public GameObject gotoButtonObj;
	
	NewsData news;
	private int _page;
	public int index
	{
		get
		{
			return _page;
		}
	}
	
	public void SetData(int page, NewsData news) {
		_page = page;
		this.news = news;
		title.text = news.titleText;
		desc.text = news.descText;
		image.mainTexture = news.tex;
		gotoButtonObj.SetActive(news.gotoScene != SCENE.None);
	}

	public void OnClickGoto() {
		Global.audioMgr.PlaySFX("ui_click");
		// The news and scene check is repeated here, so a click before SetData or on a None scene
		// only plays the sound.
		if (news != null && news.gotoScene != SCENE.None) {
			Global.sceneMgr.SwitchSceneWithCondition(news.gotoScene, news.gotoSceneOption);
		}
	}
}
