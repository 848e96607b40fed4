// Replacement for SmartLocalization's LanguageManager: reads the language file of the code it is
// given (Resources/Localization/<code>.txt, one key=value a line) and answers GetTextValue from it.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization {
	public class LanguageManager {
		public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
		public event ChangeLanguageEventHandler OnChangeLanguage;

		static LanguageManager instance;
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance => instance ??= new LanguageManager();
		public static bool HasInstance => instance != null;

		static LanguageManager() {
			Engine.Resetting += () => instance = null;
		}

		public void ChangeLanguage(string languageCode) {
			texts.Clear();
			foreach (string line in File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".txt"))) {
				int eq = line.IndexOf('=');
				if (eq > 0) texts[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
			OnChangeLanguage?.Invoke(this);
		}

		public string GetTextValue(string key) => texts.TryGetValue(key, out string value) ? value : null;
	}
}
