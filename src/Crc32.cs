/// <summary>
/// CRC-32 (IEEE) of a byte array, as the socket handshake and packets use it.
/// </summary>
public static class Crc32
{
    public static uint Compute(byte[] data)
    {
        return System.IO.Hashing.Crc32.HashToUInt32(data);
    }
}
