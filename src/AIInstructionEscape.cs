/*
 * Moves the AI one radius to its left, right or back, preferring sides not covered by enemies. The
 * destination is computed once on the first Update. After that the chosen animation plays while
 * the nav agent still has a path, and the step finishes when the path is gone. With no enabled nav
 * agent, or no reachable candidate, it finishes immediately. The speed type follows whether the
 * animation is "walk".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AIInstructionEscape : AIInstructionHandler
{
    List<AI> targetAIList = new List<AI>();
    /// <summary>
    /// A scratch list of candidate points reused across calls; ComputeDest clears it on both of its
    /// exits.
    /// </summary>
    BetterList<Vector3> temporaryList = new BetterList<Vector3>();
    /// <summary>
    /// The radius serves both as the move distance and as the detection range of the enemy sectors.
    /// </summary>
    float radius = 0;

    string anim;

    public AIInstructionEscape(AI _ai, float param, string paramString)
    {
        ai = _ai;
        radius = param;

        if (string.IsNullOrEmpty(paramString))
        {
            // The default "walk" selects ESCAPE_WALK in Update; any other animation selects
            // ESCAPE_RUN.
            anim = "walk";
        }
        else
        {
            anim = paramString;
        }
    }

    public override bool Update()
    {
        if (ai.navAgent == null || !ai.navAgent.enabled)
        {
            return true;
        }

        if (!ai.IsMovable()) return false;

        if (!playing)
        {
            Vector3 dest = Vector3.zero;
            if (!ComputeDest(ref dest))
            {
                return true;
            }

            ai.SetDest(dest, anim == "walk" ? SPEED_TYPE.ESCAPE_WALK : SPEED_TYPE.ESCAPE_RUN);

            playing = true;
        }

        // pathPending keeps the step alive while the path is still being computed. Without it, the
        // frame right after SetDest could end the step.
        if (ai.navAgent.hasPath || ai.navAgent.pathPending)
        {
            if (!ai.aniCtrl.IsPlaying(anim))
                ai.aniCtrl.Play(anim);

            return false;
        }
        else
        {
            return true;
        }
    }

    bool IsInEnemy(Vector3 direction, float angle)
    {
        ai.GetEnemyTargetList(ref targetAIList);

        Transform pivot = ai.GetRootGameObjectTransform();
        {
            AI targetAI;
            int i = 0;
            int n = targetAIList.Count;
            for (; i < n; ++i)
            {
                targetAI = targetAIList[i];
                if (targetAI == null) continue;
                if (targetAI.IsDead()) continue;

                // Enemies closer than about 0.316 units (squared distance 0.1) are ignored.
                if ((pivot.position - targetAI.GetRootGameObjectTransform().position).sqrMagnitude < 0.1f) continue;

                if (SimpleCollision.checkSector(pivot, targetAI.GetRootGameObjectTransform(), radius, 0, angle, direction))
                {
                    return true;
                }
            }
        }

        return false;
    }

    bool ComputeDest(ref Vector3 dest)
    {
        Transform pivot = ai.GetRootGameObjectTransform();
        Vector3 myPos = pivot.position;

        // Candidates lie one radius away in the AI's frame. With radius 3, left is (-3,0,0) and
        // back is (0,0,-3), each rotated and then added to the position.
        Vector3 left = pivot.localRotation * (new Vector3(-radius, 0, 0));
        left += myPos;

        Vector3 right = pivot.localRotation * (new Vector3(radius, 0, 0));
        right += myPos;

        Vector3 back = pivot.localRotation * (new Vector3(0, 0, -radius));
        back += myPos;

        // 뒤쪽 180도 영역안에 적이 감지가 되면 양옆이 나를 공격하는지 확인해서 이동시키고 그렇지 않으면 양옆과 뒤 중 한곳으로 이동시킨다.
        if (IsInEnemy(Vector3.back, 180))
        {
            // (-1,0,-1) normalised is about (-0.707,0,-0.707), the back-left diagonal.
            Vector3 shiftDir = new Vector3(-1, 0, -1);
            shiftDir.Normalize();
            Vector3 shiftDir2 = new Vector3(1, 0, -1);
            shiftDir2.Normalize();

            if (!IsInEnemy(shiftDir, 90))
            {
                temporaryList.Add(left);
            }
            else if (!IsInEnemy(shiftDir2, 90))
            {
                temporaryList.Add(right);
            }
        }
        else
        {
            temporaryList.Add(right);
            temporaryList.Add(left);
            temporaryList.Add(back);
        }

        // The order is shuffled, so the first candidate EnableMove accepts varies; that call
        // writes dest.
        temporaryList.Shuffle();

        for (int i = 0, n = temporaryList.size; i < n; ++i)
        {
            if (ai.EnableMove(ref dest, temporaryList[i]))
            {
                temporaryList.Clear();
                return true;
            }
        }

        temporaryList.Clear();

        return false;
    }
}
