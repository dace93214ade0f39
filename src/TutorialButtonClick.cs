/*
 * Forwards this button's press and click events to the level's tutorial UI, passing the button
 * type as an int on click. A Tag button first sends OnClickMessage to its own GameObject, with no
 * receiver required.
 */
using UnityEngine;

public class TutorialButtonClick : MonoBehaviour
{
    public TUTORIAL_BUTTON_TYPE type;
	
    void OnPress(bool isPress)
    {
        LevelUIManager.Instance.tutorialUI.OnPress(isPress);
    }
    
    private void OnClick()
    {
        switch (type)
        {
            case TUTORIAL_BUTTON_TYPE.Tag:
                {
                    gameObject.SendMessage("OnClickMessage", SendMessageOptions.DontRequireReceiver);
                }
                break;

            default:
                break;
        }
        LevelUIManager.Instance.tutorialUI.OnClick((int)type);
    }
}
