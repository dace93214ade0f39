/*
 * Unity component that holds inspector-assigned references to the game settings panel's option
 * controls; it declares no methods and reads or applies no values itself.
 */
using UnityEngine;

public class ConfigUIGamePanel : MonoBehaviour 
{
	public RadioButtonGroup quality;
	public CheckButtonGroup bgm;
	public CheckButtonGroup sfx;
	public CheckButtonGroup counterAttack;
	public CheckButtonGroup sleepMode;
	public CheckButtonGroup vibration;
	public CheckButtonGroup controls;
	public RadioButtonGroup frame;
	public CheckButtonGroup skillAfterAutoAttack;
	public CheckButtonGroup synastry;
	public CheckButtonGroup autoPlayHeroMap;
	public CheckButtonGroup autoPlayHiddenStageFind;
	/// <summary>
	/// This is a separate control from frame, so the auto-play frame option is set apart from the
	/// normal one.
	/// </summary>
	public RadioButtonGroup autoPlayFrame;
	public CheckButtonGroup tierEffect;
	public CheckButtonGroup vpadFixed;
	public CheckButtonGroup vipAutoSkillAndGimmick;
}
