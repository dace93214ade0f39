/*
 * Serializable plain record that groups an address and port with further numeric and string
 * fields.
 */
using System;

namespace Monster
{
	[Serializable]
	public struct PvEServerInfo
	{
		public string addr;
		public int port;
		public float gps_x;
		public float gps_y;

		public int uid;
		public string nick;

		public int myE;
		public int minE;
		public int maxE;
		public int stag;
	}
}
