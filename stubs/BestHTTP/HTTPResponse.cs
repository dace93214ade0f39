// Stand-in for the BestHTTP plug-in: the response of an HTTPRequest, its body handed on in fragments when streamed.
using System.Collections.Generic;

namespace BestHTTP
{
	public class HTTPResponse
	{
		List<byte[]> fragments = new List<byte[]>();

		internal HTTPResponse(int statusCode)
		{
			StatusCode = statusCode;
		}

		public int StatusCode { get; private set; }

		/// <summary>A 2xx status, or 304 Not Modified.</summary>
		public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }

		/// <summary>True once the last fragment of a streamed body has been handed on.</summary>
		public bool IsStreamingFinished { get; internal set; }

		internal void AddFragment(byte[] fragment)
		{
			fragments.Add(fragment);
		}

		/// <summary>The fragments received since the last call, or null when there are none.</summary>
		public List<byte[]> GetStreamedFragments()
		{
			if (fragments.Count == 0) return null;
			List<byte[]> taken = fragments;
			fragments = new List<byte[]>();
			return taken;
		}
	}
}
