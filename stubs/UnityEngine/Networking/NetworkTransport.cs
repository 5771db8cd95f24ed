// Stand-in for Unity's low-level UnityEngine.Networking.NetworkTransport (UNET); no transport exists here: nothing connects and nothing is received.
namespace UnityEngine.Networking
{
    public enum NetworkEventType { DataEvent = 0, ConnectEvent = 1, DisconnectEvent = 2, Nothing = 3, BroadcastEvent = 4 }

    public enum NetworkError { Ok = 0, WrongHost = 1, WrongConnection = 2, WrongChannel = 3, NoResources = 4, BadMessage = 5, Timeout = 6 }

    public static class NetworkTransport
    {
        /// <summary>
        /// No connection is opened; Connect always reports Ok and returns 0.
        /// </summary>
        public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
        {
            error = (byte)NetworkError.Ok;
            return 0;
        }

        public static bool Disconnect(int hostId, int connectionId, out byte error)
        {
            error = (byte)NetworkError.Ok;
            return true;
        }

        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            error = (byte)NetworkError.Ok;
            return true;
        }

        /// <summary>
        /// Always returns Nothing with zero sizes, so no data or connect events ever arrive.
        /// </summary>
        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
        {
            hostId = connectionId = channelId = receivedSize = 0;
            error = (byte)NetworkError.Ok;
            return NetworkEventType.Nothing;
        }
    }
}
