/*
 * Keeps one friend's profile per login channel, parsed by LoadJson into dataTable_, and exposes a
 * single entry, defaultData, through the public getters. A Facebook entry takes over the default
 * when loaded. Removing the default falls back to the first entry the dictionary enumerates. Clear
 * empties the table, drops the default and resets isRequested.
 */
using LitJson;
using static PluginsFenretoS;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendData
{
	private class ChannelData
	{
		public string playerID;

		public string channelID;

		public string pictureUrl;

		public string nickName;
	}

	private FriendData.ChannelData defaultData;

	public bool isRequested;

	private Dictionary<Channel, FriendData.ChannelData> dataTable_ = new Dictionary<Channel, FriendData.ChannelData>();

	public void RemoveChannelData(Channel channel)
	{
		if (this.dataTable_.ContainsKey(channel))
		{
			if (this.defaultData == this.dataTable_[channel])
			{
				this.defaultData = null;
			}
			this.dataTable_.Remove(channel);
		}
		// Runs even when the channel was absent, so a missing default is refilled from the first
		// remaining entry; on an empty table it stays null.
		if (this.defaultData == null)
		{
			Dictionary<Channel, FriendData.ChannelData>.Enumerator enumerator = this.dataTable_.GetEnumerator();
			if (enumerator.MoveNext())
			{
				this.defaultData = enumerator.Current.Value;
			}
		}
	}

	public bool IsEmpty()
	{
		return this.dataTable_.Count == 0;
	}

	public string playerID
	{
		get
		{
			// These getters return string.Empty rather than null when no default entry exists, but
			// a field the JSON never set is still null.
			return (this.defaultData == null)? string.Empty : this.defaultData.playerID;
		}
	}

	public string channelID
	{
		get
		{
			return (this.defaultData == null)? string.Empty : this.defaultData.channelID;
		}
	}

	public string pictureUrl
	{
		get
		{
			return (this.defaultData == null)? string.Empty : this.defaultData.pictureUrl;
		}
	}

	public string nickName
	{
		get
		{
			return (this.defaultData == null)? string.Empty : this.defaultData.nickName;
		}
	}

	public string defaultNickName
	{
		get
		{
			return string.Empty;
		}
	}

	public void Clear()
	{
		this.dataTable_.Clear();
		this.defaultData = null;
		this.isRequested = false;
	}

	public void LoadJson(string text, Channel channel)
	{
		this.LoadJson(new JsonReader(text), channel);
	}

	public void LoadJson(JsonReader reader, Channel channel)
	{
		// A fresh entry is made per call and stored only once the object's end token is reached,
		// so input that ends before that stores nothing.
		FriendData.ChannelData channelData = new FriendData.ChannelData();
		while (reader.Read())
		{
			if (JsonUtil.IsObjectEndToken(reader))
			{
				// A channel already present keeps its first data, and this parse is dropped.
				if (!this.dataTable_.ContainsKey(channel))
				{
					// Facebook replaces any existing default; other channels become the default
					// only when none is set yet.
					if (this.defaultData == null || channel == Channel.Facebook)
					{
						this.defaultData = channelData;
					}
					this.dataTable_.Add(channel, channelData);
				}
				break;
			}
			if (JsonUtil.IsPropertyToken(reader))
			{
				string propertyName = JsonUtil.GetPropertyName(reader);
				if (propertyName.Equals("playerID"))
				{
					channelData.playerID = JsonUtil.GetValue(reader, false);
				}
				else if (propertyName.Equals("channelID"))
				{
					channelData.channelID = JsonUtil.GetValue(reader, false);
				}
				else if (propertyName.Equals("imageURL"))
				{
					channelData.pictureUrl = JsonUtil.GetValue(reader, false);
				}
				else if (propertyName.Equals("name"))
				{
					channelData.nickName = JsonUtil.GetValue(reader, false);
				}
			}
		}
	}

	public void Test()
	{
		FriendData.ChannelData channelData = new FriendData.ChannelData();
		channelData.playerID = "test";
		channelData.nickName = "test";
		this.dataTable_.Add(Channel.Facebook, channelData);
	}
}
