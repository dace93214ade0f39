/*
 * Handler signatures for WebSocket events: open, text message, binary data, close with a ushort
 * code and message, error with an exception, and an incomplete frame passed as its reader.
 */
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, BestHTTP.WebSocket.Frames.WebSocketFrameReader frame);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}
