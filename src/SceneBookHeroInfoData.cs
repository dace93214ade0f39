/*
 * Plain data holder for a hero's id, level and awaken level.
 */
using UnityEngine;

public class SceneBookHeroInfoData 
{
	public int level;
	public int awakenLevel;	// 각성 여부
	public int heroId;
}
