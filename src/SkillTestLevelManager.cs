using UnityEngine;

/// <summary>
/// SkillTest에 특화된 LevelManager
/// </summary>
public class SkillTestLevelManager : LevelManager
{
    /// <summary>
    /// SkillTest에 특화된 LevelManager
    /// </summary>
    override protected void Start()
    {
        base.Start();

        // Test mode is set only after base setup has run, and only for the editor test player.
        if (Global.TestPlayer.IsTestPlayerForEditor)
        {
            Global.TestPlayer.SetTestMode(TestMode.SkillTest);
        }
    }

	override protected void Update()
	{
		base.Update();
	}
}
