/*
 * TCP client that connects asynchronously, runs a handshake, then sends framed, encrypted messages
 * and reassembles, decrypts and reports received packets as events to LuaFramework.NetworkManager.
 * ConnectServer starts the connect; OnConnect opens the stream, sends HandShake and starts the
 * read loop; OnRead passes each chunk to HandleBuffer, which routes every length-prefixed packet
 * by state_ to HandleSeq, HandleAck or HandlePacket. A new session exchanges DH64 keys and
 * receives a session id. A later reconnect can resume that session and resend bytes the server
 * never got from sendBuff_. The callbacks and public methods all take mtx_, which the holding
 * thread can re-acquire, so Close can run inside them.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using UnityEngine;
using ixteria;

/// <summary>
/// socket client
/// </summary>
public class SocketClient
{
    public enum BreakType
    {
        Exception,
        Disconnect
    }
    /// <summary>
    /// First byte of the handshake: a fresh key exchange, or resuming the session from an earlier
    /// connection.
    /// </summary>
    enum HandType
    {
        kReqNew         = 0x01,  // request new secret
        kReqReuse       = 0x02,  // request reuse
    };
    /// <summary>
    /// kSeq after the handshake is sent, kAck while waiting for the session id, kAuth once packets
    /// carry encrypted payloads.
    /// </summary>
    enum State
    {
        kNone           = 0x00,
        kSeq            = 0x01,
        kAck            = 0x02,
        kAuth           = 0x03
    };

    /// <summary>
    /// Each inbound packet starts with a big-endian UInt16 body length, so a body is at most 65535
    /// bytes.
    /// </summary>
    private const int kHeaderSize = 2;
    private const int kSendBuffSize = 8 * 1024;
    private const int kRecvBuffSize = 8 * 1024;

    private TcpClient client_ = null;
    /// <summary>
    /// Serializes the connect, read and write callbacks with calls from other threads.
    /// </summary>
    private Mutex mtx_ = new Mutex();
    
    private NetworkStream netStream_ = null;
    private MemoryStream recvStream_ = null;
    private BinaryReader recvReader_ = null;

    /// <summary>
    /// Keeps recently sent frames so they can be resent when a session is resumed.
    /// </summary>
    private RingBuffer sendBuff_ = new RingBuffer(kSendBuffSize);
    /// <summary>
    /// Target of every BeginRead; its bytes are copied into recvStream_ before the next read reuses
    /// it.
    /// </summary>
    private byte[] recvBuff_ = new byte[kRecvBuffSize];

    /// <summary>
    /// Running total of frame bytes written since the last reload; unsigned subtraction in
    /// HandleSeq still gives the right gap after it wraps.
    /// </summary>
    private uint sendBytes_ = 0;
    /// <summary>
    /// Bytes received since the handshake finished, reported to the server when resuming.
    /// </summary>
    private uint recvBytes_ = 0;

    /// <summary>
    /// Stays kReqNew until HandleAck succeeds; after that, a ConnectServer call without reload
    /// tries to resume.
    /// </summary>
    private HandType type_ = HandType.kReqNew;
    private State state_ = State.kNone;
    private uint session_ = 0;
    private ulong privKey_ = 0;
    /// <summary>
    /// Big-endian bytes of the DH64 shared secret, used as the key for the OBLETRO calls.
    /// </summary>
    private byte[] secret_ = null;

    /// <summary>
    /// On a little-endian host the wire bytes 0x01 0x02 read as 0x0201; reversing them gives 0x0102
    /// (258).
    /// </summary>
    static private UInt16 FromBigEndian(UInt16 value)
    {
        if (!BitConverter.IsLittleEndian)
            return value;
        
        byte[] arr = BitConverter.GetBytes(value);
        Array.Reverse(arr);
        return BitConverter.ToUInt16(arr, 0);
    }

    static private UInt32 FromBigEndian(UInt32 value)
    {
        if (!BitConverter.IsLittleEndian)
            return value;
        
        byte[] arr = BitConverter.GetBytes(value);
        Array.Reverse(arr);
        return BitConverter.ToUInt32(arr, 0);
    }

    static private UInt64 FromBigEndian(UInt64 value)
    {
        if (!BitConverter.IsLittleEndian)
            return value;
        
        byte[] arr = BitConverter.GetBytes(value);
        Array.Reverse(arr);
        return BitConverter.ToUInt64(arr, 0);
    }

    /// <summary>
    /// BitConverter gives host order; reversing on little-endian hosts puts the most significant
    /// byte first, so 258 becomes 0x01 0x02.
    /// </summary>
    static private byte[] ToBigEndian(UInt16 value)
    {
        byte[] arr = BitConverter.GetBytes(value);
        
        if (BitConverter.IsLittleEndian)
            Array.Reverse(arr);
        
        return arr;
    }
    
    static private byte[] ToBigEndian(UInt32 value)
    {
        byte[] arr = BitConverter.GetBytes(value);
        
        if (BitConverter.IsLittleEndian)
            Array.Reverse(arr);
        
        return arr;
    }
    
    static private byte[] ToBigEndian(UInt64 value)
    {
        byte[] arr = BitConverter.GetBytes(value);
        
        if (BitConverter.IsLittleEndian)
            Array.Reverse(arr);
        
        return arr;
    }

    private void OnConnect(IAsyncResult result)
    {
        try
        {
            mtx_.WaitOne();

            // A failed connect is closed and reported as event 102 with no payload.
            if (!client_.Connected)
            {
                this.Close();
                LuaFramework.NetworkManager.AddEvent(102, null);
            }
            else
            {
                netStream_ = client_.GetStream();
                recvStream_ = new MemoryStream();
                recvReader_ = new BinaryReader(recvStream_);

                // The handshake sets state_ to kSeq before the read loop starts, so the first
                // reply is parsed as the handshake answer.
                HandShake();
                // Passing netStream_ as the async state lets each callback tell whether its stream
                // has since been replaced or closed.
                netStream_.BeginRead(recvBuff_, 0, kRecvBuffSize, new AsyncCallback(OnRead), netStream_);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("SocketClient.OnConnect, Exception: " + ex.Message);

            OnDisconnected(103, ex.Message);
        }
        finally
        {
            mtx_.ReleaseMutex();
        }
    }

    void OnRead(IAsyncResult result)
    {
        try
        {
            mtx_.WaitOne();

            // a read of a stream closed since (Close, or ConnectServer again) ends here
            if (result.AsyncState != netStream_)
                return;

            int length = 0;
            lock (netStream_)
            {
                length = netStream_.EndRead(result);
            }
            // A zero-byte read means the peer closed the connection.
            if (length < 1)
            {
                OnDisconnected(104, "socket disconnect");
                return;
            }

            HandleBuffer(recvBuff_, length);
            lock (netStream_)
            {
                // The next read starts only after HandleBuffer has consumed recvBuff_.
                netStream_.BeginRead(recvBuff_, 0, kRecvBuffSize, new AsyncCallback(OnRead), netStream_);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("SocketClient.OnRead, Exception: " + ex.Message);

            OnDisconnected(103, ex.Message);
        }
        finally
        {
            mtx_.ReleaseMutex();
        }
    }

    /// <summary>
    /// write message back to server
    /// </summary>
    void OnWrite(IAsyncResult result)
    {
        try
        {
            mtx_.WaitOne();

            // a write to a stream closed since (Close, or ConnectServer again) ends here
            if (result.AsyncState != netStream_)
                return;

            // Completes the write; an error here is caught and reported as event 103.
            netStream_.EndWrite(result);
        }
        catch (Exception ex)
        {
            Debug.LogError("SocketClient.OnWrite, Exception: " + ex.Message);
            
            OnDisconnected(103, ex.Message);
        }
        finally
        {
            mtx_.ReleaseMutex();
        }
    }

    /// <summary>
    /// Posts the code as the event, with the same code as a short in its payload, then closes.
    /// Close sets client_ to null, so later calls for the same connection post nothing.
    /// </summary>
    void OnDisconnected(int type, string msg)
    {
        if (client_ == null)
            return;
        
        LuaFramework.ByteBuffer buffer = new LuaFramework.ByteBuffer();
        buffer.WriteShort((ushort)(type));
        LuaFramework.NetworkManager.AddEvent(type, buffer);
        this.Close();
    }

    public void ConnectServer(string host, int port, bool reload = false)
    {
        try
        {
            mtx_.WaitOne();

            // Closing first drops the old stream, so its pending callbacks fail the stream check
            // and return.
            this.Close();
            this.state_ = State.kNone;
            // Reload forgets the session and clears the resend history, forcing a fresh key
            // exchange.
            if (reload)
            {
                this.type_ = HandType.kReqNew;
                this.sendBytes_ = 0;
                this.sendBuff_.Clear();
            }
            client_ = new TcpClient();
            client_.SendTimeout = 1000;
            client_.ReceiveTimeout = 1000;
            // Disables Nagle's algorithm so small frames go out at once.
            client_.NoDelay = true;
            client_.BeginConnect(host, port, new AsyncCallback(OnConnect), null);
        }
        catch(Exception ex)
        {
            Debug.LogError("SocketClient.ConnectServer, Exception: " + ex.Message);

            OnDisconnected(103, ex.Message);
        }
        finally
        {
            mtx_.ReleaseMutex();
        }
    }

    /// <summary>
    /// Appends new bytes to any leftover tail, handles every complete packet, then keeps the
    /// incomplete remainder for the next read.
    /// </summary>
    void HandleBuffer(byte[] bytes, int length)
    {
        this.recvStream_.Seek(0, SeekOrigin.End);
        this.recvStream_.Write(bytes, 0, length);
        this.recvStream_.Seek(0, SeekOrigin.Begin);

        // Before kAuth, length starts as the whole buffer, and each handshake packet is subtracted
        // from it. If 10 bytes arrive in kAck holding a 6-byte ack and 4 more bytes, length ends
        // at 4, and recvBytes_, just reset by HandleAck, becomes 4.
        if (this.state_ != State.kAuth)
        {
            length = (int)this.recvStream_.Length;
        }
        
        while (this.recvStream_.Length - this.recvStream_.Position > kHeaderSize)
        {
            // packet size = 2 bytes
            UInt16 size = recvReader_.ReadUInt16();
            size = FromBigEndian(size);
            // If the body is incomplete, the reader is moved back over the header and the loop
            // stops.
            if (this.recvStream_.Length - this.recvStream_.Position < size)
            {
                this.recvStream_.Position = this.recvStream_.Position - kHeaderSize;
                break;
            }

            // Copying the body into its own stream keeps handlers from reading past this packet.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            BinaryReader reader = new BinaryReader(stream);
            writer.Write(this.recvReader_.ReadBytes(size));
            stream.Seek(0, SeekOrigin.Begin);

            if (this.state_ == State.kAuth)
            {
                HandlePacket(reader);
            }
            else if (this.state_ == State.kSeq)
            {
                length -= kHeaderSize + size;
                HandleSeq(reader);
            }
            else if (this.state_ == State.kAck)
            {
                length -= kHeaderSize + size;
                HandleAck(reader);
            }

            stream.Close();
        }

        if (this.state_ == State.kAuth)
        {
            this.recvBytes_ += (uint)length;
        }

        // Compacts recvStream_ so it holds only the unread tail, or empties it.
        long more = this.recvStream_.Length - this.recvStream_.Position;
        if (more <= 0)
        {
            this.recvStream_.SetLength(0);
            return;
        }

        byte[] bytes2 = this.recvReader_.ReadBytes((int)more);
        this.recvStream_.SetLength(0);
        this.recvStream_.Write(bytes2, 0, bytes2.Length);
    }

    private void HandleSeq(BinaryReader reader)
    {
        // New session: derive the shared secret from the server's public key and answer with its
        // Crc32, halves swapped, e.g. 0x11223344 becomes 0x33441122.
        if (this.type_ == HandType.kReqNew)
        {
            this.state_ = State.kAck;
            
            UInt64 pubKey = FromBigEndian(reader.ReadUInt64());
            UInt64 secret = DH64.Secret(privKey_, pubKey);
            this.secret_ = ToBigEndian(secret);

            UInt32 val = Crc32.Compute(this.secret_);
            val = (val << 16) | (val >> 16);

            byte[] bytes = ToBigEndian(val);

            this.netStream_.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(OnWrite), netStream_);
        }
        else
        {
            byte[] buff;
            byte flag = reader.ReadByte();
            // A zero flag means the server refused to resume.
            if (flag == 0)
            {
                OnDisconnected(105, "reuse failed");
                this.Close();
                return;
            }
            
            UInt32 recvBytes = FromBigEndian(reader.ReadUInt32());
            
            // Bytes sent that the server never received: with sendBytes_ 1000 and recvBytes 900,
            // the last 100 bytes are resent.
            UInt32 last = this.sendBytes_ - recvBytes;
            if (last > this.sendBuff_.Length())
            {
                // The server is sent 0 when the gap is larger than sendBuff_ holds, and 1 when it
                // is accepted.
                buff = new byte[1] { 0x00 };

                this.netStream_.BeginWrite(buff, 0, buff.Length, new AsyncCallback(OnWrite), netStream_);

                OnDisconnected(105, "reuse failed, buff overflow");
                this.Close();
                return;
            }
        
            buff = new byte[1] { 0x01 };
            this.netStream_.BeginWrite(buff, 0, buff.Length, new AsyncCallback(OnWrite), netStream_);
            
            if (last > 0)
            {
                byte[] bytes = new byte[last];

                this.sendBuff_.ReadLastBytes(bytes, (int)last);
                this.netStream_.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(OnWrite), netStream_);
            }
        
            // A resumed session is usable at once and is reported as event 101.
            this.state_ = State.kAuth;
            LuaFramework.NetworkManager.AddEvent(101, null);
        }
    }

    /// <summary>
    /// The server's acknowledgement carries the session id. Counting received bytes restarts here,
    /// and later connects will try to resume.
    /// </summary>
    private void HandleAck(BinaryReader reader)
    {
        state_ = State.kAuth;
        type_ = HandType.kReqReuse;
        session_ = FromBigEndian(reader.ReadUInt32());
        this.recvBytes_ = 0;
        
        LuaFramework.NetworkManager.AddEvent(101, null);
    }

    private void HandlePacket(BinaryReader reader)
    {
        // The packet's remaining body is decrypted with secret_ and posted as event 0.
        long remain = reader.BaseStream.Length - reader.BaseStream.Position;
        byte[] bytes = reader.ReadBytes((int)remain);
        byte[] decrypt = OBLETRO.Zxo.OBLETRO_DE(bytes, this.secret_);

        LuaFramework.ByteBuffer buffer = new LuaFramework.ByteBuffer(decrypt);
        LuaFramework.NetworkManager.AddEvent(0, buffer);
    }

    /// <summary>
    /// Builds the first message, which has no length prefix. A new session sends the type byte and
    /// the 8-byte public key, 9 bytes in all. Resuming sends the type byte, session, secret
    /// checksum and recvBytes_, 13 bytes in all.
    /// </summary>
    private void HandShake()
    {
        this.state_ = State.kSeq;

        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((byte)type_);
            
            
            if (this.type_ == HandType.kReqNew)
            {
                UInt64 pubKey;
                DH64.KeyPair(out this.privKey_, out pubKey);
                
                writer.Write(ToBigEndian(pubKey));
            }
            else
            {
                UInt32 val = Crc32.Compute(this.secret_);
                val = (val << 16) | (val >> 16);
                
                writer.Write(ToBigEndian(session_));
                writer.Write(ToBigEndian(val));
                writer.Write(ToBigEndian(this.recvBytes_));
            }
            
            writer.Close();
            
            byte[] bytes = stream.ToArray();

            this.netStream_.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(OnWrite), netStream_);
        }
    }
    
    /// <summary>
    /// Writes each byte as a decimal number followed by a space, so {1, 255} gives "1 255 ".
    /// </summary>
    String ToHexString(byte[] buff)
    {
        string str = string.Empty;
        
        if (buff != null && buff.Length > 0)
        {
            foreach (byte b in buff)
            {
                str += string.Format("{0} ", b);
            }
        }
        return str;
    }

    /// <summary>
    /// send buffer
    /// </summary>
    public void WriteMessage(byte[] msg)
    {
        // Frame: 4-byte big-endian Crc32 of the plaintext, 2-byte big-endian ciphertext length,
        // then the ciphertext; 10 ciphertext bytes make a 16-byte frame.
        try
        {
            mtx_.WaitOne();

            byte[] bytes = null;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);

                bytes = OBLETRO.Zxo.OBLETRO_EN(msg, secret_);

                writer.Write(ToBigEndian(Crc32.Compute(msg)));
                writer.Write(ToBigEndian((UInt16)bytes.Length));
                writer.Write(bytes);
                writer.Close();

                bytes = stream.ToArray();
                // The frame is counted and buffered even while disconnected, so a resumed session
                // can resend it.
                this.sendBytes_ += (uint)bytes.Length;
                this.sendBuff_.Write(bytes, bytes.Length);
            }

            if (client_ != null && client_.Connected)
            {
                netStream_.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(OnWrite), netStream_);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SocketClient.WriteMessage, Exception: " + e.Message);
        }
        finally
        {
            mtx_.ReleaseMutex();
        }
    }

    public void Close()
    {
        try
        {
            mtx_.WaitOne();

            // Once netStream_ is null, pending read and write callbacks fail their stream check
            // and return.
            if (recvReader_ != null)
            {
                recvReader_.Close();
                recvReader_ = null;
            }

            if (recvStream_ != null)
            {
                recvStream_.Close();
                recvStream_ = null;
            }

            if (netStream_ != null)
            {
                netStream_.Close();
                netStream_ = null;
            }

            if (client_ != null)
            {
                client_.Close();
                client_ = null;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SocketClient.Close, Exception: " + e.Message);
        }
        finally
        {
            mtx_.ReleaseMutex();
        }
    }
}
