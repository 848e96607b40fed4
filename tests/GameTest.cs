using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
		Save("userData.dat", new UserProfile.UserData { profileName = "ADA", profileAvatarID = 2, profileAdsDisabled = adsDisabled, profileSentOnline = sent });
		Game.Start();
		Run("wait 2");
	}

	protected UserProfile.UserData SavedProfile() => Saved<UserProfile.UserData>("userData.dat");

	/// <summary>Online with a saved profile, enters the pack from the menu, downloading it when asked.</summary>
	protected void EnterPack(string pack, bool adsDisabled = false) {
		Online();
		StartWithProfile(adsDisabled);
		Run("click Menu/Modes", "click Menu/ModeList/" + pack);
		if (AndroidDialog.Shown != null) Run("answer yes", "wait 0.5");
	}

	protected static List<Hero> Heroes => Controller.INSTANCE.GetComponent<HeroesDB>().heroes;
	protected static string Picture(string path) => Regex.Match(Line(path), "image=(\\S+)").Groups[1].Value;
	protected static string Text(string path) => Regex.Match(Line(path), "(text|input)=\"(.*)\"").Groups[2].Value;

	/// <summary>Gives the right answer in the mode that is open and waits for the next round.</summary>
	protected static string RightAnswer() {
		if (Line("Heroes") != null)
			return Run("type Heroes/Input " + Picture("Heroes/ContentPanel/Shown")[..^2].ToUpper(), "click Heroes/Guess", "wait 3");
		if (Line("Skins") != null) {
			string picture = Picture("Skins/ContentPanel/Picture");
			string name = Heroes.SelectMany(h => h.heroSkins).First(s => s.skinPath == picture).skinName;
			return Run("click Skins/Option" + Enumerable.Range(0, 3).First(i => Text("Skins/Option" + i + "/Text") == name), "wait 2");
		}
		string quote = Text("Quotes/ContentPanel/Quote").Trim('"');
		return Run("click Quotes/Heroes/" + Heroes.First(h => h.heroQuotes.Any(q => q.quoteName == quote)).heroName, "wait 2");
	}

	protected T Saved<T>(string file) {
		using FileStream stream = File.OpenRead(Path.Combine(dataDir, file));
		return (T)new BinaryFormatter().Deserialize(stream);
	}

	protected void Save(string file, object data) {
		using FileStream stream = File.Create(Path.Combine(dataDir, file));
		new BinaryFormatter().Serialize(stream, data);
	}

	public virtual void Dispose() {
		Engine.Reset();
		server?.Stop();
		Directory.Delete(dataDir, true);
	}
}
