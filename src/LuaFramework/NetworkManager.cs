using System.Collections.Generic;
using System.Text;

namespace LuaFramework {
    /// <summary>
    /// Socket events come in on the socket's threads and are sent on as DispatchMessage in the
    /// next frame, in the order they came. Lua connects the game's SocketClient to
    /// AppConst.SocketAddress and SocketPort, sends messages and closes it.
    /// </summary>
    public class NetworkManager : Manager {
        private static readonly Queue<KeyValuePair<int, ByteBuffer>> sEvents = new Queue<KeyValuePair<int, ByteBuffer>>();
        private static readonly SocketClient socket = new SocketClient();

        /// <summary>
        /// reload asks for a new secret; without it a session already authenticated is reused.
        /// </summary>
        public static void SendConnect(bool reload) {
            socket.ConnectServer(AppConst.SocketAddress, AppConst.SocketPort, reload);
        }

        /// <summary>
        /// The text goes as UTF-8 bytes. Sent while a session is down, it goes when the session is reused.
        /// </summary>
        public static void SendMessage(string message) {
            socket.WriteMessage(Encoding.UTF8.GetBytes(message));
        }

        public static void Close() {
            socket.Close();
        }

        public static void AddEvent(int protocal, ByteBuffer data) {
            lock (sEvents) {
                sEvents.Enqueue(new KeyValuePair<int, ByteBuffer>(protocal, data));
            }
        }

        void Update() {
            while (true) {
                KeyValuePair<int, ByteBuffer> ev;
                lock (sEvents) {
                    if (sEvents.Count == 0) {
                        return;
                    }
                    ev = sEvents.Dequeue();
                }
                facade.SendMessageCommand(NotiConst.DISPATCH_MESSAGE, ev);
            }
        }
    }
}
