// ゲーム成長ガイドメニューシーン

using UnityEngine;

public class SceneGrowingGuideMenu : SceneBase<SceneGrowingGuideMenu>
{
	public UIReuseScrollView scrollview;

	private void Awake()
	{
		AddScene(SCENE.GrowingGuideMenu);
	}

	/// <summary>
	/// Start runs once, so the group list is read a single time. Item i of the scroll view shows
	/// group i.
	/// </summary>
	private void Start()
	{
		if(scrollview)
		{
			var data = Global.db.GetGrowingGuideGroupList();
			scrollview.Init(data.Count, (item, index) => {
				var content = item.GetContent<GrowingGuideMenuItem>();
				content.SetData(data[index]);
			});
		}
	}

	public void OnClickSearch()
	{
		GrowingGuideSearchPopup.Show();
	}
}
