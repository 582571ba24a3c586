// Stand-in for the game's socket server: on 127.0.0.1, the handshake and framing that the game's
// SocketClient speaks (a new 64-bit Diffie-Hellman secret or the reuse of a session, then messages
// encrypted with XXTEA under the secret and checked by CRC32); it sends each message back.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Threading;

namespace StandIns
{
	public class SocketServer
	{
		const ulong P = 0xffffffffffffffc5UL, G = 5;
		const uint Delta = 0x9E3779B9;

		class Session
		{
			public byte[] Secret;
			public uint Received, SentBytes;
			public MemoryStream Sent = new MemoryStream();
		}

		readonly TcpListener listener;
		readonly Dictionary<uint, Session> sessions = new Dictionary<uint, Session>();
		readonly List<TcpClient> clients = new List<TcpClient>();
		uint lastSession;

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		SocketServer(int port) { listener = new TcpListener(IPAddress.Loopback, port); }

		/// <summary>Listens on 127.0.0.1 at port (0: a free one), each connection on a thread of its own.</summary>
		public static SocketServer Start(int port)
		{
			SocketServer server = new SocketServer(port);
			server.listener.Start();
			Thread accept = new Thread(server.Accept);
			accept.IsBackground = true;
			accept.Start();
			return server;
		}

		/// <summary>Closes the open connections; their sessions stay for reuse.</summary>
		public void Drop()
		{
			lock (clients)
			{
				foreach (TcpClient c in clients) c.Close();
				clients.Clear();
			}
		}

		public void Stop()
		{
			listener.Stop();
			Drop();
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					lock (clients) clients.Add(client);
					Thread serve = new Thread(() => Serve(client));
					serve.IsBackground = true;
					serve.Start();
				}
			}
			catch (SocketException) { } // stopped
		}

		void Serve(TcpClient client)
		{
			try
			{
				NetworkStream net = client.GetStream();
				Session session = Read(net, 1)[0] == 1 ? NewSession(net) : ReuseSession(net);
				while (session != null)
				{
					// a message: CRC32 of the text, its encrypted length, the encrypted bytes
					byte[] head = Read(net, 6);
					byte[] body = Read(net, BinaryPrimitives.ReadUInt16BigEndian(head.AsSpan(4)));
					byte[] msg = Decrypt(body, session.Secret);
					if (msg == null || Crc32(msg) != BinaryPrimitives.ReadUInt32BigEndian(head)) break;
					lock (session)
					{
						session.Received += (uint)(head.Length + body.Length);
						Send(net, session, Encrypt(msg, session.Secret));
					}
				}
			}
			catch (Exception) { } // the connection closed
			finally
			{
				client.Close();
				lock (clients) clients.Remove(client);
			}
		}

		Session NewSession(NetworkStream net)
		{
			ulong priv = (ulong)Random.Shared.NextInt64(1, long.MaxValue);
			byte[] pub = new byte[8];
			BinaryPrimitives.WriteUInt64BigEndian(pub, (ulong)BigInteger.ModPow(G, priv, P));
			ulong clientPub = BinaryPrimitives.ReadUInt64BigEndian(Read(net, 8));
			Session session = new Session { Secret = new byte[8] };
			BinaryPrimitives.WriteUInt64BigEndian(session.Secret, (ulong)BigInteger.ModPow(clientPub, priv, P));
			Write(net, Frame(pub));
			if (BinaryPrimitives.ReadUInt32BigEndian(Read(net, 4)) != Check(session.Secret)) return null;
			byte[] id = new byte[4];
			lock (sessions)
			{
				sessions[++lastSession] = session;
				BinaryPrimitives.WriteUInt32BigEndian(id, lastSession);
			}
			Write(net, Frame(id));
			return session;
		}

		/// <summary>
		/// The client sends its session, the secret's check and the bytes it received; the answer is
		/// 1 and the bytes received from it (0 for an unknown session). After the client's 1 the
		/// messages it missed go again.
		/// </summary>
		Session ReuseSession(NetworkStream net)
		{
			byte[] req = Read(net, 12);
			Session session;
			lock (sessions) sessions.TryGetValue(BinaryPrimitives.ReadUInt32BigEndian(req), out session);
			if (session == null || Check(session.Secret) != BinaryPrimitives.ReadUInt32BigEndian(req.AsSpan(4)))
			{
				Write(net, Frame(new byte[] { 0 }));
				return null;
			}
			byte[] answer = new byte[5];
			answer[0] = 1;
			lock (session) BinaryPrimitives.WriteUInt32BigEndian(answer.AsSpan(1), session.Received);
			Write(net, Frame(answer));
			if (Read(net, 1)[0] != 1) return null;
			lock (session)
			{
				uint missed = session.SentBytes - BinaryPrimitives.ReadUInt32BigEndian(req.AsSpan(8));
				if (missed > session.Sent.Length) return null;
				net.Write(session.Sent.GetBuffer(), (int)(session.Sent.Length - missed), (int)missed);
			}
			return session;
		}

		static void Send(NetworkStream net, Session session, byte[] data)
		{
			byte[] frame = Frame(data);
			Write(net, frame);
			session.Sent.Write(frame, 0, frame.Length);
			session.SentBytes += (uint)frame.Length;
		}

		static byte[] Frame(byte[] data)
		{
			byte[] frame = new byte[2 + data.Length];
			BinaryPrimitives.WriteUInt16BigEndian(frame, (ushort)data.Length);
			data.CopyTo(frame, 2);
			return frame;
		}

		static void Write(NetworkStream net, byte[] data) { net.Write(data, 0, data.Length); }

		static byte[] Read(NetworkStream net, int count)
		{
			byte[] data = new byte[count];
			net.ReadExactly(data, 0, count);
			return data;
		}

		/// <summary>The secret's CRC32 with its halves swapped.</summary>
		static uint Check(byte[] secret)
		{
			uint crc = Crc32(secret);
			return (crc << 16) | (crc >> 16);
		}

		static uint Crc32(byte[] data)
		{
			return System.IO.Hashing.Crc32.HashToUInt32(data);
		}

		// XXTEA on little-endian words, the key being the secret padded to 16 bytes; the encrypted
		// words end with the text's length.
		static uint[] Words(byte[] data, int words)
		{
			uint[] w = new uint[words];
			for (int i = 0; i < data.Length; i++) w[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
			return w;
		}

		static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
		{
			return ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z));
		}

		static byte[] Encrypt(byte[] data, byte[] secret)
		{
			int n = (data.Length + 3) / 4 + 1;
			uint[] v = Words(data, n), k = Words(secret, 4);
			v[n - 1] = (uint)data.Length;
			uint z = v[n - 1], sum = 0;
			for (int q = 6 + 52 / n; q > 0; q--)
			{
				sum += Delta;
				uint e = (sum >> 2) & 3;
				for (int p = 0; p < n; p++) z = v[p] += Mx(sum, v[(p + 1) % n], z, p, e, k);
			}
			byte[] bytes = new byte[n * 4];
			Buffer.BlockCopy(v, 0, bytes, 0, bytes.Length);
			return bytes;
		}

		static byte[] Decrypt(byte[] data, byte[] secret)
		{
			int n = (data.Length + 3) / 4;
			if (n < 2) return null;
			uint[] v = Words(data, n), k = Words(secret, 4);
			uint y = v[0];
			for (uint sum = (uint)(6 + 52 / n) * Delta; sum != 0; sum -= Delta)
			{
				uint e = (sum >> 2) & 3;
				for (int p = n - 1; p >= 0; p--) y = v[p] -= Mx(sum, y, v[(p + n - 1) % n], p, e, k);
			}
			uint length = v[n - 1];
			if (length + 3 < (n - 1) * 4 || length > (n - 1) * 4) return null;
			byte[] bytes = new byte[length];
			Buffer.BlockCopy(v, 0, bytes, 0, (int)length);
			return bytes;
		}
	}
}
