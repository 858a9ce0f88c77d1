// The start: boots the game on the engine stand-in with the server stand-ins, steps frames on the
// clock (30 a second), prints what the game logs and runs the commands typed or piped in.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Servers;
using UnityEngine;

static class Program
{
	const float FrameTime = 1f / 30;

	// Argument: the folder for saved data (default: game-persistent in the temp folder).
	static int Main(string[] args)
	{
		Scenes.Setup(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-persistent"));
		HttpServer http = new HttpServer(Path.Combine(Scenes.AssetsPath, "Web"));
		GameServer game = new GameServer();
		http.Start();
		game.Start();
		// The hosts that the game's settings name reach the HTTP stand-in.
		if (Environment.GetEnvironmentVariable("http_proxy") == null)
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + http.Port);
		}

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Application.LoadLevel(Scenes.First);
		Stopwatch clock = Stopwatch.StartNew();
		double nextFrame = 0;
		float waitUntil = 0;
		while (!Application.quitRequested)
		{
			EngineHost.Step(FrameTime);
			string command;
			if (Time.time >= waitUntil && commands.TryTake(out command))
			{
				string[] words = command.Trim().Split(new[] { ' ' }, 2);
				if (words[0] == "quit") break;
				float seconds;
				if (words[0] == "wait" && words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					waitUntil = Time.time + seconds;
				}
				else if (words[0] != string.Empty)
				{
					string output = Scenes.Command(command);
					if (output != null) Console.WriteLine(output);
				}
			}
			else if (Time.time >= waitUntil && commands.IsCompleted) break;
			nextFrame += FrameTime;
			double ahead = nextFrame - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
		http.Stop();
		game.Stop();
		return 0;
	}
}
