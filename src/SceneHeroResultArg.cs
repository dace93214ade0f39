/// <summary>
/// Carries values for the hero result scene on a scene switch; both hero ids default to 0.
/// </summary>
public class SceneHeroResultArg
{
	// 씬 스위치할 때 넘어줄 값
	public SceneHeroResult.RESULT resultType;
	public ShopItemData shopItemData;
	public int heroMapCount;
	public string heroMapName;
	public int prevHeroId = 0;
	public int curHeroId = 0;
	public HeroResultDefaultPanel.POPUP_TYPE popupType;
	public bool autoClaim;
	public MailData mailData;
	public bool failCare;
	public SceneHeroResult.OnDelegate mCloseDelegate;
}
