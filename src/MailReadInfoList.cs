/*
 * Persists read state: Read copies each mail's number and read timestamp into readList, ToJson and
 * Parse move it through JSON, and Write copies stored timestamps back onto mails with matching
 * numbers.
 */
using System;
using System.Collections.Generic;

public class MailReadInfoList
{
	public class MailReadData
	{
		public long mailNo;
		public int timestamp;
	}

	public MailReadData[] readList;

	public void Read(List<MailData> mailList)
	{
		List<MailReadData> dataList = new List<MailReadData>();
		foreach (MailData mail in mailList)
		{
			MailReadData data = new MailReadData();
			data.mailNo = mail.mailNo;
			data.timestamp = mail.readTimestamp;
			dataList.Add(data);
		}
		this.readList = dataList.ToArray();
	}

	public void Write(ref List<MailData> mailList)
	{
		if (mailList != null)
		{
			foreach (MailData mail in mailList)
			{
				// Mails with no stored entry keep their current timestamp.
				MailReadData data = this.FindReadData(mail.mailNo);
				if (data != null)
					mail.readTimestamp = data.timestamp;
			}
		}
	}

	/// <summary>
	/// Linear scan; with duplicate numbers the first entry wins.
	/// </summary>
	public MailReadData FindReadData(long mailNo)
	{
		if (this.readList != null && this.readList.Length > 0)
		{
			foreach (MailReadData item in this.readList)
			{
				if (item.mailNo == mailNo)
					return item;
			}
		}
		return null;
	}

	public static MailReadInfoList Parse(string jsonText)
	{
		try
		{
			// Any exception is logged and null is returned.
			MailReadInfoList list = JsonParser.Parse<MailReadInfoList>(jsonText);
			return list;
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString(), LogFilter.SYSTEM);
		}
		return null;
	}

	public string ToJson()
	{
		return JsonParser.ToJsonString(this);
	}
}
