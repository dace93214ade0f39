/*
 * Schedules local push notifications from current game timers when the app is paused or quits, and
 * cancels them when it resumes. RegistNotifications queues one entry for each feature the server
 * settings enable. Fetch then sorts the queue, schedules a thinned subset through the native
 * plugin and stores each returned native ID in PlayerPrefs. CancelAllNotifications reads those
 * stored IDs back to cancel them one by one before cancelling everything.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using static Plugins;

public class LocalNotificationManager
{
	/// <summary>
	/// Values 1 through 5 name each notification and form its PlayerPrefs key suffix, and MAX
	/// bounds the cancel loop.
	/// </summary>
	private enum LOCAL_PUSH
	{
		ENERGY_MAX = 1,
		FREE_GOODS = 2,
		VILLAIN_SIEGE = 3,
		TIMELINE_BATTLE = 4,
		FREE_ENERGY = 5,
		MAX = 6

	}

	private class NotificationData
	{
		public int sec;
		public string key;
		public int notificationID;
	}

	/// <summary>
	/// Static queue filled by the Setup methods and emptied by Fetch, so every round of Setup calls
	/// must be followed by Fetch.
	/// </summary>
	private static List<NotificationData> dataList = new List<NotificationData>();

	public static void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			RegistNotifications();
		} else {
			CancelAllNotifications();
		}
	}

	public static void OnApplicationQuit()
	{
		// Cancels notifications scheduled on an earlier pause before registering fresh ones.
		CancelAllNotifications();
		RegistNotifications();
	}

	public static void RegistNotifications()
	{
		if (!Global.service.IsPushAllowed())
		{
			return;
		}
		if (ServerInfo.content.NOTI_ENERGY)
		{
			SetupEnergyMax();
		}
		if (ServerInfo.content.NOTI_FREE)
		{
			SetupFreeItemGoods();
		}
		if (ServerInfo.content.NOTI_VILLAIN_SIEGE)
		{
			SetupVS();
		}
		if (ServerInfo.content.NOTI_TIMELINE_BATTLE) 
		{
			SetupTB();		
		}
		if (ServerInfo.content.NOTI_FREE_ENERGY)
		{
			SetupFreeEnergy();
		}
		Fetch();
	}

	public static void CancelAllNotifications()
	{
		for (LOCAL_PUSH local = LOCAL_PUSH.ENERGY_MAX; local < LOCAL_PUSH.MAX; local++)
		{
			string key = "LOCAL_NOTI_KEY_" + (int)local;

			int notificationID = PlayerPrefs.GetInt(key, -1);
			if (notificationID != -1)
			{
				FenretoS.CancelLocalNotification(notificationID);
				PlayerPrefs.DeleteKey(key);
			}
		}
		FenretoS.CancelAllLocalNotifications();
	}

	private static void Setup(int sec, string key, LOCAL_PUSH notificationID)
	{
		NotificationData data = new NotificationData();
		data.sec = sec;
		data.key = key;
		data.notificationID = (int)notificationID;  //키 값과 달라서 보내는거임. 왜냐하면 키값은 기능마다 고유의 값이 필요할때가 있으니깐?
		dataList.Add(data);
	}

	private static void Fetch()
	{
		dataList.Sort(delegate(NotificationData lhs, NotificationData rhs)
		              { return lhs.sec.CompareTo(rhs.sec); });

		bool success = false;
		int second = 0;
		
		for (int i = 0; i < dataList.Count; i++)
		{
            // iOS의 경우 NotificationCenter를 권한 없이 사용할 수 없으므로 다음 푸쉬가 최소 1시간 이상 지나기 전엔 알림 등록을 차단하여 크래시에 대응
            // 인앱에서의 로컬 푸쉬 알림 권한을 받는 방법은 없으므로 최선의 선택이라고 판단함
			if (!success || dataList[i].sec - second >= 3600)
			{
				int notificationID = FenretoS.SetLocalNotification(dataList[i].sec, Localization.Get(dataList[i].key), dataList[i].notificationID);
				// The native ID is saved per notification type so CancelAllNotifications can
				// cancel it even after a restart.
				PlayerPrefs.SetInt("LOCAL_NOTI_KEY_" + dataList[i].notificationID, notificationID);
				second = dataList[i].sec;
				success = true;
			}
		}
		dataList.Clear();
	}

	private static void SetupEnergyMax()
	{
		int energyMax = Global.me.EnergyMax;

		if (Global.me.Energy >= energyMax)
			return;

		int energyRecoveryValue = Global.constant.EnergyRechargeValue;
		int energyCoolTime = Global.constant.ENERGY_COOLTIME;
		int energyRemainTime = Global.timerManager.UpdateEnergyChargeTimer();

		int dif = energyMax - Global.me.Energy;
		// Each timer step restores energyRecoveryValue, and a running timer covers the first step.
		// With max 50, energy 44, recovery 2, cooldown 300 and 120 seconds left: 6 are missing,
		// giving 3 steps, or 2 after the running one. That is 120+600 = 720, and the notification
		// is set 30 seconds later, at 750.
		int count = (int)Mathf.Ceil((float)dif / energyRecoveryValue);
		if (energyRemainTime > 0)
			count--;

		if (count > 0)
		{
			energyRemainTime += energyCoolTime * count;
		}

		Setup(energyRemainTime + 30, "PUSH_MSG_01", LOCAL_PUSH.ENERGY_MAX);
	}

	private static void SetupFreeItemGoods()
	{
		FreeShopItem invasionCoinGacha =
			Global.me.shopEvent.freeShop.GetFreeShopItem(Global.constant.FREE_GACHA_GOODSID);
        if (invasionCoinGacha != null && invasionCoinGacha.nextFreeTimer.remainSecond > 0)
        {
            // Only a timer that is still running queues a notification, and fractional seconds are
            // rounded up.
            Setup(Mathf.CeilToInt(invasionCoinGacha.nextFreeTimer.remainSecond), "PUSH_MSG_02", LOCAL_PUSH.FREE_GOODS);
		}
	}

	private static void SetupFreeEnergy()
	{
		FreeShopItem goodsInfo =
			         Global.me.shopEvent.freeShop.GetFreeShopItem(Global.constant.FREE_ENERGY_GOODSID);
		if (goodsInfo != null && goodsInfo.nextFreeTimer.remainSecond > 0)
		{
			Setup(Mathf.CeilToInt(goodsInfo.nextFreeTimer.remainSecond), "PUSH_MSG_05", LOCAL_PUSH.FREE_ENERGY);
		}
	}

	private static void SetupVS()
	{
		if (!Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockVillainSiegeStageId))
			return;

		int second = (int)Global.timerManager.GetNextMidnightRemainSeconds();

        Setup(second, "PUSH_MSG_03", LOCAL_PUSH.VILLAIN_SIEGE);
	}

	private static void SetupTB()
	{
		if (!Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockPVPStageId))
			return;

		int second = Global.timerManager.UpdateWeeklyRankTimer();

        Setup(second, "PUSH_MSG_04", LOCAL_PUSH.TIMELINE_BATTLE);
	}
}
