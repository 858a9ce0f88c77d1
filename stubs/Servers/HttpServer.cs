// Stands in for the game's HTTP servers (gate, notice and asset mirrors): on 127.0.0.1 it serves the files of a folder by URL path.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	/// <summary>
	/// Answers GET with the file at the request's path under Root (the query left out), or 404.
	/// Proxy-style request lines (GET http://host/path) are served the same, so any host named
	/// in the game's settings reaches it through http_proxy.
	/// </summary>
	public class HttpServer
	{
		public readonly string Root;
		public readonly int Port;
		private TcpListener listener;

		public HttpServer(string root, int port = 8780)
		{
			Root = Path.GetFullPath(root);
			Port = port;
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (Exception)
			{
				// Stopped.
			}
		}

		void Serve(TcpClient client)
		{
			try
			{
				using (client)
				{
					NetworkStream stream = client.GetStream();
					StreamReader reader = new StreamReader(stream, Encoding.ASCII);
					string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
					// The headers are read and left unused.
					string line;
					while (!string.IsNullOrEmpty(line = reader.ReadLine()))
					{
					}
					byte[] body = request.Length > 1 ? ReadFile(request[1]) : null;
					string head = body != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found";
					body = body ?? Encoding.ASCII.GetBytes("Not Found");
					byte[] header = Encoding.ASCII.GetBytes(head + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					stream.Write(body, 0, body.Length);
				}
			}
			catch (Exception)
			{
				// The client went away; the server goes on.
			}
		}

		byte[] ReadFile(string target)
		{
			if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
			{
				int pathStart = target.IndexOf('/', "http://".Length);
				target = pathStart < 0 ? "/" : target.Substring(pathStart);
			}
			int query = target.IndexOf('?');
			if (query >= 0)
			{
				target = target.Substring(0, query);
			}
			string file = Path.GetFullPath(Path.Combine(Root, Uri.UnescapeDataString(target).TrimStart('/')));
			// Nothing outside the folder is served.
			if (!file.StartsWith(Root + Path.DirectorySeparatorChar) || !File.Exists(file))
			{
				return null;
			}
			return File.ReadAllBytes(file);
		}
	}
}
