/*
 * Shows the result caption for the finished level. Show activates the panel and turns on the one
 * label that matches LevelPlayData.levelResult. Hide rewinds the position tween and turns every
 * label off.
 */
using UnityEngine;

public class StageClearTextPanel : MonoBehaviour {
	public UILabel missionComplete;
    public UILabel missionFail;
    public UILabel victory;
    public UILabel draw;
    public UILabel defeated;
    public UITweener tweenPos;
	
	/// <summary>
	/// Show only switches one label on, so Hide must run between results or an earlier caption
	/// stays visible. Other result values leave every label as it was.
	/// </summary>
	public void Show(){
		gameObject.SetActive(true);
		
		switch(LevelPlayData.levelResult)
		{
			case LEVEL_RESULT.Clear:
				missionComplete.gameObject.SetActive(true);
				break;
			case LEVEL_RESULT.Fail:
				missionFail.gameObject.SetActive(true);
				break;
            case LEVEL_RESULT.Draw:
                draw.gameObject.SetActive(true);
                break;
            case LEVEL_RESULT.Win:
			    victory.gameObject.SetActive(true);
			    break;
            case LEVEL_RESULT.Loss:
                defeated.gameObject.SetActive(true);
                break;
        }
	}

    public void Hide()
    {
        gameObject.SetActive(false);
        // Rewinding returns the tween to its start for the next Show.
        if (tweenPos != null)
            tweenPos.ResetToBeginning();

        if(missionComplete != null) missionComplete.gameObject.SetActive(false);
        if (missionFail != null) missionFail.gameObject.SetActive(false);
        if (victory != null) victory.gameObject.SetActive(false);
        if (draw != null) draw.gameObject.SetActive(false);
        if (defeated != null) defeated.gameObject.SetActive(false);
    }
}
