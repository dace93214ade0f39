/*
 * Fills the four bonus rows from an array of four hero counts. Any other array length leaves the
 * rows unchanged. For each index the matching arena hero bonus is looked up, and a missing bonus
 * disables that row.
 */
using UnityEngine;

public class HeroBonusGroup : MonoBehaviour
{
    public HeroBonusItem[] synastryItems;

    public void SetData(int[] numOfHero)
    {
        if (numOfHero.Length != 4)
        {
            return;
        }

        for (int i = 0; i < 4; i++)
        {
            ArenaHeroBonus bonus = Global.db.GetArenaHeroBonusData(i, numOfHero[i]);
            if (bonus != null)
            {
                synastryItems[i].SetData(numOfHero[i], bonus);
            }
            else
            {
                synastryItems[i].SetDisable();
            }
        }
    }
}
