/*
 * The PvP opponent list scene. Show turns off the hidden stage. Each enable syncs the token shop
 * alarm with whether new trophy shop items exist. Buttons open reward, league and record popups or
 * switch to the ready scene and the honor token shop. Viewing an opponent requests their info from
 * the server and shows it in a popup when the reply arrives.
 */
using UnityEngine;

public class ScenePvPEnemyList : SceneBase<ScenePvPEnemyList>
{
    public LobbyBattleEnemyListPanel enemyListPanel;
    public GameObject tokenShopAlarm;

    private PVPUserInfo info_;

    void Awake()
    {
        AddScene(SCENE.PvPEnemyList);
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        Global.me.hiddenStage.Off();
    }

    void OnEnable ()
    {
        bool hasNew = Global.me.myShop.HasNewTokenItem(SHOP_CATEGORY.TROPHY);
        // The object is only touched when its active state actually differs from the new-item
        // check.
        if (tokenShopAlarm.activeSelf != hasNew) tokenShopAlarm.SetActive(hasNew);
    }

    // 리워드 확인 
    public void OnClickShowReward()
    {
        Global.GetPrefab<PVPLeagueRewardPopup>().Show();
    }

    void OnClickShowUserInfo(PVPUserInfo info)
    {
        // Stored so ArenaOpponentInfoOk can pair the server's reply text with the opponent that
        // was clicked.
        info_ = info;

        Global.packetTransfer.ArenaOpponentInfo(gameObject, info.enemyData.userId, info.curLeague);
    }
    
    void ArenaOpponentInfoOk(string text)
    {
        Global.GetPrefab<PVPUserInfoPopup>().Show(text, info_);
        Global.audioMgr.PlaySFX("ui_popup");
    }

    public void OnClickReady()
    {
        Global.sceneMgr.SwitchScene(SCENE.PvpReady);
    }

    public void OnClickHonorTokenShop()
    {
        Global.sceneMgr.MoveToHonorTokenShop();  
    }

    public void OnClickLeague()
    {
        Global.GetPrefab<PVPLeaguePopup>().Show();
    }

    public void OnClickMyDetailRecord()
    {
        Global.GetPrefab<PVPUserInfoPopup>().Show();
    }
}
