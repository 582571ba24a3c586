using System.IO;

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
    }
}
