using System.IO;
using System.Text;

namespace LuaFramework {
    /// <summary>
    /// A packet's bytes as they go from the socket to Lua.
    /// </summary>
    public class ByteBuffer {
        private MemoryStream stream;
        private BinaryWriter writer;

        public ByteBuffer() {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream);
        }

        public ByteBuffer(byte[] data) {
            stream = new MemoryStream();
            writer = new BinaryWriter(stream);
            if (data != null) {
                writer.Write(data);
                stream.Position = 0;
            }
        }

        public void WriteShort(ushort v) {
            writer.Write(v);
        }

        /// <summary>
        /// The rest of the buffer as UTF-8 text, the form NetworkManager.SendMessage sends.
        /// </summary>
        public string ReadString() {
            byte[] rest = new byte[stream.Length - stream.Position];
            stream.Read(rest, 0, rest.Length);
            return Encoding.UTF8.GetString(rest);
        }
    }
}
