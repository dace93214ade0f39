/*
 * Drives a horizontally swiping pager of tournament bracket pages, one per round (16, 8, 4,
 * final), and keeps a dot gauge and the previous/next buttons in step with the centered page.
 * UpdateUI lays the pages out on its first call, refreshes every page panel, and then either jumps
 * without animation to the page for the tournament's current show round or re-centers on the
 * stored page. All page changes go through SetCurrentPage, which stores the index, marks the gauge
 * dot, centers the matching wrap child and toggles the buttons. OnCenter sends swipes back into
 * that same path.
 */
using UnityEngine;

/// <summary>
/// 트로피 매치 테이블 패널。
/// </summary>
public class TournamentMatchTableListPanel : MonoBehaviour
{
	public UICenterOnChild centerOnChild;

	public UIScrollView scrollView;

	public UIWrapContent wrapContent;

	public TournamentMatchTablePanel[] matchTableList;

	public UIImageGauge roundGauge;

	public UIButton preButton;

	public UIButton nextButton;

	private int currentPage_;

	// data.showRound에서 나오는 값과는 다른 값임을 유의(통합 파이널이 있는 16강은 결승으로 변경)
	private int currentPage
	{
		get => currentPage_;
		// Every assignment also updates the round gauge and marks the dot at the new index, so
		// writing currentPage_ directly would leave the gauge behind.
		set
		{
			currentPage_ = value;
			roundGauge.SetAsActiveSprite();
			roundGauge.SetSpriteAt(value, "bannerdotselect");
		}
	}
	
	// 초기화 했는지 여부
	private bool isInit = false;
	
	// 4 == 16강, 8강, 4강, 결승
	private readonly int totalPage = 4;
	
	void Awake()
	{
		// Lets a swipe that settles on a child report back here, so dragging changes the page the
		// same way the buttons do.
		centerOnChild.onCenter = OnCenter;

		foreach (TournamentMatchTablePanel table in matchTableList)
		{
			// 켜서 width, height 초기화하기
			table.gameObject.SetActive(true);
		}
	}
	
	public void OnCenter(GameObject obj)
	{
		if (obj == null) return;

		TournamentMatchTablePanel matchTablePanel = obj.GetComponent<TournamentMatchTablePanel>();
		// SetCurrentPage's own CenterOn can report the panel it just centered; the page comparison
		// stops that from starting another move, and children without a TournamentMatchTablePanel
		// are ignored.
		if (matchTablePanel != null && matchTablePanel.page != currentPage)
		{
			// immediately가 false면 애니메이션 발생
			SetCurrentPage(matchTablePanel.page);
		}
	}

	/// <summary>
	/// Sizes each wrap item to the screen width and places the four round panels side by side,
	/// panel i starting i widths to the right. Example with a 1280x720 screen: ROUND_8 (i = 1) gets
	/// the rect x = 1280 - 640 = 640, y = -360, 1280 by 720, so its center is one screen to the
	/// right.
	/// </summary>
	public void InitScrollView()
	{
		Vector2 screenSize = CommonUtil.GetScreenSize(scrollView.gameObject);
		float w = screenSize.x;
		float h = screenSize.y;
		
		wrapContent.itemSize = (int)w;

		TOURNAMENT_ROUND[] rounds = { TOURNAMENT_ROUND.ROUND_16, TOURNAMENT_ROUND.ROUND_8, TOURNAMENT_ROUND.ROUND_4, TOURNAMENT_ROUND.ROUND_FINAL, };
		int length = rounds.Length;
		for (int i = 0; i < length; i++)
		{
			// matchTableList must hold a panel for each of the four rounds, because the result is
			// used without a null check.
			TournamentMatchTablePanel panel = GetMatchTablePanel(rounds[i]);
			UIWidget panelWidget = panel.GetComponent<UIWidget>();
			panelWidget.SetRect(w * i + w * -0.5f, h * -0.5f, w, h);
		}

		// One gauge dot per round, so the dots line up with pages 0 to 3.
		roundGauge.count = length;
	}

	/// <summary>
	/// Linear search in which the first panel with a matching round wins; returns null when none
	/// matches.
	/// </summary>
	private TournamentMatchTablePanel GetMatchTablePanel(TOURNAMENT_ROUND round)
	{
		foreach (TournamentMatchTablePanel panel in matchTableList)
		{
			if (panel.round == round)
			{
				return panel;
			}
		}

		return null;
	}

	public void UpdateUI(bool changePage)
	{
		// 초기화가 필요한지를 검사
		if (isInit == false)
		{
			InitScrollView();
			isInit = true;
		}

		foreach (TournamentMatchTablePanel panel in matchTableList)
		{
			panel.UpdateUI();
		}

		if (changePage)
		{
			// With changePage set, the view jumps without animation to the page of the round the
			// tournament currently shows.
			SetCurrentPageFromRound(Global.tournament.period.showRound, true);
		}
		else
		{
			// Re-centers on the stored page after the panels refresh; with the default immediately
			// = false this animates.
			SetCurrentPage(currentPage);
		}
	}

	/// <summary>
	/// 특정 페이지로 이동
	/// </summary>
	/// <param name="page"></param>
	/// <param name="immediately">애니메이션 없이 이동시키려면 true, 스와이프하는 애니메이션이 있으면 false</param>
	public void SetCurrentPage(int page, bool immediately = false)
	{
		// The expected range is 0 to totalPage - 1 (0 to 3), which the button visibility below
		// relies on.
		currentPage = page;

		// Children are matched by the panel's page field, not by their position. If no child
		// carries the page, nothing is centered, but the buttons are still updated.
		int childrenCount = wrapContent.mChildren.Count;
		for (int i = 0; i < childrenCount; i++)
		{
			Transform t = wrapContent.mChildren[i];
			if (t == null) continue;

			TournamentMatchTablePanel panel = t.gameObject.GetComponent<TournamentMatchTablePanel>();
			if (panel != null && panel.page == currentPage)
			{
				centerOnChild.CenterOn(panel.gameObject.transform, immediately);
				break;
			}
		}

		// The buttons are optional. Page 0 hides previous, page 3 hides next, and pages 1 and 2
		// show both.
		if (preButton)
		{
			preButton.gameObject.SetActive(page > 0);
		}

		if (nextButton)
		{
			nextButton.gameObject.SetActive(page < totalPage - 1);
		}
	}
	
	public int GetPageFromRound(TOURNAMENT_ROUND round)
	{
		// The consolation final shares the final's page.
		if (round == TOURNAMENT_ROUND.ROUND_CONSOLATION_FINAL)
			round = TOURNAMENT_ROUND.ROUND_FINAL;

		int childrenCount = wrapContent.mChildren.Count;
		for (int i = 0; i < childrenCount; i++)
		{
			Transform t = wrapContent.mChildren[i];
			if (t == null) continue;

			TournamentMatchTablePanel panel = t.gameObject.GetComponent<TournamentMatchTablePanel>();
			if (panel != null && panel.round == round)
			{
				return panel.page;
			}
		}

		// Falls back to the first page when no child has the round.
		return 0;
	}

	/// <summary>
	/// 특정 라운드 페이지로 이동
	/// </summary>
	/// <param name="round"></param>
	/// <param name="immediately">애니메이션 없이 이동시키려면 true, 스와이프하는 애니메이션이 있으면 false</param>
	public void SetCurrentPageFromRound(TOURNAMENT_ROUND round, bool immediately = false)
	{
		int page = GetPageFromRound(round);
		SetCurrentPage(page, immediately);
	}
	
	/// <summary>
	/// 다음 페이지로 이동
	/// </summary>
	public void OnClickNext()
	{
		// Wraps around: from page 3, (3 + 1) % 4 gives page 0.
		currentPage = (currentPage + 1) % totalPage;
		SetCurrentPage(currentPage);
	}

	/// <summary>
	/// 이전 페이지로 이동
	/// </summary>
	public void OnClickPre()
	{
		// Adding totalPage keeps the dividend non-negative. From page 0 this gives (0 - 1 + 4) % 4
		// = 3, whereas C# would give -1 for -1 % 4.
		currentPage = (currentPage - 1 + totalPage) % totalPage;
		SetCurrentPage(currentPage);
	}
}
