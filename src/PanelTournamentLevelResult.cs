/*
 * Plays the end-of-match scene for a tournament level, then shows the result panel. Show starts a
 * coroutine that hides the panel, hides the losing side's heroes, lines the winning side up at
 * regen points 7 and up facing the camera, and plays their animations. After three seconds it
 * turns the panel on, sets the win, loss or draw marker and the point labels, and fills both
 * alliance items from Global.tournament data for the current round. OnClickExit leaves the level
 * for the tournament scene or the lobby, depending on whether the tournament is still active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelTournamentLevelResult : MonoBehaviour
{
    /// <summary>
    /// Kept hidden while the heroes pose, and turned on only after the three-second wait.
    /// </summary>
    public GameObject root;
    public UILabel  draw;
    public UILabel  victory;
    public UILabel  loss;
    public UILabel  pont;
    public UILabel  accumPoint;      //ÃÑ Àû¸³ Æ÷ÀÎÆ®.
    public TournamentAllianceItem allianceItem;
    public TournamentAllianceItem opponentAllianceItem;
    
    /// <summary>
    /// The coroutine runs on this component, so its GameObject must be active when Show is called,
    /// or Unity will not start it.
    /// </summary>
    public void Show(TournamentResult res)
    {
        StartCoroutine(ShowRountine(res));
    }

    IEnumerator ShowRountine(TournamentResult res)
    {
        root.SetActive(false);

        LevelManager.Instance.AttachAudioListener(false);

        // ½Â¸®ÇßÀ»¶§´Â Ä³¸¯ÅÍ¸¦ º¸¿©ÁØ´Ù.
        bool win = (LevelPlayData.levelResult == LEVEL_RESULT.Win);
        // The List constructor copies the manager's list, so RemoveAll and Sort below change only
        // this copy. The argument is the negation of win here and win itself for the losers' list.
        List<AI> winAiList = new List<AI>(LevelManager.Instance.GetHeroSlotAIList(!win));
        List<AI> loseAiList = LevelManager.Instance.GetHeroSlotAIList(win);

        foreach (AI ai in loseAiList)
        {
            if (ai == null)
                continue;

            ai.GetRootGameObject().SetActive(false);
        }

        // Null slots are dropped so that index i maps straight to regen point 7 + i and to the
        // animation choice in the second loop.
        winAiList.RemoveAll(d => d == null);

        if (PlayerTargetCamera.Instance.cameraType == GAMECAMERA_TYPE.PVP)
        {
            // bool.CompareTo orders false before true, so living heroes come first. For example,
            // [dead A, alive B] becomes [B, A], and B gets point 7 and the success animation.
            // List.Sort is not stable, so heroes in the same state may swap places.
            winAiList.Sort((l, r) => {
                return l.IsDead().CompareTo(r.IsDead());
            });
        }

        for (int i = 0; i < winAiList.Count; ++i)
        {
            // Hero 0 goes to point 7, hero 1 to point 8, and so on. When a point is missing, that
            // hero is not moved but is still shown and animated in the next loop.
            GameObject regenPoint = LevelRoundData.Instance.GetRegenPoint(7 + i);
            if (regenPoint == null) continue;
            AI ai = winAiList[i];

            Vector3 regenPos = regenPoint.transform.position;
            // Only x and z come from the regen point; the hero keeps its current height.
            regenPos.y = ai.GetPosition().y;
            TransformationBehaviour.Stop(ref ai);

            ai.GetRootGameObjectTransform().position = regenPos;
            // Every winner is turned to a yaw of -180 degrees, so the whole line faces the same
            // way.
            ai.GetRootGameObjectTransform().rotation = Quaternion.Euler(0, -180, 0);
        }

        for (int i = 0; i < winAiList.Count; ++i)
        {
            AI ai = winAiList[i];

            ai.GetRootGameObject().SetActive(true);
            ai.buffManager.ClearAllBuff();

            // Only the first hero in the sorted list plays the success animation; the others go
            // back to their default animation.
            if (i == 0)
            {
                ai.PlaySuccessAnim();
            }
            else
            {
                ai.StopAni();
                ai.PlayDefaultAni();

                // For heroes whose animation controller has a "succ02" clip,
                // CommonUtil.HideRemoveInLobbyObj is run on their root transform.
                if (ai.aniCtrl.IsExist("succ02"))
                {
                    CommonUtil.HideRemoveInLobbyObj(ai.GetRootGameObjectTransform());
                }
            }
        }

        yield return new WaitForSeconds(3.0f);

        root.SetActive(true);

        //½Â¸® ¿©ºÎ ÀúÀå.
        victory.gameObject.SetActive(res.finishType == TOURNAMENT_MATCH_STATE.WIN);
        loss.gameObject.SetActive(res.finishType == TOURNAMENT_MATCH_STATE.LOSE);
        draw.gameObject.SetActive(res.finishType == TOURNAMENT_MATCH_STATE.DRAW);

        accumPoint.text = res.totalPoint.ToString();
        pont.text = res.userPoint.ToString();

        TOURNAMENT_ROUND round = Global.tournament.playRound;

        long allianceId = Global.tournament.myAllianceId;
        long opponentAllianceId = Global.tournament.GetPlayer(CHARACTER_TYPE.Enemy).GetAllianceId();

        TournamentAllianceData alliance = Global.tournament.GetAllianceData(allianceId, round);
        TournamentAllianceData opponentAlliance = Global.tournament.GetAllianceData(opponentAllianceId, round);


        // When either alliance is missing for this round, the coroutine ends here. The result
        // labels are already set, but both alliance items keep whatever they showed before.
        if (alliance == null || opponentAlliance == null)
        {
            yield break;
        }

        // An odd seedNo swaps the two, so allianceItem shows the opponent. For example, seedNo 3
        // swaps and seedNo 4 does not. In C#, -1 % 2 is -1, so negative odd seeds are not swapped.
        if (alliance.seedNo % 2 == 1)
        {
            CommonUtil.Swap<TournamentAllianceData>(ref alliance, ref opponentAlliance);
        }

        allianceItem.SetData(alliance);
        opponentAllianceItem.SetData(opponentAlliance);
    }

    public void OnClickExit()
    {
        SCENE nextScene = Global.tournament.isActive ? SCENE.TOURNAMENT_FAQ : SCENE.LOBBY;
        LevelManager.Instance.ExitGame(nextScene, 0.5f);
    }
}
