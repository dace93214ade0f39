/*
 * Shows a timed banner for an intrusion event, with an ally hero panel, an enemy mob panel or
 * both, taken from Global.me.intrusionInfo. Show plays a sound, fills the panels and schedules
 * OnClose after hiddenTime seconds, a delay that Duration exposes to callers.
 */
using UnityEngine;

public class IntrusionUI : AbstractSigletonUI<IntrusionUI>
{
    public GameObject AllyRoot;
    public UITexture AllyCharacterTexture;
    public UILabel AllyCharacterName;
    public UILabel allyCharacterDesc;

	public GameObject EnemyRoot;
	public UITexture EnemyCharacterTexture;
	public UILabel EnemyCharacterName;
    public UILabel enemyCharacterDesc;

    public float hiddenTime = 3.0f;

    /// <summary>
    /// The first SetData captures the panels' layout positions, so a panel centred in one showing
    /// starts from its layout position in the next.
    /// </summary>
    private bool rootPositionsSaved;
    private Vector3 allyRootPosition;
    private Vector3 enemyRootPosition;

    public static float Duration
    {
        get { return instance.hiddenTime; }
    }

    public static void Show(GameObject eventReciver = null, string method = "")
    {
        instance.Show_(eventReciver, method);
    }

    void Show_(GameObject eventReciver, string method)
    {
        OnShow(eventReciver, method);
        Global.audioMgr.PlaySFX("ui_intrusion");
        SetData();
        // Unity's Invoke calls OnClose by name after hiddenTime seconds, 3 by default.
        Invoke("OnClose", hiddenTime);
    }

    void SetData()
    {
        if (!rootPositionsSaved)
        {
            allyRootPosition = AllyRoot.transform.localPosition;
            enemyRootPosition = EnemyRoot.transform.localPosition;
            rootPositionsSaved = true;
        }
        AllyRoot.transform.localPosition = allyRootPosition;
        EnemyRoot.transform.localPosition = enemyRootPosition;
        // Both panels start hidden, and each is shown only when its id resolves to table data.
        AllyRoot.SetActive(false);
        EnemyRoot.SetActive(false);

        var isAllyValid = false;
        if (Global.me.intrusionInfo.HasAlly())
        {
            var heroData = Global.db.GetHeroData(Global.me.intrusionInfo.ally.heroId);

            if (heroData != null)
            {
                Extensions.SetText(AllyCharacterName, heroData.Name);
                CommonUtil.SetCharacterTexture(AllyCharacterTexture, heroData, false);
                AllyRoot.SetActive(true);
                isAllyValid = true;
                Extensions.SetText(allyCharacterDesc, string.Format(Localization.Get("IntrusionAllyDesc"), heroData.Name));
            }
        }

        var enemyValid = false;
        if (Global.me.intrusionInfo.HasEnemy())
        {
            var mobData = Global.db.GetMobData(Global.me.intrusionInfo.enemy.mobId);

            if (mobData != null)
            {
                Extensions.SetText(EnemyCharacterName, mobData.Name);
                CommonUtil.SetCharacterTexture(EnemyCharacterTexture, mobData.prefabName, false, false);
                EnemyRoot.SetActive(true);

                Extensions.SetText(enemyCharacterDesc, string.Format(Localization.Get("IntrusionEnemyDesc"), mobData.Name));
                enemyValid = true;
            }
        }

        // 적 또는 아군이 하나만 있으면 위치를 정중앙으로 가져온다.
        if (isAllyValid != enemyValid)
        {
            // When exactly one panel is valid it is centred at the origin; for example, with only
            // an ally, AllyRoot moves there. With neither or both valid, the panels keep their
            // layout positions.
            if (isAllyValid) AllyRoot.transform.localPosition = Vector3.zero;
            else if (enemyValid) EnemyRoot.transform.localPosition = Vector3.zero;
        }
    }
}
