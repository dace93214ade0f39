using System.Collections.Generic;

namespace Monster
{
	/// <summary>
	/// The values one view serializes for one sync frame. A writing stream collects what
	/// SendNext is given; a reading stream hands the received values back in the same order.
	/// </summary>
	public class NetworkStream
	{
		readonly bool mIsWriting;
		readonly List<object> mData = new List<object>();
		int mReadIndex;

		public NetworkStream(bool isWriting, object[] incomingData = null)
		{
			mIsWriting = isWriting;
			if (incomingData != null)
				mData.AddRange(incomingData);
		}

		public bool isWriting { get { return mIsWriting; } }

		public int Count { get { return mData.Count; } }

		public void SendNext(object obj)
		{
			if (mIsWriting)
				mData.Add(obj);
		}

		/// <summary>Null once every received value has been read.</summary>
		public object ReceiveNext()
		{
			if (mIsWriting || mReadIndex >= mData.Count)
				return null;

			return mData[mReadIndex++];
		}

		public object[] ToArray()
		{
			return mData.ToArray();
		}
	}
}
