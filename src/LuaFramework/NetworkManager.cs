using System.Collections.Generic;

namespace LuaFramework {
    /// <summary>
    /// Socket events come in on the socket's threads and are sent on as DispatchMessage in the
    /// next frame, in the order they came.
    /// </summary>
    public class NetworkManager : Manager {
        private static readonly Queue<KeyValuePair<int, ByteBuffer>> sEvents = new Queue<KeyValuePair<int, ByteBuffer>>();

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
