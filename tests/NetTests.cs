/*
 * Runs the game's network path end to end against a local GameServer. Each test picks a free port
 * and writes it into Config, optionally starts the server, and boots LuaManager on a script that
 * keeps each callback's string in got. Requests leave through G.SendNetInfo, and Got pumps frames
 * until the wanted callback has fired. Start must run before any Lua call, because it resets the
 * host and creates the LuaManager whose luaState Lua uses.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Servers;
using UnityEngine;
using Xunit;

// Game server requests: the game's Lua calls GlobalMain.SendNetInfo, NetPacket answers its callbacks.
public class NetTests : IDisposable
{
	/// <summary>
	/// A fresh folder for each test instance, used as Application.dataPath and deleted in Dispose.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "net-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Stays null after Start(false), which is why Dispose checks it.
	/// </summary>
	GameServer server;

	// got[name] is the last answer or error handed to that Lua function; conn(name) the server's connection number in it.
	const string Script = @"
G = Slua.GetClass ('GlobalMain')
got = {}
for _, name in ipairs { 'OnLogin', 'OnBag', 'OnChat', 'MainSocketError', 'OtherSocketError' } do
	_G[name] = function (s) got[name] = s end
end
function conn (name) return string.match (got[name], '""connection"":(%d+)') end
";

	public void Dispose()
	{
		if (server != null) server.Stop();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// The game server's address as the boot config sets it, on a free local port; the game's Lua in the editor's script folder.
	void Start(bool serve)
	{
		EngineHost.Reset();
		// Binding to port 0 lets the OS choose an unused port. The listener is stopped at once so
		// the GameServer can take that port, or so nothing listens on it when serve is false.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Config.GAME_SERVER_ADDR = new[] { "127.0.0.1" };
		Config.GAME_SERVER_PORT = new[] { port };
		if (serve)
		{
			server = new GameServer(port);
			server.Start();
		}
		// Both values must be set before the LuaManager component is added below, so that the
		// net.lua written into this folder is the script that gets loaded.
		Application.isEditor = true;
		Application.dataPath = dir;
		Directory.CreateDirectory(dir + LuaManager.LUA_FOLDER_PATH);
		File.WriteAllText(Path.Combine(dir + LuaManager.LUA_FOLDER_PATH, "net.lua"), Script);
		new GameObject("LuaManager").AddComponent<LuaManager>();
	}

	static object Lua(string code)
	{
		return LuaManager.luaState.doString(code);
	}

	static bool Got(string name)
	{
		// RunUntil steps frames until the Lua global is non-nil or 5 seconds pass. Callers assert
		// its result, so a timeout fails the test.
		return EngineHost.RunUntil(() => Lua("return got." + name) != null, 5);
	}

	[Fact]
	public void TwoRequestsGetTheirOwnAnswers()
	{
		Start(true);
		Lua(@"
G.SendNetInfo (101, 1, '{""user"":""ann""}', 'sigA', 'OnLogin', 0)
G.SendNetInfo (202, 7, '{""slot"":3}', 'sigB', 'OnBag', 0)");

		// Both requests pass 0 as the last argument, so they share connection 1, and each answer
		// echoes its own sign and request body.
		Assert.True(Got("OnLogin") && Got("OnBag"));
		Assert.Equal("{\"connection\":1,\"sign\":\"sigA\",\"request\":{\"user\":\"ann\"}}", Lua("return got.OnLogin"));
		Assert.Equal("{\"connection\":1,\"sign\":\"sigB\",\"request\":{\"slot\":3}}", Lua("return got.OnBag"));
	}

	[Fact]
	public void ChatRequestsUseTheOtherConnection()
	{
		Start(true);
		Lua(@"
G.SendNetInfo (101, 1, '{}', 's', 'OnLogin', 0)
G.SendNetInfo (300, 1, '{""say"":""hi""}', 's', 'OnChat', 1)");
		Assert.True(Got("OnLogin") && Got("OnChat"));
		// Records the connection number each socket got, for example "1 2" when the login socket
		// connected first. Either order can happen, which is why either is accepted below.
		object first = Lua("return conn ('OnLogin') .. ' ' .. conn ('OnChat')");
		Lua(@"
got.OnLogin, got.OnChat = nil, nil
G.SendNetInfo (101, 1, '{}', 's', 'OnLogin', 0)
G.SendNetInfo (300, 1, '{}', 's', 'OnChat', 1)");

		// Two connections, each kept for its own requests.
		Assert.True(Got("OnLogin") && Got("OnChat"));
		Assert.Contains(first, new[] { "1 2", "2 1" });
		// The second round must report the same numbers, showing that neither socket reconnected.
		Assert.Equal(first, Lua("return conn ('OnLogin') .. ' ' .. conn ('OnChat')"));
	}

	[Fact]
	public void StoppedServerReachesEachSocketsErrorHandler()
	{
		Start(false);
		// With no server the connect is refused. Only the socket for last argument 0 reports to
		// MainSocketError; the other stays silent until a request uses it.
		Lua("G.SendNetInfo (101, 1, '{}', 's', 'OnLogin', 0)");
		Assert.True(Got("MainSocketError"));
		Assert.Null(Lua("return got.OtherSocketError"));

		Lua("G.SendNetInfo (300, 1, '{}', 's', 'OnChat', 1)");
		Assert.True(Got("OtherSocketError"));
		Assert.Contains("refused", Lua("return got.MainSocketError .. got.OtherSocketError").ToString());
		Assert.Null(Lua("return got.OnLogin or got.OnChat"));
	}

	[Fact]
	public void DroppedConnectionIsReportedAndTheNextRequestReconnects()
	{
		Start(true);
		Lua("G.SendNetInfo (101, 1, '{}', 's', 'OnLogin', 0)");
		Assert.True(Got("OnLogin"));

		// Stopping the server drops the open connection. The next request opens a new one, which
		// the restarted server numbers 2.
		server.Stop();
		Assert.True(Got("MainSocketError"));
		Assert.Equal("connection closed", Lua("return got.MainSocketError"));

		server.Start();
		Lua("got.OnLogin = nil G.SendNetInfo (101, 1, '{}', 's', 'OnLogin', 0)");
		Assert.True(Got("OnLogin"));
		Assert.Equal("2", Lua("return conn ('OnLogin')"));
	}
}
