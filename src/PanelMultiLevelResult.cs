/*
 * Drives the result screen of the cooperative multi stage. Show sets the title and remaining time,
 * parses received rewards on a clear, and ranks players by damage. InitRewardIcons starts a chain:
 * question-mark icons, then the fever gauge animation (on a clear only), then the reveal
 * animations. A delayed Invoke then starts either the auto-start countdown or the button groups
 * with a retry countdown. Player slots show who left or asked to retry, using retryTable, which
 * SetRetry fills. When the countdown ends and the network has not reported a retry, the panel
 * re-enables its buttons and disconnects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class PanelMultiLevelResult : MonoBehaviour
{
	public UILabel resultText;
	public UILabel remainTimeText;
	public ItemIcon[] itemIcons;
	public UILabel sucDesc;
	public GameObject[] btnGroups;
	public UIButton newGameBtn;
	public UIButton exitBtn;
	public UIButton retryGameBtn;

	public UISlider feverGuageBar;
	public UILabel feverGuageLabel;

	public MultiResultPlayerSlot[] heroSlots;
	
	public UILabel labelRetryCountDown;
	public UILabel labelRetryMsg;
		
	private bool mIsSuccess;
	private List<RewardData> mPossibleRewards;
	private List<RewardData> mRecvRewards;
	
	/// <summary>
	/// These defaults are overwritten in Show before the gauge is drawn.
	/// </summary>
	private float mFeverPointFrom = 90f;
	private float mFeverPointTo = 100f;

	/// <summary>
	/// Keyed by user id, the value records whether that player asked to retry. The code here only
	/// adds or overwrites entries, never removes them.
	/// </summary>
	private Dictionary<ulong, bool>retryTable = new Dictionary<ulong, bool>();
	private NetworkTimer retryTimer = new NetworkTimer();

	public void OnClickNewGame()
	{
		LevelManager.Instance.ExitGame(SCENE.ChaoticMultiReady, 0.5f);
	}
	
	public void OnClickExit()
	{ 
		LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
    }

	/// <summary>
	/// Nothing happens when the inventory check fails or no hero is available. Otherwise the first
	/// available hero is sent with the retry request and the progress indicator stays up until a
	/// later callback hides it.
	/// </summary>
	public void OnClickRetryGame()
	{
		if (!Global.me.inventory.CheckCapacity(false, true))
			return;

		MyHeroInfo current = Global.me.GetFirstAvailableHeroInfoForVillainSiegeMulti();
		if(current != null)
		{
			Monster.MonsterNetwork.RetryGame(current.CreatePkHeroInfo().ToList());
			Global.progress.Show();
		}
	}
	
	/// <summary>
	/// fightType is 1 once fever has reached its maximum, and the possible rewards are looked up by
	/// chapter, fightType and rank. The received list is read from the "attachedItemList" property
	/// and stays empty if that property is absent. The two database tables are cleared only after
	/// the lookup, because the lookup reads from them.
	/// </summary>
	private void ParseAttachedItemList(string text)
	{	
		int fightType = Global.me.VillainSiegeFeverPoint >= Global.constant.MultiFeverMax ? 1 : 0;
		mPossibleRewards = Global.db.GetMultiChaoticRewardList(Global.me.stagePlayInfo.VillainSiegeMultiChapter, fightType, Global.me.VillainSiegeRank);
		
		JsonReader json = new JsonReader(text);
		mRecvRewards = new List<RewardData> ();
		while (json.Read()) 
		{
			if (json.Token != JsonToken.PropertyName)
				continue;
				
			string propertyName = JsonUtil.GetPropertyName(json);
			if (propertyName.Equals("attachedItemList"))
			{
				RewardData.LoadJson(json, out mRecvRewards, false);
			}
		}

		// This sorts in ascending order of each reward's order value.
		mRecvRewards.Sort((RewardData r1,RewardData r2)  =>
			{
				return r1.order - r2.order;
			});
		
		Global.db.ClearRandomPickTable();
		Global.db.ClearMultiChaoticRewardTable();
	}
	
	public void Show(string result)
	{
		TimerManager.SetTimeScale(1f, false, false);
		
		Global.audioMgr.PlaySFX("ui_result_cooperative.wav", 0f, false);
		
		VibrationManager.Vibrate();

		mIsSuccess = LevelPlayData.levelResult == LEVEL_RESULT.Clear;

		// The table value is subtracted from the current fever so the gauge animates up to it. For
		// example, current 70 and value 20 animate from 50 to 70. Current 10 and value 20 start
		// from 0.
		int prevFever = Global.db.GetMultiChaoticFeverPoint(Global.me.stagePlayInfo.VillainSiegeMultiChapter, Global.me.VillainSiegeRank);

		mFeverPointTo = Global.me.VillainSiegeFeverPoint;
		mFeverPointFrom = mFeverPointTo - prevFever;
		if (mFeverPointFrom < 0)
			mFeverPointFrom = 0;

		sucDesc.gameObject.SetActive(mIsSuccess);
	
		feverGuageBar.gameObject.SetActive(mIsSuccess);
		feverGuageLabel.gameObject.SetActive(false);

		labelRetryCountDown.gameObject.SetActive(false);
		labelRetryCountDown.text = string.Empty;
		
		labelRetryMsg.gameObject.SetActive(false);
		labelRetryMsg.text = string.Empty;

		if(mIsSuccess)
		{
			float remainTime = LevelManager.Instance.RemainTime;
			if (remainTime < 0)
			{
				remainTime = 0;
			}
			
			// For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as "2:05".
			int remainMin = Mathf.FloorToInt(remainTime/60);
			int sec = (int)remainTime % 60;
			
			feverGuageBar.value = mFeverPointFrom / Global.constant.MultiFeverMax;
			resultText.text = Localization.Get("LB_CLEAR_SUCCESS");
			remainTimeText.gameObject.SetActive(true);
			
			string timeString = remainMin.ToString() + ":" + string.Format("{0:00}", sec);
			remainTimeText.text = string.Format(Localization.Get("MULTI_20"), timeString);
			
			ParseAttachedItemList(result);
		}
		else	//실패
		{
			resultText.text = Localization.Get("LB_CLEAR_FAIL");
			remainTimeText.gameObject.SetActive(false);			
		}

		// Buttons stay disabled until OnEndInitRewardIcons runs after the reward reveal.
		SetButtonEnable(false);
		
		InitRewardIcons();
		InitHeroSlots();
	}
	
	/// <summary>
	/// The auto-start countdown calls this by name when it finishes.
	/// </summary>
	private void OnCountDowned()
	{
		Global.me.autoStartStage.lockReset = true;
		this.OnClickNewGame();
	}

	/// <summary>
	/// After a one-second pause, the gauge is interpolated over about one second. The small epsilon
	/// keeps a value such as 0.29999 from printing as 29%. When From is not below To, the animation
	/// is skipped. PlayRewardIcons always runs at the end, continuing the chain.
	/// </summary>
	private IEnumerator ShowFeverRoutine()
	{
		yield return new WaitForSeconds(1f);
		if (mIsSuccess)
		{
			if (mFeverPointFrom < mFeverPointTo)
			{
				float desirePlayTime = 1f;
				float t = 0f;
				while(true)
				{
					t += Time.deltaTime * (1f/desirePlayTime);
					// Clamping makes the final frame land exactly on To, and that is what ends the
					// loop.
					t = Mathf.Clamp01(t);
					
					float fever = Mathf.Lerp(mFeverPointFrom, mFeverPointTo, t);
					float feverPercent = Mathf.Clamp01(fever / Global.constant.MultiFeverMax);
					if (feverGuageBar != null)
						feverGuageBar.value = feverPercent;
					
					if (feverGuageLabel != null)
					{
						feverGuageLabel.gameObject.SetActive(true);
						feverGuageLabel.text = string.Format("{0}%", (int)((feverPercent + CommonUtil.EPSILON) * 100));
					}
					
					if (feverPercent >= 1f)
					{
						CommonUtil.PlayAnimationInChildrenWithName(feverGuageBar.gameObject, "MultiFever100");
					}
					
					if (t >= 1f)
						break;
					
					yield return 0;
				}
			}
		}
		
		PlayRewardIcons();
		
		yield return 0;
	}
	
	/// <summary>
	/// Retry is refused when multi entry is closed, when the connection came from quick match, or
	/// when no hero is available.
	/// </summary>
	bool CanRetry()
	{
		if (!Global.me.multiVillain.CanEnter())
			return false;
		
		if(Monster.MonsterNetwork.netPeer.connectMode == Monster.ConnectMode.ConnectAndQuickMatch)
			return false;

		return Global.me.GetAvailableHeroCountForVillainSiegeMulti() > 0;
	}

	private void SetButtonEnable(bool enable)
	{
		// New game and exit follow the requested value, while retry and auto start are narrowed by
		// CanEnter. With auto start on, either group 1 shows or every group is hidden. Otherwise
		// the retry group 0 is chosen only when CanRetry passes.
		bool requested = enable;
		// Retry and auto start enabling is further limited by whether multi entry is still allowed.
		if (enable)
			enable = Global.me.multiVillain.CanEnter();
				
		if (Global.me.autoStartStage.On)
		{
			if(enable){
				newGameBtn.isEnabled = true;
				exitBtn.isEnabled = true;
				
				SetButtonGroup(enable, 1);
			}
			else
			{
				for(int i = 0; i < btnGroups.Length; i++)
					btnGroups[i].SetActive(false);
			}
			return;
		}
		
		newGameBtn.isEnabled = requested;
		exitBtn.isEnabled = requested;
		retryGameBtn.isEnabled = enable;
		
		if (CanRetry())
		{
			SetButtonGroup(enable, 0);
		}
		else
		{
			SetButtonGroup(enable, 1);
		}
	}
		
	/// <summary>
	/// Only the group at idx is active, and the countdown labels are visible only with group 0.
	/// </summary>
	private void SetButtonGroup(bool enabled, int idx)
	{
		for(int i = 0; i < btnGroups.Length; i++)
			btnGroups[i].SetActive(i == idx);
		
		labelRetryCountDown.gameObject.SetActive(idx == 0);
		labelRetryMsg.gameObject.SetActive(idx == 0);
	}

	public void InitRetryGamePrepare()
	{
		labelRetryMsg.text = Localization.Get("MULTI_28");
		this.retryTimer.Setup(Monster.MonsterNetwork.room.retryWaitMs);
		
		// Stopping first keeps repeated calls from running two countdowns at once.
		StopCoroutine("RetryGameCountDownRoutine");
		StartCoroutine("RetryGameCountDownRoutine");
	}
	
	public void WaitForRetryGamePrepare()
	{
		labelRetryMsg.text = Localization.Get("MULTI_29");
		SetButtonEnable(false);
	}
	
	/// <summary>
	/// SetButtonEnable can turn the retry button back on, so the line after it must come second to
	/// force retry off.
	/// </summary>
	public void CancelRetryGamePrepare()
	{
		SetButtonEnable(true);
		retryGameBtn.isEnabled = false;
		
		labelRetryCountDown.gameObject.SetActive(false);
		labelRetryMsg.gameObject.SetActive(false);

		Global.progress.Hide();
		
		Monster.MonsterNetwork.Disconnect();
		Monster.MonsterNetwork.ResetNetwork();
	}
	
	/// <summary>
	/// Each tick shows the remaining seconds rounded up, so 4.2 seconds reads "5". When time runs
	/// out without the network flagging a retry, the preparation is cancelled.
	/// </summary>
	private IEnumerator RetryGameCountDownRoutine()
	{
		var w = new WaitForSeconds(1);
		while(retryTimer.isRemain)
		{
			labelRetryCountDown.text = Mathf.CeilToInt(retryTimer.remainSecond).ToString();
			yield return w;
		}
		
		if(Monster.MonsterNetwork.isRetryGame == false)
		{
			CancelRetryGamePrepare();
		}
		
		yield return 0;
	}
	
	public void DoRetryGamePrepare()
	{
		// A confirmed retry resets the play data before leaving. Otherwise the same cancellation
		// as a timeout runs.
		if(Monster.MonsterNetwork.isRetryGame)
		{
			LevelPlayData.Reset(false);
			LevelManager.Instance.ExitGame(SCENE.ChaoticMultiReady, 0.5f);
		}
		else
		{
			CancelRetryGamePrepare();
		}
	}

	private void InitRewardIcons()
	{
		foreach(var icon in itemIcons)
		{
			string name = "question_mark";
			Texture icon1 = ItemData.GetIcon(name);
			Texture alpha1 = ItemData.GetIconAlpha(name);
			if (icon1 != null && alpha1 != null)
			{
				icon.Init(icon1, alpha1, 0, 0, 0, false, !mIsSuccess, true);
			}
			else
			{
				Debug.LogError("icon doesn't exist: " + name);
			}
		}
		
		// On a clear, the fever routine calls PlayRewardIcons itself. On a failure it is called
		// directly, so it runs once on either path.
		if(mIsSuccess)
		{
			StartCoroutine("ShowFeverRoutine");
		}
		else
		{
			PlayRewardIcons();
		}
	}
	
	/// <summary>
	/// Slot i shows the received reward i when there is one, and otherwise possible reward i. Slots
	/// beyond both lists keep their question mark. The VIP sprite appears when the player's VIP
	/// level is below what the reward needs.
	/// </summary>
	private void UpdateRewardIcons()
	{
		for(int i = 0; i < itemIcons.Length; ++i)
		{
			var icon = itemIcons[i];
			
			RewardData data = null;
			if(mRecvRewards != null && mRecvRewards.Count > i)
			{
				data = mRecvRewards[i];
			}
			else if(mPossibleRewards != null && mPossibleRewards.Count > i)
			{
				data = mPossibleRewards[i];
			}
			
			if(data != null)
			{
				icon.Init(data, !mIsSuccess);
				
				if(icon.vipLabel != null && data.vip > 0)
				{
					icon.vipLabel.text = string.Format("VIP LV{0}", data.vip);
				}
			
				if (Global.me.vipSystem.Level < data.vip && icon.vipSprite != null)
				{
					icon.vipSprite.gameObject.SetActive(true);
				}
			}
		}
	}
	
	/// <summary>
	/// On a clear, each icon plays its reveal animation and all child particle systems are switched
	/// on, including inactive ones. The real icons are swapped in 3 seconds later on a clear, or
	/// after 1 second on a failure.
	/// </summary>
	private void PlayRewardIcons()
	{
		foreach(var icon in itemIcons)
		{
			if(mIsSuccess)
			{
				CommonUtil.PlayAnimationInChildrenWithName(icon.gameObject, "RandomReward");
				ParticleSystem[] psList = icon.gameObject.GetComponentsInChildren<ParticleSystem>(true);
				if (psList != null) {
					foreach(ParticleSystem ps in psList) {
						ps.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				string name = "question_mark";
				Texture icon1 = ItemData.GetIcon(name);
				Texture alpha1 = ItemData.GetIconAlpha(name);
				if (icon1 != null && alpha1 != null)
				{
					icon.Init(icon1, alpha1, 0, 0, 0, false, true, true);
				}
				else
				{
					Debug.LogError("icon doesn't exist: " + name);
				}
			}
		}
		
		Invoke("OnEndInitRewardIcons", mIsSuccess ? 3.0f : 1f);
	}

	private void OnEndInitRewardIcons()
	{
		if(mIsSuccess)
		{
			UpdateRewardIcons();
		}
		
		// Closing the auto-start popup cancels retry preparation, and finishing it calls
		// OnCountDowned. Without auto start, the connection is kept only when a retry countdown
		// can start.
		if (Global.me.autoStartStage.On)
		{
			AutoStartStageCountDown autoStartStageCountDown = Global.GetPrefab<AutoStartStageCountDown>();
			autoStartStageCountDown.SetOnCloseDelegate(() => {
				CancelRetryGamePrepare();
			});
			autoStartStageCountDown.ShowFromChaoticMulti(this.gameObject, "OnCountDowned");
		}
		else
		{
			SetButtonEnable(true);
			if(CanRetry())
			{
				InitRetryGamePrepare();
			}
			else
			{
				Monster.MonsterNetwork.Disconnect();
				Monster.MonsterNetwork.ResetNetwork();
			}
		}
	}

	private void OnAutoStartStageCountDownClosed()
	{
	}

	/// <summary>
	/// Only damage from player-controlled AIs found by view id counts toward the total, even when
	/// no origin AI is found for the row. Rows are sorted by highest damage first. For example, 300
	/// out of 1200 shows "300 (25.0%)". Unused slots are hidden.
	/// </summary>
	private void InitHeroSlots()
	{
		PveGamePlayStat.CheckDamage(LevelManager.Instance.GetHeroAIList(true));
		
		int totalDamage = 0;
		var iter = PveGamePlayStat.damageTable.GetEnumerator();

		List<AIRank> datas = new List<AIRank>();
		while(iter.MoveNext())
		{	
			int viewId = iter.Current.Key;	
			var ai = LevelManager.Instance.FindNetAIWithViewId(viewId);
			
			if (ai == null || !ai.IsPlayer())
				continue;
			
			totalDamage += iter.Current.Value;
			
			AI originAI = ai.GetMyOriginAI();
			if(originAI != null)
			{
				datas.Add(new AIRank() { 
					nick = originAI.nickName, 
					heroId = originAI.characterId, 
					damage = iter.Current.Value
				});
			}
		}
	
		datas.Sort((AIRank lhs, AIRank rhs) =>
			{
				return rhs.damage.CompareTo(lhs.damage);
			});
		
		for(int i = 0; i < heroSlots.Length; ++i)
		{
			if(i < datas.Count)
			{
				heroSlots[i].gameObject.SetActive(true);
				int damage = datas[i].damage;
				float percent = totalDamage == 0 ? 0 : damage * 100.0f / (float)totalDamage;
				string damageString = string.Format("{0} [C0FF00]({1:0.0}%)", damage, percent);
				heroSlots[i].SetData(datas[i].nick, damageString, datas[i].heroId);
			}
			else
			{
				heroSlots[i].gameObject.SetActive(false);
			}
		}
		
		UpdateState();
	}
	
	public class AIRank
	{
		public int damage;
		public string nick;
		public int heroId;
	}
	
	/// <summary>
	/// Slots are matched to network players by nickname. A missing player or a lost signal shows
	/// EXIT, a true retry flag shows RETRY, and anything else shows NONE. This does nothing while
	/// disconnected.
	/// </summary>
	public void UpdateState()
	{	
		if(!Monster.MonsterNetwork.isConnected)
			return;
		
		for(int i = 0; i < heroSlots.Length; ++i)
		{
			Monster.NetworkPlayer player = Monster.MonsterNetwork.netPeer.FindNetPlayerWithNickName(heroSlots[i].nick.text);
			MULTI_RESULT_USER_STATE state = MULTI_RESULT_USER_STATE.NONE;
			
			if(player == null || player.hasSignal == false)
			{
				state = MULTI_RESULT_USER_STATE.EXIT;
			}
			else
			{
				if(retryTable.ContainsKey(player.userId))
				{
					if(retryTable[player.userId])
					{
						state = MULTI_RESULT_USER_STATE.RETRY;
					}
				}
			}
			
			heroSlots[i].SetState(state);
		}
	}
	
	/// <summary>
	/// Inserts or overwrites the flag, then refreshes every slot.
	/// </summary>
	public void SetRetry(ulong retry_usn, bool retry)
	{
		if(retryTable.ContainsKey(retry_usn))
		{
			retryTable[retry_usn] = retry;
		}
		else
		{
			retryTable.Add(retry_usn, retry);
		}
		
		UpdateState();
	}
}
