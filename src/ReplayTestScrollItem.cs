/*
 * Replay list row: on play it passes replay/<title> and Global.replay.filePath to Debug.Download,
 * sets replay mode and loads the pvp scene.
 */
using UnityEngine;

public class ReplayTestScrollItem : cUIScrollListBase
{
    public UILabel title;

    public void SetData(string filename)
    {
        title.text = filename;
    }

    public void OnClickPlay()
    {
        Debug.Download(string.Format("replay/{0}", title.text), Global.replay.filePath);

        LevelPlayData.StageIndex = 101;
        ConfigUI.replay = true;

        SceneLoading.LoadLevel("sceneLevel_pvp2");
    }
}
