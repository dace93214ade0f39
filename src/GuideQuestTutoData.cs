/*
 * Links guide quest ids to tutorial scene data.
 */
using UnityEngine;

public class GuideQuestTutoData{
	public int  id;
	public int  tutorialID;
	public int  sceneID;
	public string   sceneOption;

	public long tutorialMainStep
	{
		get
		{
			// Example: tutorialID 3 gives 1 << 3 = 8.
			return (long)1 << tutorialID;
		}
	}
}
