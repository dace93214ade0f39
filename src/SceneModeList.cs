/*
 * A mode selection scene whose grid sorts its children by ModeScrollItem.Compare. Each Show turns
 * off the hidden stage. Before Start has run, Show sets the alliance war objects from the
 * constant; after that, Show only repositions the grid.
 */
using UnityEngine;

public class SceneModeList : SceneBase<SceneModeList>
{
    public UIGrid grid;
    public GameObject activeAllianceWar;
    public GameObject unActiveAllianceWar;

    bool isStart = false;

    void Awake()
    {
        AddScene(SCENE.ModeList);

        grid.onCustomSort = CompareSort;
    }

    void Start()
    {
        isStart = true;
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        Global.me.hiddenStage.Off();

        // isStart is true only after Start, so the alliance war objects are set only while Start
        // has not yet run.
        if (isStart)
        {
            // s_Monster게임에서는 resizeInform.Change_ScreenResolution 에서 얻어진 값이 신뢰할 수 없다. UIGrid에서 알아서 갱신해줄 수 있도록 처리
            grid.Reposition(); 
        }
        else
        {
            activeAllianceWar.SetActive(Global.constant.AllianceWarActive);
            // Reads the object just set, so the two objects are always in opposite states.
            unActiveAllianceWar.SetActive(!activeAllianceWar.activeSelf);
        }
    }

    int CompareSort(Transform lhs, Transform rhs)
    {
        ModeScrollItem lhsO = lhs.GetComponent<ModeScrollItem>();
        ModeScrollItem rhsO = rhs.GetComponent<ModeScrollItem>();

        return lhsO.Compare(rhsO);
    }
}
