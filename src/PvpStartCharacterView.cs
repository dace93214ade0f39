/*
 * Moves the hero models of both sides under left and right UI anchors for the PvP start screen,
 * and later puts them back. ApplyHeroTrans saves each model's parent, local position, rotation and
 * the parent's active state into datas, reparents the model, poses it idle and hides its old
 * parent. It also hides every active object tagged RemoveInLobby. RevertHeroTrans reverses all of
 * this, so calls are meant to come in Apply-then-Revert pairs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PvpStartCharacterData
{
    /// <summary>
    /// Target position under the anchor, and the yaw in degrees applied as a world rotation.
    /// </summary>
    public Vector3 localPosition;
    public float rotateY;

    /// <summary>
    /// Filled by ApplyHeroTrans and read back by RevertHeroTrans.
    /// </summary>
    [HideInInspector] public Vector3 oriLocalPos;
    [HideInInspector] public Quaternion originLocalRot;
    [HideInInspector] public Transform oriParent;
    [HideInInspector] public bool isActive;
}

public class PvpStartCharacterView : MonoBehaviour
{
    public UIAnchor anchorLeft;
    public UIAnchor anchorRight;
    public PvpStartCharacterData[] datas; 

    public List<GameObject> hideEffectList; 

    public void ApplyHeroTrans()
    {
        if (datas == null)
        {
            return;
        }

        for (int i = 0; i < datas.Length; ++i)
        {
            AI ai = GetAI(i);

            if (ai == null)
                continue;

            if (ai.aniCtrl == null)
                continue;

            // Indices 0 to 2 go to the left anchor and 3 and above to the right. For example, i =
            // 4 uses GetSlotAI(1, true) on the right.
            Transform newParent = i < 3 ? anchorLeft.transform : anchorRight.transform;
            Transform trans = ai.aniCtrl.Model.transform;
            // The original values must be saved before the reparent below changes them.
            datas[i].oriLocalPos = trans.localPosition;
            datas[i].originLocalRot = trans.localRotation;
            datas[i].oriParent = trans.parent;
            datas[i].isActive = datas[i].oriParent.gameObject.activeSelf;
            trans.parent = newParent;
            trans.localPosition = datas[i].localPosition;
            trans.rotation = Quaternion.AngleAxis(datas[i].rotateY, Vector3.up);
            ai.aniCtrl.Play("idle", false);
            // The old parent is hidden only after the model has been moved out, so the model stays
            // visible. isActive keeps its earlier state for the revert.
            datas[i].oriParent.gameObject.SetActive(false);
        }

        HideEffect();
    }

    public void RevertHeroTrans()
    {
        // Unlike ApplyHeroTrans, this loop does not check datas for null, so datas must be set.
        for (int i = 0; i < datas.Length; ++i)
        {
            if (datas[i].oriParent == null || datas[i].oriParent.gameObject == null)
            {
                continue;
            }

            // The old parent's active state is restored even when the AI is gone, so it does not
            // stay hidden.
            datas[i].oriParent.gameObject.SetActive(datas[i].isActive);

            AI ai = GetAI(i);

            if (ai == null)
                continue;

            if (ai.aniCtrl == null)
                continue;
            
            if (ai.aniCtrl.Model == null)
                continue;

            Transform trans = ai.aniCtrl.Model.transform;
            ai.PlayDefaultAni(false);
            trans.parent = datas[i].oriParent;
            trans.localPosition = datas[i].oriLocalPos;
            trans.localRotation = datas[i].originLocalRot;
        }

        RevertEffect();
    }

    public AI GetAI(int index)
    {
        if (index < 3)
        {
            return LevelManager.Instance.GetSlotAI(index);
        }
        else
        {
            return LevelManager.Instance.GetSlotAI(index - 3, true);
        }
    }

    void HideEffect()
    {
        // FindGameObjectsWithTag returns only active objects, so only effects that were showing
        // are hidden and later restored.
        GameObject[] effect = GameObject.FindGameObjectsWithTag(Tag.RemoveInLobby);
        CommonUtil.SetActive(effect, false);
        hideEffectList.AddRange(effect);
    }

    void RevertEffect()
    {
        CommonUtil.SetActive(hideEffectList, true);
        hideEffectList.Clear();
    }
}
