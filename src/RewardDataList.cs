/*
 * Holds an ordered, named list of rewards as plain data with no behavior.
 */
using System.Collections.Generic;

public class RewardDataList
{
	public int order;
	public string name;
	public List<RewardData> list = new List<RewardData>();
}								
