/*
 * Picks the tip shown while loading. LoadCSV reads each tip's group and unlock condition, and
 * LoadDisplayCSV then attaches text and background assets to the tips by group, so it must run
 * after LoadCSV. GetAsset keeps the chosen tip index in Global.me.currentLoadingTip. On the first
 * call it scans from the last tip downward for one whose condition holds; after that it moves
 * forward at most one tip per call.
 */
using System.Collections.Generic;
using System;

public class LoadingTip
{
    public int group;
    public LOADINGTIP_CONDITION condition;
    public int value;

    public class Asset
    {
        public int textNo;
        public string background;
    };

    public List<Asset> assetList;

    public LoadingTip()
    {
        assetList = new List<Asset>();
    }

    public Asset GetRandomAsset()
    {
        // Returns null for a tip with no assets; the caller must handle null.
        if (0 == assetList.Count)
            return null;

        int index = UnityEngine.Random.Range(0, assetList.Count);
        return assetList[index];
    }

    public bool IsConditionOk()
    {
        switch (condition)
        {
            case LOADINGTIP_CONDITION.None:
                return true;

            case LOADINGTIP_CONDITION.StageClear:
                // The two tutorial stages are checked through tutorial steps rather than stage
                // clear records. Any other value is looked up as a stage id.
                if (value == Global.constant.TutorialRewardStage)
                {
                    return Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.CLEAR_STAGE_2);
                }
                else if (value == Global.constant.TutorialStage)
                {
                    return Global.Tutorial.IsClear(TUTORIAL_MAINSTEP.CLEAR_STAGE_1);
                }
                else
                {
                    return Global.me.stagePlayInfo.IsStageClear(value);
                }

            default:
                // Unknown condition types never qualify.
                return false;
        }
    }

    public static void LoadCSV(string path, ref List<LoadingTip> list)
    {
        CSVReadValue csv = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        if (loader.Load(ref csv, path) == false)
            return;

        while (csv.IsEOF() == false)
        {
            LoadingTip tip = new LoadingTip();

            int i = 0;
            tip.group = csv.GetInt(i++);
            tip.condition = (LOADINGTIP_CONDITION)csv.GetInt(i++);
            tip.value = csv.GetInt(i++);

            list.Add(tip);

            csv.MoveNext();
        }
    }

    public static void LoadDisplayCSV(string path, ref List<LoadingTip> list)
    {
        CSVReadValue csv = new CSVReadValue();
        CSVLoader loader = new CSVLoader();
        if (loader.Load(ref csv, path) == false)
            return;

        // Assets join only tips that already exist. An asset whose group matches none is dropped,
        // and only the first tip with a matching group receives it.
        int max = list.Count;

        while (csv.IsEOF() == false)
        {
            Asset asset = new Asset();

            int i = 0;

            int group = csv.GetInt(i++);
            asset.textNo = csv.GetInt(i++);
            asset.background = csv.GetValue(i++);

            for (int j = 0; j < max; ++j)
            {
                if (list[j].group == group)
                {
                    list[j].assetList.Add(asset);
                    break;
                }
            }

            csv.MoveNext();
        }
    }

    public static Asset GetAsset()
    {
        if (Global.me.currentLoadingTip == -1)
        {
            int count = Global.db.loadingTipList.Count;
            // Scanning from the end finds the last qualifying tip. For tips 0 to 4 with 0 to 2
            // unlocked, index 2 is stored and returned.
            for (int i = count - 1; i >= 0; --i)
            {
                LoadingTip tip = Global.db.loadingTipList[i];
                if (true == tip.IsConditionOk())
                {
                    Global.me.currentLoadingTip = i;
                    return tip.GetRandomAsset();
                }
            }

            // 검색해도 나올게 없다. 첫번째 항목을 보여주자.
            Global.me.currentLoadingTip = 0;
        }

        LoadingTip nowTip = Global.db.GetLoadingTip(Global.me.currentLoadingTip);
        if (null == nowTip)
            return null;

        // Advances by at most one index per call, so later unlocks show through step by step.
        LoadingTip nextTip = Global.db.GetLoadingTip(Global.me.currentLoadingTip + 1);
        if (null != nextTip && true == nextTip.IsConditionOk())
        {
            Global.me.currentLoadingTip += 1;
            return nextTip.GetRandomAsset();
        }

        return nowTip.GetRandomAsset();
    }

}
