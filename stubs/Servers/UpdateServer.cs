// Stand-in for the game's update server (version check, patches, resource package): an HttpListener on
// 127.0.0.1 serving the files of one folder by file name; HEAD and a Range request are honoured.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StandIns
{
	/// <summary>
	/// A request is answered with the file of the folder named by the last part of its path
	/// (".../moc/patch/unknown/v_1.0/patch1-2.zip" reads "patch1-2.zip"); a request naming no file, as
	/// the version request ".../moc/version/?version=...&amp;package=..." does, reads "version.txt".
	/// A missing file answers 404.
	/// </summary>
	public sealed class UpdateServer : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();
		readonly string m_Folder;
		public int Port { get; private set; }
		/// <summary>"http://127.0.0.1:port/".</summary>
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>Starts serving folder on port (0: a free port).</summary>
		public static UpdateServer Start(int port, string folder)
		{
			return new UpdateServer(port, folder);
		}

		UpdateServer(int port, string folder)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			m_Folder = Path.GetFullPath(folder);
			m_Listener.Prefixes.Add(Url);
			m_Listener.Start();
			Thread loop = new Thread(Loop);
			loop.IsBackground = true;
			loop.Start();
		}

		void Loop()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try { context = m_Listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
				name = name.Substring(name.LastIndexOf('/') + 1);
				string file = Path.Combine(m_Folder, name.Length == 0 ? "version.txt" : name);
				if (!File.Exists(file))
				{
					response.StatusCode = 404;
					return;
				}
				byte[] data = File.ReadAllBytes(file);
				long from = 0, to = data.Length - 1;
				string range = context.Request.Headers["Range"];
				if (range != null && range.StartsWith("bytes="))
				{
					string[] ends = range.Substring(6).Split('-');
					from = long.Parse(ends[0]);
					if (ends.Length > 1 && ends[1].Length > 0) to = Math.Min(to, long.Parse(ends[1]));
					if (from > to)
					{
						response.StatusCode = 416;
						response.AddHeader("Content-Range", "bytes */" + data.Length);
						return;
					}
					response.StatusCode = 206;
					response.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + data.Length);
				}
				response.ContentLength64 = to - from + 1;
				if (context.Request.HttpMethod != "HEAD")
					response.OutputStream.Write(data, (int)from, (int)(to - from + 1));
			}
			catch (Exception e)
			{
				Console.WriteLine("update server: " + e.Message);
				response.StatusCode = 500;
			}
			finally
			{
				try { response.Close(); } catch (Exception) { }
			}
		}

		public void Dispose()
		{
			m_Listener.Close();
		}
	}
}
