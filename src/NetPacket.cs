using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;

/// <summary>
/// Requests to the game server. Socket 0 is the main connection, socket 1 the chat one
/// (isChatValue not 0). Each request goes out as one JSON line {"mid","aid","data","sign"}; each
/// answer comes back as one JSON line {"mid","aid","data"} and its data is handed to the Lua
/// function last named for that mid and aid. Answers and errors arrive on a socket's thread and
/// are run on the main thread from Update.
/// </summary>
public class NetPacket : MonoBehaviour
{
	private static NetPacket self;

	private Link[] links = new Link[2];
	private Dictionary<string, string> callBacks = new Dictionary<string, string> ();
	private Queue<Action> received = new Queue<Action> ();

	public static void Send (int mid, int aid, string jsonStr, string sign, string callBackFunName, int isChatValue)
	{
		if (self == null) {
			GameObject go = new GameObject ("NetPacket");
			DontDestroyOnLoad (go);
			self = go.AddComponent<NetPacket> ();
		}
		int socketId = isChatValue != 0 ? 1 : 0;
		self.callBacks [mid + "_" + aid] = callBackFunName;
		if (self.links [socketId] == null) {
			self.links [socketId] = new Link (self, socketId, Config.GetGameServerIP (), Config.GetGameServerPort ());
		}
		string line = JsonSerializer.Serialize (new { mid = mid, aid = aid, data = jsonStr, sign = sign });
		self.links [socketId].Write (line);
	}

	void Update ()
	{
		while (true) {
			Action action;
			lock (received) {
				if (received.Count == 0)
					return;
				action = received.Dequeue ();
			}
			action ();
		}
	}

	void OnDestroy ()
	{
		foreach (Link link in links) {
			if (link != null)
				link.Close ();
		}
	}

	void Post (Action action)
	{
		lock (received) {
			received.Enqueue (action);
		}
	}

	void Answer (string line)
	{
		string key, data;
		using (JsonDocument doc = JsonDocument.Parse (line)) {
			JsonElement answer = doc.RootElement;
			key = answer.GetProperty ("mid").GetInt32 () + "_" + answer.GetProperty ("aid").GetInt32 ();
			data = answer.GetProperty ("data").GetString ();
		}
		Post (() => {
			string callBackFunName;
			if (callBacks.TryGetValue (key, out callBackFunName)) {
				GlobalMain.main.CallLuaFun (callBackFunName, data);
			} else {
				Debug.LogWarning ("NetPacket: no callback for " + key);
			}
		});
	}

	void Fail (Link link, string error)
	{
		Post (() => {
			// A later Send connects again.
			if (links [link.socketId] == link)
				links [link.socketId] = null;
			GlobalMain.SocketError (link.socketId, error);
		});
	}

	/// <summary>
	/// One connection: its thread connects, writes what was sent before it was up, then reads
	/// answers until the connection fails or drops.
	/// </summary>
	class Link
	{
		public readonly int socketId;
		private NetPacket owner;
		private TcpClient client = new TcpClient ();
		private NetworkStream stream;
		private List<byte[]> pending = new List<byte[]> ();

		public Link (NetPacket owner, int socketId, string ip, int port)
		{
			this.owner = owner;
			this.socketId = socketId;
			Thread thread = new Thread (() => Run (ip, port));
			thread.IsBackground = true;
			thread.Start ();
		}

		void Run (string ip, int port)
		{
			string error = "connection closed";
			try {
				client.Connect (ip, port);
				lock (this) {
					stream = client.GetStream ();
					foreach (byte[] bytes in pending)
						stream.Write (bytes, 0, bytes.Length);
					pending = null;
				}
				StreamReader reader = new StreamReader (stream, new UTF8Encoding (false));
				string line;
				while ((line = reader.ReadLine ()) != null)
					owner.Answer (line);
			} catch (Exception e) {
				error = e.Message;
			}
			Close ();
			owner.Fail (this, error);
		}

		public void Write (string line)
		{
			byte[] bytes = Encoding.UTF8.GetBytes (line + "\n");
			lock (this) {
				if (stream == null) {
					if (pending != null)
						pending.Add (bytes);
					return;
				}
				try {
					stream.Write (bytes, 0, bytes.Length);
				} catch (Exception) {
					// The reading thread sees the closed socket and reports it.
					client.Close ();
				}
			}
		}

		public void Close ()
		{
			client.Close ();
		}
	}
}
