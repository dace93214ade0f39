/*
 * Level and mob type recorded for one mob found in a stage's level script.
 */
using UnityEngine;

public class StageMobInfo
{
    public int level;
    public MOB_TYPE mobType;
}
