/*
 * Stage list scene that caches the lobby scene component on wake, and on Show turns hidden-stage
 * mode off and passes any STAGE_TYPE option to the normal mission list.
 */
using UnityEngine;

public class SceneStageList : SceneBase<SceneStageList> {

	public StageListNormalMission stageListNormalMission;

	private SceneLobby sceneLobby_;

	void Awake()
	{
		AddScene(SCENE.StageList);

		SetSecenLobby();
	}

	void SetSecenLobby()
	{
		GameObject go = Global.sceneMgr.GetScene(SCENE.Lobby);
		sceneLobby_ = go.GetComponent<SceneLobby>();
	}

	void OnEnabl()
	{
		if (sceneLobby_ == null)
		{
			SetSecenLobby();
		}	
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show (isBack, opt);

		Global.me.hiddenStage.Off();

		if (opt != null)
		{
			// opt must be a STAGE_TYPE here, or the cast throws.
			stageListNormalMission.SetStageTypeFromScene((STAGE_TYPE)opt);
		}		
	}

	public void OnClickLibrary()
	{
		Global.sceneMgr.SwitchScene(SCENE.Library);
	}
}
