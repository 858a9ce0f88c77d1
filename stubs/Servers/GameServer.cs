// Stands in for the game server: on 127.0.0.1 it answers each JSON-line request with one JSON line computed from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Servers
{
	/// <summary>
	/// Numbers its connections from 1. The answer to {"mid","aid","data","sign"} is
	/// {"mid","aid","data"} whose data is the JSON {"connection","sign","request"}: the connection
	/// it came on, the request's sign and its data (itself JSON).
	/// </summary>
	public class GameServer
	{
		public readonly int Port;
		private TcpListener listener;
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private int connections;

		public GameServer(int port = 8781)
		{
			Port = port;
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, Port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		// Stops listening and drops every connection.
		public void Stop()
		{
			listener.Stop();
			lock (clients)
			{
				foreach (TcpClient client in clients)
				{
					client.Close();
				}
				clients.Clear();
			}
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					int connection;
					lock (clients)
					{
						clients.Add(client);
						connection = ++connections;
					}
					new Thread(() => Serve(client, connection)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
				// Stopped.
			}
			catch (ObjectDisposedException)
			{
			}
		}

		void Serve(TcpClient client, int connection)
		{
			using (client)
			{
				try
				{
					UTF8Encoding utf8 = new UTF8Encoding(false);
					StreamReader reader = new StreamReader(client.GetStream(), utf8);
					StreamWriter writer = new StreamWriter(client.GetStream(), utf8) { AutoFlush = true };
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						using (JsonDocument doc = JsonDocument.Parse(line))
						{
							JsonElement request = doc.RootElement;
							string data = "{\"connection\":" + connection
								+ ",\"sign\":" + request.GetProperty("sign").GetRawText()
								+ ",\"request\":" + request.GetProperty("data").GetString() + "}";
							writer.WriteLine(JsonSerializer.Serialize(new
							{
								mid = request.GetProperty("mid").GetInt32(),
								aid = request.GetProperty("aid").GetInt32(),
								data = data
							}));
						}
					}
				}
				catch (Exception)
				{
					// Dropped by Stop or by the client.
				}
			}
		}
	}
}
