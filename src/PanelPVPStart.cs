/*
 * Shows a versus panel before a PvP or tournament match, with each side's profile, three deck-hero
 * cards and preview models for each side. The player's models load into characterView slots 0 to 2
 * and the enemy's into 3 to 5, and each model is reparented under its team panel's parent. Show
 * and OnEnable both lead to ShowUI, which turns off the HUD and game cameras, fills the rematch
 * cost and score labels and redraws both teams. OnFinished turns the cameras back on and hides the
 * panel. The fields info and panelType carry state between these calls: Hide clears info, and
 * ShowForTournament sets panelType so that OnEnable leaves the tournament data in place.
 */
using UnityEngine;

public class PanelPVPStart : MonoBehaviour
{
    public enum PANEL_TYPE
    {
        PVP,
        TOURNAMENT_PVP,
    }

    public UICamera hudCamera;
    public UICamera gameCamera;

    public PvPTeamInfoPanel myTeam;
    public PvPTeamInfoPanel enemyTeam;

    public HeroManageDeckHero[] myHeroes;
    public HeroManageDeckHero[] enemyHeroes;
    public UILabel[] myHeroNames;
    public UILabel[] enemyHeroNames;
    public LobbyCharacterView characterView;

    public UITexture textureRematchCost;
    public UILabel labelRematchCost;

    public UILabel labelWinScore;
    public UILabel labelLoseScore;

    public GameObject noCostBtnContent;
    public GameObject costBtnContent;

    public float duration = 5f;
    /// <summary>
    /// Starts as PVP. ShowForTournament switches it to TOURNAMENT_PVP, and nothing in this class
    /// switches it back, so from then on OnEnable returns before refreshing anything.
    /// </summary>
    PANEL_TYPE panelType;

    /// <summary>
    /// Match data for the current showing. Show sets it, OnEnable builds one from
    /// LevelPlayData.pvpMode when it is absent, and Hide clears it.
    /// </summary>
    PVPUserInfo info = null;

    public void Prepare()
    {

    }

    public void Show(PVPUserInfo info)
    {
        this.info = info;

        // Turning the object off first makes the SetActive(true) below run OnEnable again even
        // when the panel is already visible; ShowUI is then called once more here.
        if (gameObject.activeSelf)
            gameObject.SetActive(false);

        gameObject.SetActive(true);
        ShowUI();
    }

    public void OnEnable()
    {
        // Tournament panels are filled by ShowForTournament, so enabling the object must not
        // overwrite them with PvP data.
        if (panelType == PANEL_TYPE.TOURNAMENT_PVP)
            return;

        // When the panel is enabled without Show, only the win and lose points come from the
        // current PvP mode. There is then no rematch cost, and the button is left as it was.
        if (info == null)
        {
            LevelPlayDataPVP pvpMode = LevelPlayData.pvpMode;
            info = new PVPUserInfo();
            info.winPoint = pvpMode.winPoint;
            info.losePoint = pvpMode.losePoint;
        }
        else
        {
            UpdateButtonUI();
        }

        ShowUI();
    }

    void UpdateButtonUI()
    {
        // A panel without a cost texture assigned has no rematch button to update.
        if (textureRematchCost == null)
            return;

        if (info != null && info.nextRematchCost != null)
        {
            info.nextRematchCost.SetTexture(textureRematchCost);
            labelRematchCost.text = info.nextRematchCost.qty.ToString();

            // If the player holds the cost, a quantity of 0 shows the free content and anything
            // above 0 shows the paid content. If not, only the label turns red and both button
            // contents keep their previous state.
            if(Global.me.Has(info.nextRematchCost))
            {
                noCostBtnContent.SetActive(info.nextRematchCost.qty <= 0);
                costBtnContent.SetActive(info.nextRematchCost.qty > 0);
                labelRematchCost.color = new Color(252, 243, 112);
            }
            else
                labelRematchCost.color = Color.red;
        }
    }

    void ShowUI()
    {
        EnableCamera(false);

        if (Global.lobbyPreviewMgr != null)
            Global.lobbyPreviewMgr.DisableHeroAll();

        UpdateButtonUI();

        // The sign comes from the value. A win of 15 shows "+15" and a win of -3 shows "-3"; a
        // loss of -10 shows "-10", a loss of 0 shows "-0" and a loss of 5 shows "+5".
        if (info != null && labelWinScore != null)
        {
            if (info.winPoint < 0)
                labelWinScore.text = string.Format("{0}", info.winPoint);
            else if (info.winPoint == 0)
                labelWinScore.text = string.Format("+{0}", info.winPoint);
            else
                labelWinScore.text = string.Format("+{0}", info.winPoint);

            if (info.losePoint < 0)
                labelLoseScore.text = string.Format("{0}", info.losePoint);
            else if (info.losePoint == 0)
                labelLoseScore.text = string.Format("-{0}", info.losePoint);
            else
                labelLoseScore.text = string.Format("+{0}", info.losePoint);
        }

        DisplayMyHeroes();
        DisplayEnemyHeroes();
    }

    public void Hide()
    {
        info = null;
        gameObject.SetActive(false);
    }

    public void UpdateEnemy()
    {
        DisplayEnemyHeroes();
    }

    public void OnFinished()
    {
        // Hides the parent container as well, then restores the HUD and game cameras that ShowUI
        // turned off.
        gameObject.transform.parent.gameObject.SetActive(false);
        EnableCamera(true);
        gameObject.SetActive(false);
    }

    void EnableCamera(bool enable)
    {
        if (hudCamera != null)
        {
            NGUITools.SetActive(hudCamera.gameObject, enable);
        }

        if (gameCamera != null)
        {
            NGUITools.SetActive(gameCamera.gameObject, enable);
        }
    }

    void DisplayMyHeroes()
    {
        myTeam.SetData(Global.me.userId, Global.me.nick, Global.me.imgUrl, Global.me.myPVP.thisWeekPoint);

        DisplayMyCharacterView(Global.me);
    }
    void DisplayMyCharacterView(IPlayer player)
    {
        if (characterView == null)
            return;

        // Covers deck slots 0 to 2. Each card gets the hero info even when it is null, while the
        // preview model in characterView slot i is either loaded or unloaded.
        for (int i = 0; i < 3; ++i)
        {
            MyHeroInfo heroInfo = player.GetCurrentDeckHero(i);
            if (myHeroes.Valid(i))
            {
                myHeroes[i].SetData(gameObject, heroInfo, i);
            }

            if (heroInfo != null)
            {
                // Copies the index so that the load callback, which may run after the loop has
                // moved on, uses this iteration's slot rather than the shared loop variable.
                int pos = i;
                characterView.LoadDeckHero(i, heroInfo.HeroId, true, delegate(LobbyPreviewManager.PreviewDesc desc)
                {
                    // Moves the loaded model under the team panel's parent, places it at the
                    // matching preview position and scales it uniformly by 480.
                    Transform tr = desc.obj.transform;
                    tr.parent = this.myTeam.transform.parent;
                    tr.localPosition = this.characterView.previewDatas[pos].localPosition;
                    tr.localScale = new Vector3(480, 480, 480);                    
                });
            }
            else
            {
                characterView.UnloadDeckHero(i, false);
            }
        }
    }

    void DisplayEnemyHeroes()
    {
        // With no enemy data the profile and the enemy heroes are left unchanged.
        if (Global.userMgr.enemyData != null)
        {
            enemyTeam.SetData(Global.userMgr.enemyData.userId, Global.userMgr.enemyData.nick, Global.userMgr.enemyData.profileImageUrl, Global.userMgr.enemyData.score);
            DisplayEnemyCharacterView(Global.userMgr.enemyData);
        }
    }
    void DisplayEnemyCharacterView(IPlayer player)
    {
        if (characterView == null)
            return;

        // Enemy models use characterView slots 3 to 5 so they do not replace the player's models
        // in 0 to 2. Their positions still come from previewDatas entries 0 to 2, applied under
        // the enemy team's parent.
        for (int i = 0; i < 3; ++i)
        {
            MyHeroInfo enemyInfo = player.GetCurrentDeckHero(i);
            if (enemyHeroes.Valid(i))
            {
                enemyHeroes[i].SetData(gameObject, enemyInfo, i);
            }

            if (enemyInfo != null)
            {
                int pos = i;
                characterView.LoadDeckHero(i + 3, enemyInfo.HeroId, true, delegate(LobbyPreviewManager.PreviewDesc desc)
                {
                    Transform tr = desc.obj.transform;
                    tr.parent = this.enemyTeam.transform.parent;
                    tr.localPosition = this.characterView.previewDatas[pos].localPosition;
                    tr.localScale = Vector3.one * 480f;
                });
            }
            else
            {
                characterView.UnloadDeckHero(i + 3);
            }
        }
    }
    #region Tournament

    public void ShowForTournament(long opponentUserId, long opponentAllianceId)
    {
        // Set before activation so that the OnEnable triggered by SetActive returns early instead
        // of filling in PvP data.
        panelType = PANEL_TYPE.TOURNAMENT_PVP;
        gameObject.SetActive(true);

        // In both branches below, the preview models come from the tournament players; only the
        // profile panels differ.
        DisplayMyCharacterView(Global.tournament.GetPlayer(CHARACTER_TYPE.Player));
        DisplayEnemyCharacterView(Global.tournament.GetPlayer(CHARACTER_TYPE.Enemy));
        // In test mode the profiles come from the player's own data and the PvP enemy data, as in
        // DisplayMyHeroes and DisplayEnemyHeroes.
        if (Global.tournament.isTest)
        {
            myTeam.SetData(Global.me.userId, Global.me.nick, Global.me.imgUrl, Global.me.myPVP.thisWeekPoint);

            if (Global.userMgr.enemyData != null)
            {
                enemyTeam.SetData(Global.userMgr.enemyData.userId, Global.userMgr.enemyData.nick, Global.userMgr.enemyData.profileImageUrl, Global.userMgr.enemyData.score);
            }
        }
        else
        {
            TournamentAllianceData myAlliance = Global.tournament.myAlliance;
            TournamentAllianceData opAlliance = Global.tournament.GetAllianceData(opponentAllianceId);

            // A missing alliance, alliance detail or member entry ends the method here. The
            // profile panels keep their previous content while the models loaded above stay in
            // place.
            if (myAlliance == null || opAlliance == null)
                return;

            TournamentAllianceDetailData myData = Global.tournament.GetAllianceDetailData(Global.tournament.myAllianceId);
            TournamentAllianceDetailData opData = Global.tournament.GetAllianceDetailData(opponentAllianceId);

            if (myData == null || opData == null)
                return;

            TournamentMemberData myMemberData = myData.GetMember(Global.me.userId);
            TournamentMemberData opMemberData = opData.GetMember(opponentUserId);

            if (myMemberData == null || opMemberData == null)
                return;

            // Each side's name is the TOURNAMENT058 text filled with the alliance name and member
            // nick. It is shown with a score of 0 and the alliance's flag sprite.
            myTeam.SetData(string.Format(Localization.Get("TOURNAMENT058"), myAlliance.allianceName, myMemberData.nick), 0, myAlliance.NationalFlagSprite);
            enemyTeam.SetData(string.Format(Localization.Get("TOURNAMENT058"), opAlliance.allianceName, opMemberData.nick), 0, opAlliance.NationalFlagSprite);
        }
    }
    #endregion
}
