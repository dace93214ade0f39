/*
 * Plays a roulette on the attached ItemIcon. Set copies and shuffles the rewards of a random-pick
 * table entry and starts Play. Play shows them in turn every 0.1 seconds for 30 frames, then shows
 * the actual reward, calls onStoped and removes this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomPick : MonoBehaviour
{
    public delegate void OnStoped();

    private static readonly float DELAY = 0.1f;
    private static readonly int LOOP = 30;

    RewardData reward;
    List<RewardData> randomList;
    OnStoped onStoped;

    ItemIcon itemIcon;

    public void Set(RewardData _reward, int _randomPickID, OnStoped _onStoped)
    {
        // An unknown id returns without starting, so onStoped is never called.
        if (Global.db.randomPickTable.ContainsKey(_randomPickID) == false)
            return;

        reward = _reward;
        onStoped = _onStoped;

        itemIcon = gameObject.GetComponent<ItemIcon>();

        randomList = new List<RewardData>(Global.db.randomPickTable[_randomPickID].rewards);
        randomList.Shuffle();

        StartCoroutine("Play");
    }

	System.Collections.IEnumerator Play()
	{
        WaitForSeconds w = new WaitForSeconds(DELAY);

        for (int i = 0; i < LOOP; ++i)
        {
            // Modulo wraps a shorter list: with 4 rewards each one shows 7 or 8 times.
            itemIcon.Init(randomList[i % randomList.Count], false);
            yield return w;
        }

        itemIcon.Init(reward, false);
        onStoped();

        // Destroys only this component, not the GameObject.
        Destroy(this);
	}

    public static int GetRandomPickCount(int randomPickId)
    {
        List<RewardData> dataList = Global.db.GetRandomPickList(randomPickId);

        if (dataList == null)
            return 0;

        // Returns the qty of the first entry as the count, or 0 when the list is null.
        return dataList[0].qty;
    }
}
