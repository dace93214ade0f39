/*
 * Picks a skill from the angular sector around the AI where a living enemy stands, then hands
 * chasing and attacking to an inner AIInstructionChaseAttack. The constructor parses "area:skill"
 * pairs into a table. On the first Update the sector scan runs once, the chosen skill index is set
 * on the inner instruction, and that instruction is reset. If no skill is found, this step
 * finishes at once; otherwise the inner Update decides when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIInstructionAreaConditionChaseAttack : AIInstructionHandler
{
    AIInstructionChaseAttack chaseAttack;
    /// <summary>
    /// Maps a sector number (0 front to 3 left, as in GetSkillIndex) to a skill index; a repeated
    /// key makes Add throw.
    /// </summary>
    Dictionary<int, int> table = new Dictionary<int, int>();
    List<AI> targetAIList = new List<AI>();

    public AIInstructionAreaConditionChaseAttack(AI _ai, string paramString, AI_INSTRUCTION_CONDITION condition)
    {
        ai = _ai;

        // Example: "0:3,2:5" gives {0→3, 2→5}. A pair that does not split into exactly two parts
        // is ignored, and a non-numeric part makes int.Parse throw.
        string[] splitAreaConditions = paramString.Split(CommonUtil.split_comma, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string item in splitAreaConditions)
        {
            string[] splitPair = item.Split(new string[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (splitPair.Length == 2)
            {
                table.Add(int.Parse(splitPair[0]), int.Parse(splitPair[1]));
            }
        }

        chaseAttack = new AIInstructionChaseAttack(ai, 0f, condition, string.Empty);
    }

    public override bool Update()
    {
        if (!playing)
        {
            playing = true;
            chaseAttack.SkillIndex = GetSkillIndex();
            
			chaseAttack.Reset();
            // -1 means no sector holds an enemy, or the first sector with one has no table entry;
            // the step ends without chasing.
            if (chaseAttack.SkillIndex == -1) return true;
        }

        return chaseAttack.Update();
    }

	public override void End()
	{
		chaseAttack.End();
	}

    // 0 : 전방
    // 1 : 오른쪽
    // 2 : 후방
    // 3 : 왼쪽
    int GetSkillIndex()
    {
        // Sector 0 spans -15..15 (30°), 1 spans 15..105, 2 spans 105..255 (150°) and 3 spans
        // 255..345. The first sector with any enemy wins, even if it has no table entry.
        float[] startPoints = new float[] { -15f, 15f, 105f, 255f, 345f };
        for (int i = 0; i < startPoints.Length - 1; ++i)
        {
            if (IsInEnermy(startPoints[i], startPoints[i + 1]))
            {
                if (table.ContainsKey(i))
                {
                    return table[i];
                }
                else
                {
                    return -1;
                }
            }
        }

        // error
        return -1;
    }

    bool IsInEnermy(float from, float to)
    {
        // The pivot points at the sector's centre angle, for example (105+255)/2 = 180. The sector
        // width (to - from) goes to checkSector with it.
        Vector3 pivot = GetPivot((from + to) / 2f);
        Transform selfTransform = ai.GetRootGameObjectTransform();

        ai.GetEnemyTargetList(ref targetAIList);
        for (int i = 0, n = targetAIList.Count; i < n; ++i)
        {
            AI targetAI = targetAIList[i];
            if (targetAI == null) continue;
            if (targetAI.IsDead()) continue;

            if (SimpleCollision.checkSector(selfTransform, targetAI.GetRootGameObjectTransform(), (to - from), pivot, 0))
            {
                return true;
            }
        }

        return false;
    }

    Vector3 GetPivot(float angle)
    {
        // Angle 0 gives (0,0,1); 90 gives (-1,0,0); 180 gives (0,0,-1).
        float rad = angle * Mathf.Deg2Rad;

        Vector3 pivot;
        pivot.x = -Mathf.Sin(rad);
        pivot.y = 0f;
        pivot.z = Mathf.Cos(rad);

        return pivot;
    }
}
