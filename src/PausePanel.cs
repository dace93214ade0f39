/*
 * Rearranges the pause panel's buttons each time it is enabled, based on the current game mode.
 * Tutorials show only continue and config, moved into the replay and exit slots. The tutorial's
 * first stage also enables or disables two option controls from the tutorial level manager's
 * setting. Skill preview drops the replay button and shifts the rest. Raids reset the controller
 * and hide config, and the friend tutorial closes the tooltip.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour
{
    public GameObject continueButton;
    public GameObject replayButton;
    public GameObject exitButton;
    public GameObject configButton;

    void OnEnable()
    {
        if (LevelPlayData.IsTutorial())
        {
            continueButton.SetActive(true);
            configButton.SetActive(true);
            replayButton.SetActive(false);
            exitButton.SetActive(false);

            // Continue and config take the places of the two hidden buttons. The source buttons do
            // not move in this branch, so enabling the panel again gives the same layout.
            continueButton.transform.localPosition = replayButton.transform.localPosition;
            configButton.transform.localPosition = exitButton.transform.localPosition;

            if (Global.Tutorial.IsStage1())
            {
                // The as cast yields null when the current level manager is not a
                // LevelManagerTutorial, and the option panel is then left unchanged.
                LevelManagerTutorial levelManagerTutorial = LevelManager.Instance as LevelManagerTutorial;

                if (levelManagerTutorial != null)
                {
                    Global.GetPrefab<ConfigUI>().gameOptionPanel.controls.Enable(levelManagerTutorial.controlChangeEnable);
                    Global.GetPrefab<ConfigUI>().gameOptionPanel.counterAttack.Enable(levelManagerTutorial.controlChangeEnable);
                }
            }
        }
        else if (LevelPlayData.GameMode == GAMEMODE.SkillPreview)
        {
            replayButton.SetActive(false);
            // The order matters: config must read exit's position before exit is moved to replay's
            // old position.
            configButton.transform.localPosition = exitButton.transform.localPosition;
            exitButton.transform.localPosition = replayButton.transform.localPosition;
        }
        else
        {
            if (LevelPlayData.IsRaid())
            {
                // Raids send CONTROLLER_INIT through the global event dispatcher each time the
                // pause panel opens.
                Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CONTROLLER_INIT));
                configButton.SetActive(false);
            }

            if (Global.me.IsPlayFriendTutorial)
            {
                Global.tooltip.Hide();
            }
        }
    }
}
