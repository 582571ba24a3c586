using System;

/// <summary>
/// Keeps the last bytes written, up to its capacity, so the socket can send them again after a
/// reconnect.
/// </summary>
public class RingBuffer
{
    private byte[] buffer_;
    private int head_ = 0;
    private int length_ = 0;

    public RingBuffer(int capacity)
    {
        buffer_ = new byte[capacity];
    }

    public void Clear()
    {
        head_ = 0;
        length_ = 0;
    }

    /// <summary>
    /// The number of bytes held: all bytes written, at most the capacity.
    /// </summary>
    public int Length()
    {
        return length_;
    }

    public void Write(byte[] data, int count)
    {
        for (int i = 0; i < count; i++)
        {
            buffer_[head_] = data[i];
            head_ = (head_ + 1) % buffer_.Length;
        }
        length_ = Math.Min(length_ + count, buffer_.Length);
    }

    /// <summary>
    /// Copies the last count bytes written, oldest first, into dest. count must not exceed Length().
    /// </summary>
    public void ReadLastBytes(byte[] dest, int count)
    {
        int start = (head_ - count + buffer_.Length) % buffer_.Length;
        for (int i = 0; i < count; i++)
        {
            dest[i] = buffer_[(start + i) % buffer_.Length];
        }
    }
}
