/*
 * Interface for a frame that reports its WebSocket frame type and returns its bytes through Get.
 */
namespace BestHTTP.WebSocket.Frames
{
    public interface IWebSocketFrameWriter
    {
        WebSocketFrameTypes Type { get; }
        byte[] Get();
    }
}
