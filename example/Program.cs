// The start: plays the engine's part. It registers the scene builders, loads scene 0, then reads the
// player's commands from standard input, one a line, and runs frames of game time.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game {

	public static void Start() {
		Engine.Reset();
		Engine.Scenes[0] = Scenes.ControllerScene;
		Engine.Scenes[1] = Scenes.ProfileScene;
		Engine.Scenes[2] = Scenes.MenuScene;
		Engine.Scenes[3] = Scenes.HeroesScene;
		Engine.Scenes[4] = Scenes.SkinsScene;
		Engine.Scenes[5] = Scenes.QuotesScene;
		Engine.Load(0);
	}

	/// <summary>Runs one command and answers what was printed while it ran.</summary>
	public static string Run(string line) {
		int from = Engine.Log.Count;
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string command = words.Length > 0 ? words[0] : "";
		string arg = words.Length > 1 ? words[1] : "";
		switch (command) {
		case "look":
			Engine.Print(Engine.Look() + (AndroidDialog.Shown != null ? "open " + AndroidDialog.Shown : ""));
			break;
		case "wait":
			Engine.Wait(double.Parse(arg, CultureInfo.InvariantCulture));
			break;
		case "click":
		case "type":
			GameObject target = Engine.Find(arg);
			if (target == null) Engine.Print("no such object: " + arg);
			else if (command == "click") Engine.Click(target);
			else Engine.Type(target, words.Length > 2 ? words[2] : "");
			break;
		case "key":
			Engine.Key(Enum.Parse<KeyCode>(arg, true));
			break;
		case "answer":
			AndroidDialog.Answer(arg == "yes");
			Engine.Frame();
			break;
		case "quit":
		case "":
			break;
		default:
			Engine.Print("commands: look, click PATH, type PATH TEXT, wait SECONDS, key Escape, answer yes|no, quit");
			break;
		}
		return string.Join("\n", Engine.Log.Skip(from));
	}

	public static void Main() {
		Start();
		for (string line; !Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit";) Run(line);
	}
}
