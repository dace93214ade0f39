// Stand-in for the BestHTTP plug-in: the WebSocket types its delegates name; the game opens no WebSocket.
namespace BestHTTP.WebSocket
{
	public class WebSocket
	{
	}
}

namespace BestHTTP.WebSocket.Frames
{
	/// <summary>The frame opcodes of RFC 6455.</summary>
	public enum WebSocketFrameTypes : byte
	{
		Continuation = 0x0,
		Text = 0x1,
		Binary = 0x2,
		ConnectionClose = 0x8,
		Ping = 0x9,
		Pong = 0xA,
	}

	/// <summary>A frame as read from the connection.</summary>
	public class WebSocketFrameReader
	{
	}
}
