/*
 * Shows an influence war's two camps: their symbols, share bars, percentage labels, lock states
 * and the remaining time. It also offers a button that either opens camp selection or enters the
 * war scene. UpdateUI is the single entry point. It runs on Start, on every re-enable after Start,
 * and, when root is assigned, on each INFLUENCEWAR_UPDATED event. UpdateUI hands off to Refresh,
 * which touches only the widgets that are assigned. A per-second coroutine keeps the
 * remaining-time label current while the object is enabled.
 */
using UnityEngine;
using System.Collections;

public class InfluenceWarPreview : MonoBehaviour
{
	public GameObject		root;								// 전체 UI의 유무, null 인 경우 무시됨
	public UITexture		yesCampSymbol;
	public UITexture		noCampSymbol;
	public UIProgressBar	yesCampProgressBar;
	public UIProgressBar	noCampProgressBar;
	public UILabel			yesCampProgressLabel;				//yes 진영이랑 no 진영 퍼센티지가 합해서 100이 되도록 수정 됨
	public UILabel			noCampProgressLabel;
	public LockUI			yesCampsLock;
	public LockUI			noCampsLock;
	public UILabel			remainTime;
	/// <summary>
	/// Composite format applied to each camp's percent; when empty, rounded integers that sum to
	/// 100 are shown instead.
	/// </summary>
	public string			progressFormat;
	[Tooltip("progressFormat을 사용해서, 소수 둘째자리 올림(0.05), 소수 둘째자리 버림 (-0.05)")]
	public float			progressOffset;
	/// <summary>
	/// Set in Start so that OnEnable, which Unity calls once before Start, doesn't refresh twice or
	/// start a second timer coroutine on first activation.
	/// </summary>
	bool					isStart = false;
	InfluenceWar			influenceWar_;

	/// <summary>
	/// Falls back lazily to the player's current war in Global.me unless a caller assigns another
	/// instance, as the result popup does with a finished war's info.
	/// </summary>
	public InfluenceWar influenceWar {
		get {
			if( influenceWar_ == null ) {
				influenceWar_ = Global.me.influenceWar;
			}
			return influenceWar_;
		}
		set {
			influenceWar_ = value;
		}
	}

	void Start()
	{
		isStart = true;
		UpdateUI();
		UpdateRountion();
		if( root ) {
			// The listener is registered only when root is assigned, so previews without a root
			// are refreshed only on Start and re-enable.
			Global.Event.addEventListener( CUSTOM_EVENT.INFLUENCEWAR_UPDATED, gameObject, "UpdateUI", 9999999 );
		}
	}

	/// <summary>
	/// Starts the timer only when a remaining-time label exists. It is called again from OnEnable
	/// because Unity stops a behaviour's coroutines when it is disabled.
	/// </summary>
	void UpdateRountion() {
		if( remainTime ) {
			StartCoroutine( UpdateRemainTime() );
		}
	}

	void OnEnable() {
		if( isStart )
		{
			UpdateUI();
			UpdateRountion();
		}
	}

	public void UpdateUI() {
		if( root ) {
			// root 가 지정되어 있으면, root 를 제어함.
			root.SetActive( influenceWar.active );
			// activeSelf is checked so that widgets under a hidden root are not refreshed while
			// the war is inactive.
			if( root.activeSelf ) {
				Refresh();
			}
		} else {
			Refresh();
		}
	}

	void Refresh() {

		if( yesCampSymbol && influenceWar.data != null ) {
			CommonUtil.SetTexture( yesCampSymbol, influenceWar.data.yesCampsSymbol );
		}

		if( noCampSymbol && influenceWar.data != null ) {
			CommonUtil.SetTexture( noCampSymbol, influenceWar.data.noCampsSymbol );
		}

		if( yesCampProgressBar ) {
			yesCampProgressBar.value = influenceWar.yesCampPointRate;
		}

		if( noCampProgressBar ) {
			noCampProgressBar.value = influenceWar.noCampPointRate;
		}

		if( yesCampsLock ) {
			yesCampsLock.Lock( influenceWar.lockYesCamp );
		}
		if( noCampsLock ) {
			noCampsLock.Lock( influenceWar.lockNoCamp );
		}

		// Only the yes label is checked, so noCampProgressLabel is expected to be assigned
		// whenever yesCampProgressLabel is.
		if( yesCampProgressLabel ) {
			UpdateProgressLabel ();
		}
	}

	void UpdateProgressLabel()
	{
		if( string.IsNullOrEmpty( progressFormat ) ) {
			// The yes share is rounded and the no share is derived from it, so the two always
			// total 100; for example, 33.6 becomes 34 and the no side shows 66.
			int val = UnityEngine.Mathf.RoundToInt(influenceWar.yesCampPointPercent);
			yesCampProgressLabel.text 	= string.Format( Localization.Get("FACTION_SHARE_PERCENT"), val );
			noCampProgressLabel.text	= string.Format( Localization.Get("FACTION_SHARE_PERCENT"), (100-val) );
		} else {
			// progressOffset is added to both raw percents before formatting, so each is formatted
			// independently and they need not sum to 100.
			string val = string.Format( progressFormat, (influenceWar.yesCampPointPercent + progressOffset) );
			yesCampProgressLabel.text = string.Format( Localization.Get("FACTION_SHARE_PERCENT"), val );

			val = string.Format( progressFormat, (influenceWar.noCampPointPercent + progressOffset) );
			noCampProgressLabel.text = string.Format( Localization.Get("FACTION_SHARE_PERCENT"), val );
		}
	}

	IEnumerator UpdateRemainTime() {
		WaitForSeconds w = new WaitForSeconds(1f);
		while(true) {
			// Rewritten every second from influenceWar.remainTime. The loop ends only when Unity
			// stops the coroutine on disable.
			remainTime.text = influenceWar.remainTime;
			yield return w;
		}
	}

	public void OnClickGotoScene() {
		// While camp selection is open, the click opens the selection popup. Otherwise the scene
		// switches only if Enter() reports success.
		if(influenceWar.enableSelect) {
			InfluenceWarSelectPopup.Show(null);
		} else if(influenceWar.Enter()) {
			Global.sceneMgr.SwitchScene(SCENE.InfluenceWar, false);
		}
	}
}
