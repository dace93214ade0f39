/*
 * Shows the result of one tournament match. Show takes the round and seed number from a
 * TournamentMatchResultArg, and UpdateUI passes them to the alliance, buff, result and member
 * panels. The isStart flag stops Show from filling the panels before Start has run; Start then
 * does the first fill.
 */
using UnityEngine;

public class SceneTournamentResult : SceneBase<SceneTournamentResult>
{
    public TournamentAllianceItem allianceItemLeft;
    public TournamentAllianceItem allianceItemRight;
    public TournamentBuffPanel buffLeft;
    public TournamentBuffPanel buffRight;
    public TournamentResultPanel resultPanel;
    public TournamentMemberPanel memberPanel;

    private TOURNAMENT_ROUND round;
    private int seedNo;

    private bool isStart;

    private void Awake()
    {
        AddScene(SCENE.TournamentResult);
    }

    private void Start()
    {
        isStart = true;
        UpdateUI();
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        // A null argument or one of another type leaves the previous round and seed in place.
        if(opt != null)
        {
            TournamentMatchResultArg arg = opt as TournamentMatchResultArg;
            if(arg != null)
            {
                round = arg.round;
                seedNo = arg.seedNo;
            }
        }

        if(isStart) UpdateUI();
    }

    public override void Hide(bool isBack)
    {
        if (isBack) CommonUtil.ResetToggles(gameObject);
        base.Hide(isBack);
    }

    private void UpdateUI()
    {
        allianceItemLeft.SetData(round, seedNo);
        // The right side reads the next seed, so for seedNo 4 the left panels get 4 and the right
        // panels get 5.
        allianceItemRight.SetData(round, seedNo + 1);

        buffLeft.SetData(round, seedNo);
        buffRight.SetData(round, seedNo + 1);

        resultPanel.SetData(round, seedNo);
        memberPanel.SetData(round, seedNo);
    }

}
