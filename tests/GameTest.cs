using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own data dir and a new engine; the engine's state is static.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string dataDir = Directory.CreateTempSubdirectory("quiz").FullName;
	protected GameServer server;

	protected GameTest() {
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		Environment.SetEnvironmentVariable("NET_CHECK_URL", null);
		Environment.SetEnvironmentVariable("HTTP_PROXY", null);
		Application.platform = RuntimePlatform.Android;
	}

	/// <summary>Runs the commands in order and answers all they printed.</summary>
	protected static string Run(params string[] commands) => string.Join("\n", commands.Select(Game.Run));

	/// <summary>The line that look shows for the object at path, or null when it is not shown.</summary>
	protected static string Line(string path) => Game.Run("look").Split('\n').FirstOrDefault(l => l == path || l.StartsWith(path + " "));

	/// <summary>Starts the game server on a free loopback port and points the network check and the proxy at it.</summary>
	protected void Online() {
		server = new GameServer(0).Start();
		Environment.SetEnvironmentVariable("NET_CHECK_URL", "http://127.0.0.1:" + server.Port + "/check");
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + server.Port);
	}

	/// <summary>Starts with a saved profile (sent unless told) and waits for the menu.</summary>
	protected void StartWithProfile(bool adsDisabled = false, bool sent = true) {
		using (FileStream file = File.Create(Path.Combine(dataDir, "userData.dat")))
			new BinaryFormatter().Serialize(file, new UserProfile.UserData { profileName = "ADA", profileAvatarID = 2, profileAdsDisabled = adsDisabled, profileSentOnline = sent });
		Game.Start();
		Run("wait 2");
	}

	protected UserProfile.UserData SavedProfile() {
		using FileStream file = File.OpenRead(Path.Combine(dataDir, "userData.dat"));
		return (UserProfile.UserData)new BinaryFormatter().Deserialize(file);
	}

	public virtual void Dispose() {
		Engine.Reset();
		server?.Stop();
		Directory.Delete(dataDir, true);
	}
}
