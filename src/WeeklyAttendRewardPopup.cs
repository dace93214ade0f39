/*
 * Weekly attendance reward popup. Show records the event value and attendance count, then a
 * coroutine loads that event's daily entries, fills the slots, and sets today's reward text and
 * the best-reward display. The best reward is shown as a 3D hero model rendered through
 * characterCamera into a render texture, as an item icon, or as a reward-type icon. Hide releases
 * that render texture. Closing the overflow reward popup also hides this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeeklyAttendRewardPopup : PopupBase
{
	public UITexture			bestRewardIcon;
	public UILabel				bestReward;
	public UILabel				todayReward;
	public UILabel				remainTime;

	public GameObject[]			slots;
	public GameObject			bestRewardCharView;
	public GameObject			bestRewardCharPos;
	public GameObject			bestRewardPortrait;
	public BoxCollider2D		touchCollider;

	public UITexture			characterTexture;
	public Camera				characterCamera;

	private GameObject			bestRewardModel;
	private int					eventValue			= 0;
	private int					attendanceCount		= 0;
	private UICameraSetting		mCameraSetting		= null;

	protected override void Awake()
	{
		base.Awake();

		// Touch stays off until EnableTouch runs one second after Show.
		touchCollider.enabled = false;
		mCameraSetting = gameObject.GetComponentInChildren<UICameraSetting>();
	}

	public void Show(ServerEvent weeklyEvent, int count, OnDelegate onCloseDelegate=null)
	{
		// A null event returns before anything is stored or shown.
		if (weeklyEvent == null) return;

		eventValue = weeklyEvent.eventValue;
		attendanceCount = count;

		SetOnCloseDelegate(onCloseDelegate);

		if (remainTime)
		{
			remainTime.text = weeklyEvent.remainString;
		}

		base.Show();
		StartCoroutine("ShowRewardData");

		Invoke("EnableTouch", 1.0f);
	}

	void EnableTouch()
	{
		touchCollider.enabled = true;
	}

	public override void Hide()
	{
		base.Hide();
		
		// Detaches the render texture from the camera and the UI texture before destroying it, so
		// the next model display creates a fresh one.
		RenderTexture target = characterCamera.targetTexture;
		if(null != target)
		{
			characterCamera.targetTexture = null;
			characterTexture.mainTexture = null;
			
			UnityEngine.Object.DestroyImmediate(target, true);
		}
	}

	IEnumerator ShowRewardData()
	{
		Dictionary <int, List<WeeklyAttendData>> eventContainer = new Dictionary<int, List<WeeklyAttendData>>();
		Global.db.LoadWeeklyAttendData(ref eventContainer, eventValue);

		List<WeeklyAttendData> attendList = null;
		// If there are no entries for this event value, the popup closes right away.
		if (eventContainer.ContainsKey(eventValue))
		{
			attendList = eventContainer[eventValue];
		}
		else
		{
			Hide();
			yield break;
		}

		WeeklyAttendData todayReward_ = null;
		WeeklyAttendData bestReward_ = null;

		int slotCount = slots.Length;
		// Fills at most as many slots as exist: 10 entries and 7 slots fill 7. Slots beyond the
		// entry count are left untouched.
		int dayCount = Mathf.Min(attendList.Count, slotCount);
		for (int i = 0; i < dayCount; i++)
		{
			WeeklyAttendRewardSlot slotScript = slots[i].GetComponent<WeeklyAttendRewardSlot>();
			if (slotScript != null)
				slotScript.SetData(attendList[i], attendanceCount);

			int count = attendList[i].count;
			// Today's reward is the entry whose count equals attendanceCount. The best reward is
			// the first entry flagged bestReward whose count is at or after that count, so a best
			// day already passed is skipped.
			if (count == attendanceCount)
			{
				todayReward_ = attendList[i];
			}

			if (bestReward_ == null)
			{
				if (count >= attendanceCount && attendList[i].bestReward)
				{
					bestReward_ = attendList[i];
				}
			}
		}

		// slot 갯수보다 더 많을 경우 메시지 팝업으로 보여준다.
		if (slotCount < attendanceCount)
		{
			// Indexes the list by the one-based attendance count, so the list must hold at least
			// that many entries when it exceeds the slot count.
			var reward = attendList[attendanceCount - 1];
			var param = new RewardData((int)reward.rewardType, reward.rewardCount, reward.rewardValue);
			ItemRewardPopup.Show(Localization.Get("MAIL_7"), param);
			AbstractSigletonUI<ItemRewardPopup>.instance.SetOnCloseDelegate(OnMessageClosePopup);
		}

		if (todayReward_ != null)
		{
			// Hero map items use the ATTEND_5 format; other items and non-item rewards use
			// ATTEND_3.
			if (todayReward_.rewardType == REWARD_TYPE.ITEM)
			{
				ItemData itemData = Global.db.GetItemData(todayReward_.rewardValue);
				if (itemData != null && itemData.IsHeroMap())
				{
					todayReward.text = string.Format(Localization.Get("ATTEND_5"), todayReward_.Name, todayReward_.rewardCount);
				}
				else
				{
					todayReward.text = string.Format(Localization.Get("ATTEND_3"), todayReward_.Name, todayReward_.rewardCount);
				}
			}
			else
			{
				todayReward.text = string.Format(Localization.Get("ATTEND_3"), todayReward_.Name, todayReward_.rewardCount);
			}
		}
		else
		{
			todayReward.text = string.Empty;
		}

		if (bestReward_ != null)
		{
			bestReward.text = bestReward_.Desc;

			bestRewardCharView.SetActive(false);
			bestRewardPortrait.SetActive(false);

			// A positive heroId shows a hero model, replacing any model made by an earlier call.
			if (bestReward_.heroId > 0)
			{
				bestRewardCharView.SetActive(true);
				if (bestRewardModel)
				{
					GameObject.DestroyObject(bestRewardModel);
				}

				string prefabName = Global.db.GetPrefabName(bestReward_.heroId);
				GameObject prefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + prefabName + ".prefab");
				if (prefab != null)
				{
					bestRewardModel = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					if (bestRewardModel != null)
					{
						AnimationController.Initialize(bestRewardModel, CHARACTER_TYPE.Player, false, true, bestReward_.heroId);
						bestRewardModel.transform.parent = this.bestRewardCharPos.transform;
						bestRewardModel.transform.localPosition = Vector3.zero;
						bestRewardModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
						// The model is scaled by 480 and moved to the Character_Popup layer. It
						// then plays idle and applies the entry's camera setting when one is
						// named.
						bestRewardModel.transform.localScale = new Vector3(480, 480, 480);					
						CommonUtil.ChangeLayersRecursively(bestRewardModel.transform, "Character_Popup");


                        Animation ani = bestRewardModel.GetComponentInChildren<Animation>();
                        if (ani != null)
                        {
                            ani.Play("idle");
                        }


						if (!string.IsNullOrEmpty(bestReward_.camera))
						{
							mCameraSetting.ApplyCameraSetting(bestReward_.camera);
						}
					}

					// The 512 by 512 render texture with a 16-bit depth buffer is created once and
					// reused until Hide destroys it. The camera aspect is matched to the UI
					// texture size each time.
					if (null == characterTexture.mainTexture)
					{
						RenderTexture rt = new RenderTexture(512, 512, 16);
						characterTexture.mainTexture = rt;
						characterCamera.targetTexture = rt;
					}
					characterCamera.aspect = (float)characterTexture.width / (float)characterTexture.height;
				}
			}
			else if (RewardData.IsItemTable(bestReward_.rewardType))
			{
				// Item-table rewards show the item's icon; any other reward type shows its
				// reward-type icon.
				bestRewardPortrait.SetActive(true);
				ItemData itemData = Global.db.GetItemData(bestReward_.rewardValue);
				if (itemData != null)
				{
					CommonUtil.SetExtendTexture(bestRewardIcon, itemData.Icon, itemData.Icon_Alpha);
				}
			}
			else
			{
				bestRewardPortrait.SetActive(true);
				CommonUtil.SetRewardTexture(bestRewardIcon, bestReward_.rewardType);
			}
		}
		else
		{
			bestReward.text = string.Empty;
		}

		yield break;
	}

	// 메세지 팝업 닫혔을 때 이벤트 팝업도 닫는다.
	public void OnMessageClosePopup()
	{
		Hide();
	}

}
