namespace Ludo
{
    /// <summary>A socket event waiting in SocketController's queue, with its data as JSON text.</summary>
    public class SocketResponse
    {
        public SocketEvetns eventType;
        public string data;
    }
}
