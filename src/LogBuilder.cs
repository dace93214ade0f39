/*
 * Extends NMLogBuilder with fluent methods that each add one or two short-keyed fields to the
 * event records that Log assembles. The values are read from Global.me, LevelPlayData, plugin
 * calls or a passed MyHeroInfo. Each method casts the base builder's result to LogBuilder with as
 * so the calls chain; if the base returned some other type, the cast would give null.
 */
using System.Collections.Generic;

using System;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class LogBuilder : NMLogBuilder
{
	public LogBuilder()
	{
	}

	public LogBuilder Now()
	{
		DateTime dateTime =  CommonUtil.GetTimeFromServerTime( WWWUtil.recentNow );
		// Zero-pads each part of the server-derived time to yyyy-MM-dd HH:mm:ss, so 9:05:07 is
		// written as 09:05:07.
		StringBuilder sb = new StringBuilder(string.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}", dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second));

		return AddString("dt", sb.ToString()) as LogBuilder;
	}

	public LogBuilder UserNo()
	{
		return AddLong("id", Global.me.userId) as LogBuilder;
	}

	public LogBuilder Type(int idx)
	{
		return AddInt("ty", idx) as LogBuilder;
	}

	public LogBuilder UserType()
	{
		// Adds two fields in one call: nu from the new-user day count and ru from the
		// returning-user day count.
		return AddInt("nu", Global.me.attendance.newUserDayCount).AddInt("ru", Global.me.attendance.returnUserDayCount) as LogBuilder;
	}

	public LogBuilder CountryCode()
	{
		// Falls back to Plugins.common.country when this plugin returns null or empty.
		string countryCode = Plugins.FenretoS.GetCountryCode();
		if(string.IsNullOrEmpty(countryCode))
		{
			countryCode = Plugins.common.country;
		}

		return AddString("cc", countryCode) as LogBuilder;
	}

	public LogBuilder ChannelType()
	{
		return AddString("ct", base.GetChannelType()) as LogBuilder;
	}

	public LogBuilder AddDeviceId()
	{
		NMLogBuilder builder = null;
		try
		{
			// If reading the device ID throws, the error is logged and a placeholder value of 0 is
			// added under the key di instead.
			builder = AddString("device_id", Plugins.common.GetDeviceId2());
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
			builder = AddString("di", "0");
		}

		return builder as LogBuilder;
	}

	public LogBuilder ShieldLevel()
	{
		return AddInt("sl", Global.me.ShieldLevel) as LogBuilder;
	}

	public LogBuilder Cash()
	{
		return AddInt("ca", Global.me.Cash) as LogBuilder;
	}

	public LogBuilder Coin()
	{
		return AddInt("co", Global.me.Coin) as LogBuilder;
	}

	public LogBuilder VipGrade()
	{
		return AddInt("vg", Global.me.vipSystem.Level) as LogBuilder;
	}

	public LogBuilder Energy()
	{
		return AddInt("e", Global.me.Energy) as LogBuilder;
	}

	public LogBuilder FriendShipPoint()
	{
		return AddInt("sp", Global.me.FriendshipPoint) as LogBuilder;
	}

	public LogBuilder ClearTicket()
	{
		return AddInt("nct", Global.me.inventory.GetItemCount(ITEM_TYPE.ConsumableClearTicket, false, false)) as LogBuilder;
	}

	public LogBuilder StageId()
	{
		return AddInt("si", LevelPlayData.StageIndex) as LogBuilder;
	}

	public LogBuilder StageType()
	{
		return AddInt("st", (int)LevelPlayData.StageType) as LogBuilder;
	}

	public LogBuilder UseTicket(bool useTicket)
	{
		return AddInt("ut", useTicket ? 1 : 0) as LogBuilder;
	}

	public LogBuilder Deck()
	{
		NMLogBuilder builder = this;

		// Adds one field per deck hero, keyed h1, h2 and so on in deck order. A three-hero deck
		// gives h1 to h3, and an empty deck adds nothing.
		List<MyHeroInfo> deckHero = Global.me.GetCurrentDeckList();

		int length = deckHero.Count;

		for (int i = 0; i < length; i++)
		{
			int n = i + 1;
			builder = builder.AddInt( "h" + n, deckHero[i].HeroId );
		}

		return builder as LogBuilder;
	}

	public LogBuilder Result()
	{
		return AddInt("cr", (int)LevelPlayData.levelResult) as LogBuilder;
	}

	public LogBuilder HeroId(MyHeroInfo heroInfo)
	{
		return AddInt("hi", heroInfo.HeroId) as LogBuilder;
	}

	public LogBuilder HeroGroupId(MyHeroInfo heroInfo)
	{
		return AddInt("hg", heroInfo.HeroId) as LogBuilder;
	}

	public LogBuilder Mastery(MyHeroInfo heroInfo)
	{
		// Logs the before and after levels as the current AwakenGrade minus one and the current
		// AwakenGrade. For example, a grade of 4 logs bm 3 and cm 4, which assumes the upgrade has
		// already been applied.
		return AddInt("bm", heroInfo.AwakenGrade - 1).AddInt("cm", heroInfo.AwakenGrade) as LogBuilder;
	}

	public LogBuilder Evolution(MyHeroInfo heroInfo)
	{
		// Follows the same pattern for Grade: bg is Grade minus one and cg is Grade.
		return AddInt("bg", heroInfo.Grade - 1).AddInt("cg", heroInfo.Grade) as LogBuilder;
	}
}
