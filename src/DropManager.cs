/*
 * Spawns pickups for a dead mob's drop list. Gold spawns nothing; for gimmick mobs its amount goes
 * to the mob's HUD coin text and is recorded at once. Every other item that has item data is
 * spawned from the object pool at half the mob's height and sent to a landing spot on the navmesh,
 * then recorded with ItemDrop.Pick. The static position list is cleared on each call, so spacing
 * applies only among one mob's drops.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropManager
{
    public DropManager()
    {

    }

    static List<Vector3>	listPos = new List<Vector3>();

    public static void DropItems(AI mobAI)
    {        
        List<DropInfo> dropInfoList = mobAI.dropInfoList;
        if (dropInfoList == null)
            return;

        Vector3 vUserPos = mobAI.GetPosition();
        vUserPos.y += (mobAI.GetHeight() * 0.5f);

        listPos.Clear();

        for (int i = 0, count = dropInfoList.Count; i < count; ++i)
        {
            // Gold from mobs that are not gimmicks is skipped without being recorded.
            if (dropInfoList[i].IsGold())
            {
                if (mobAI.IsGimmick())
                {
                    mobAI.hudText.AddCoin(dropInfoList[i].itemCount);
					
                    LevelPlayData.ItemDrop.Pick(mobAI.characterId, dropInfoList[i]);
                }

                continue;
            }

            ItemData itemData = Global.db.GetItemData(dropInfoList[i].itemId);

            if (itemData != null)
            {
                // Written onto the list's own entry before SetItem copies it, so the spawned item
                // knows to apply its effect when it reaches the hero.
                dropInfoList[i].instanceItem = itemData.IsInstanceType();

                string prefabName = string.Format("item/{0}.prefab", itemData.prefab);
                GameObject obj = Global.ObjectPool.Spawn(prefabName, false);
                if (obj != null)
                {
                    obj.transform.localScale = Vector3.one;
                    obj.transform.position = vUserPos;

                    DroppedItem item = obj.GetComponentInChildren<DroppedItem>();
                    if (item != null)
                    {
                        item.SetRootObj(obj);

                        Vector3 vDropPos = GeneratePosition(vUserPos);

                        item.SetItem(vUserPos, vDropPos, mobAI.characterId, dropInfoList[i]);

                        listPos.Add(vDropPos);
                    }

                    LevelPlayData.ItemDrop.Pick(mobAI.characterId, dropInfoList[i]);
                }                   
            }
        }
    }

    /// <summary>
    /// Tries up to 10 random points: a point in a circle of radius 3, shifted by 1 on x and z. For
    /// example, (0.5, -2) around base (10, y, 10) gives (11.5, y, 9). A point is rejected if no
    /// navmesh lies within 1 unit or if it is within 1.5 of an earlier drop; after 10 failures the
    /// base position is used.
    /// </summary>
    static Vector3 GeneratePosition(Vector3 basePos)
    {
        const float MIN_RADIUS = 1.0f;
        const float MAX_RADIUS = 3.0f;
        const float MIN_DISTANCE = 1.5f;

        int GENERATE_COUNT = 10;
        while (GENERATE_COUNT-- > 0)
        {
            Vector2 randVec2 = UnityEngine.Random.insideUnitCircle * MAX_RADIUS;
            Vector3 pos = new Vector3();
            pos.x = randVec2.x + MIN_RADIUS + basePos.x;
            pos.y = basePos.y;
            pos.z = randVec2.y + MIN_RADIUS + basePos.z;

            NavMeshHit hit;
            if (NavMesh.SamplePosition(pos, out hit, 1.0f, 1) == false)
                continue;

            if (CheckOverlap(pos, MIN_DISTANCE))
                continue;

            return pos;
        }

        return basePos;
    }

    static bool CheckOverlap(Vector3 pos, float range)
    {
        // Compares squared distances, so a range of 1.5 becomes 2.25.
        range *= range;

        for (int i = 0; i < listPos.Count; i++)
        {
            Vector3 t_pos = listPos[i];

            if ((t_pos - pos).sqrMagnitude < range) return true;
        }

        return false;
    }
}
