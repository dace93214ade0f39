/*
 * Plays the arena match intro, showing both players' nick, score and heroes. Prepare fills the
 * labels and textures from the user manager. Start hides the HUD and game cameras and plays the
 * PVPEventStart clip. OnFinished restores the cameras, hides the parent panel, reapplies the stage
 * time scale and tells every AI the level has finished loading.
 */
using UnityEngine;

public class EventArenaStartPanel : MonoBehaviour {
    public UICamera hudCamera;
    public UICamera gameCamera;

    public UITexture[] myHeroList;
    public UILabel myNick;
    public UILabel myScore;

    public UITexture[] enemyHeroList;
    public UILabel enemyNick;
    public UILabel enemyScore;

    public GameObject[] myNewTierList;
    public GameObject[] enemyNewTierList;

    readonly string ANI_NAME = "PVPEventStart";
    /// <summary>
    /// The length in seconds of the PVPEventStart clip on this object's animation.
    /// </summary>
    public float duration{
        get{
            return animation[ANI_NAME].length;
        }
    }

    public void Prepare(){
        myNick.text = Global.me.nick;
        if(myScore != null)
            myScore.text = Global.me.eventArena.myRank_.eventArenaPoint.ToString();


        // Bounded by both the UI slots and the player count. Null entries leave their slot
        // unchanged. myNewTierList is indexed with the same i, so it needs at least as many
        // entries as that bound.
        for(int i = 0; i < myHeroList.Length && i < Global.userMgr.myPlayerList.Count; i++){
            var data = Global.userMgr.myPlayerList[i];
            if(data != null){
                CommonUtil.SetCharacterTexture(myHeroList[i], data.Data, false);
                myNewTierList[i].SetActive(data.IsNewTier);
            }
        }

        if(enemyNick != null)
            enemyNick.text = Global.userMgr.enemyData.nick;

        if(enemyScore != null)
            enemyScore.text = Global.userMgr.enemyData.score.ToString();

        // Bounded only by enemyHeroList, so enemyNewTierList must be at least as long. A null deck
        // hero leaves the slot as it was.
        for(int i = 0; i < enemyHeroList.Length; i++){
            var data = Global.userMgr.enemyData.GetCurrentDeckHero(i);
            if(data != null){
                CommonUtil.SetCharacterTexture(enemyHeroList[i], data.Data, false);
                enemyNewTierList[i].SetActive(data.IsNewTier);
            }
        }

    }

	void Start () {
        NGUITools.SetActive(hudCamera.gameObject, false);
        NGUITools.SetActive(gameCamera.gameObject, false);
        animation.Play(ANI_NAME);
	}

    void OnFinished()
    {
        NGUITools.SetActive(hudCamera.gameObject, true);
        NGUITools.SetActive(gameCamera.gameObject, true);
        transform.parent.gameObject.SetActive(false);
        // Runs after the cameras and panel are restored, before the AIs are notified.
        LevelManager.Instance.ApplyStageTimeScaleWeight();

        var ais = FindObjectsOfType<AI>();
        if (ais != null)
        {
            foreach (AI ai in ais)
            {
                ai.OnLoadLevelComplete();
            }
        }
    }

}
