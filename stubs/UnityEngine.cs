// Stand-in for the Unity engine (UnityEngine): a plain stand-in, not Unity. GameObjects in a
// hierarchy with components, the messages Awake, Start, LateUpdate and OnDestroy, coroutines on
// game time, scenes made by builders registered by number, and the few types the scripts use.
// Engine is the stand-in's own handle: the example drives frames, clicks, keys and looks through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other && this == other;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// This destroys at once, and for a component it destroys the whole GameObject. Unity
		/// defers destruction to the end of the frame and removes only the component given.
		/// </summary>
		public static void Destroy(Object o) => Engine.Destroy(o is Component c ? c.gameObject : (GameObject)o);
		public static void DontDestroyOnLoad(Object o) => (o is Component c ? c.gameObject : (GameObject)o).keep = true;

		/// <summary>
		/// Components are copied with MemberwiseClone, so reference fields, lists included, still
		/// point at the original's objects. Unity makes new copies of serialized fields and remaps
		/// references inside the copied hierarchy.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			GameObject copy = Engine.Clone(original as GameObject ?? (original as Component).gameObject, parent);
			if (!Engine.building && copy.activeInHierarchy) Engine.Awaken(copy);
			return original is GameObject ? copy as T : copy.components.OfType<T>().First();
		}
	}

	public sealed class GameObject : Object {
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep, asset, awoken;

		public GameObject(string name, Transform parent = null) {
			this.name = name;
			transform = AddComponent<Transform>();
			transform.SetParent(parent);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			if (value && activeInHierarchy && !Engine.building) Engine.Awaken(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this, name = name };
			components.Add(c);
			if (awoken && c is MonoBehaviour b) Engine.Wake(b);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		internal Component Copy() => (Component)MemberwiseClone();

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var found = new List<T>();
			void Walk(GameObject go) {
				if (!includeInactive && !go.activeInHierarchy) return;
				found.AddRange(go.components.OfType<T>());
				foreach (Transform child in go.transform.children) Walk(child.gameObject);
			}
			Walk(gameObject);
			return found.ToArray();
		}
	}

	public class Transform : Component {
		public Transform parent;
		internal readonly List<Transform> children = new List<Transform>();

		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			var r = new Engine.Routine { owner = this, body = routine };
			Engine.routines.Add(r);
			r.Step();
			return new Coroutine();
		}
		public static void print(object message) => Debug.Log(message);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored: AddComponent here adds no required component, unlike Unity, which
		/// adds it.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Nothing is drawn here, so a routine waiting for the end of the frame goes on at the next step.</summary>
	public class WaitForEndOfFrame { }

	public static class Engine {
		public const double FrameTime = 0.05;
		public static double time;
		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		public static readonly List<string> Log = new List<string>();
		public static bool QuitRequested;
		public static event Action Resetting;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<WWW> requests = new List<WWW>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		internal static bool building;
		internal static int? pendingScene;
		internal static KeyCode keyDown;
		static long frame;

		internal class Routine {
			internal MonoBehaviour owner;
			internal IEnumerator body;
			internal object wait;
			internal double until;
			internal bool done;

			internal bool Ready() => wait switch {
				WWW w => w.isDone,
				WaitForSeconds _ => time >= until - 1e-6,
				_ => true
			};

			internal void Step() {
				Guard(() => {
					if (!body.MoveNext()) { done = true; return; }
					wait = body.Current;
					if (wait is WaitForSeconds s) until = time + s.seconds;
				});
				done |= !owner;
			}
		}

		public static void Reset() {
			foreach (Object o in objects.SelectMany(go => go.components.Prepend<Object>(go))) o.destroyed = true;
			objects.Clear(); routines.Clear(); requests.Clear(); toStart.Clear(); Scenes.Clear(); Log.Clear();
			time = 0; frame = 0; pendingScene = null; QuitRequested = false; keyDown = KeyCode.None;
			Resetting?.Invoke();
		}

		public static void Print(string line) {
			Log.Add(line);
			Console.WriteLine(line);
		}

		static void Guard(Action action) {
			try { action(); }
			catch (Exception e) { Print("Exception: " + (e is TargetInvocationException t ? t.InnerException : e)); }
		}

		static void Send(Component c, string message) {
			MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
			if (m != null) Guard(() => m.Invoke(c, null));
		}

		internal static void Wake(MonoBehaviour b) {
			Send(b, "Awake");
			toStart.Add(b);
		}

		internal static void Awaken(GameObject go) {
			if (go.destroyed || go.asset) return;
			if (!go.awoken) {
				go.awoken = true;
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Wake(b);
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) Awaken(child.gameObject);
		}

		static void RunStarts() {
			while (toStart.Count > 0) {
				MonoBehaviour b = toStart[0];
				toStart.RemoveAt(0);
				if (b && b.enabled) Send(b, "Start");
			}
		}

		internal static GameObject Clone(GameObject original, Transform parent) {
			var copy = new GameObject(original.name + "(Clone)", parent) { activeSelf = original.activeSelf };
			foreach (Component c in original.components.Where(c => !(c is Transform))) {
				Component clone = c.Copy();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children.ToList()) Clone(child.gameObject, copy.transform).name = child.gameObject.name;
			return copy;
		}

		internal static void Destroy(GameObject go) {
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
			foreach (Component c in go.components.ToList()) Send(c, "OnDestroy");
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			go.transform.SetParent(null);
		}

		/// <summary>Marks an object as an asset (a prefab): it is kept out of the scene and only copied.</summary>
		public static GameObject Asset(GameObject go) {
			go.asset = true;
			return go;
		}

		/// <summary>Loads scene n now: the builder makes its objects, then they get Awake, then Start.</summary>
		public static void Load(int n) {
			pendingScene = null;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Destroy(go);
			int before = objects.Count;
			building = true;
			try { Scenes[n](); } finally { building = false; }
			foreach (GameObject go in objects.Skip(before).Where(o => o.transform.parent == null).ToList())
				if (go.activeSelf) Awaken(go);
			RunStarts();
		}

		public static void Frame() {
			frame++;
			time = frame * FrameTime;
			RunStarts();
			foreach (Routine r in routines.ToList()) {
				if (!r.owner) r.done = true;
				else if (!r.done && r.Ready()) r.Step();
			}
			routines.RemoveAll(r => r.done);
			// Only LateUpdate is sent each frame; unlike in Unity, Update and FixedUpdate are
			// never called.
			foreach (GameObject go in objects.ToList())
				if (!go.destroyed && !go.asset && go.activeInHierarchy)
					foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
						if (b.enabled && !go.destroyed) Send(b, "LateUpdate");
			keyDown = KeyCode.None;
			// Requests in flight get up to 200 ms of real time a frame.
			System.Threading.Tasks.Task.WaitAll(requests.Select(r => r.task).ToArray(), 200);
			requests.RemoveAll(r => r.isDone);
			if (pendingScene.HasValue) Load(pendingScene.Value);
		}

		public static void Wait(double seconds) {
			double end = time + seconds;
			while (time < end - 1e-6 && !QuitRequested) Frame();
		}

		public static void Key(KeyCode key) {
			keyDown = key;
			Frame();
		}

		/// <summary>A click reaches every click handler of an active object whose behaviour is enabled.</summary>
		public static void Click(GameObject go) {
			if (go.activeInHierarchy)
				foreach (var h in go.components.OfType<EventSystems.IPointerClickHandler>().ToList())
					if (((Behaviour)h).enabled) Guard(() => h.OnPointerClick(new EventSystems.PointerEventData()));
			Frame();
		}

		public static void Type(GameObject go, string text) {
			var field = go.GetComponent<UI.InputField>();
			if (go.activeInHierarchy && field != null && field.interactable) field.text = text;
			Frame();
		}

		static IEnumerable<(string path, GameObject go)> Walk(IEnumerable<GameObject> level, string prefix) {
			var list = level.ToList();
			foreach (GameObject go in list) {
				int same = list.Count(o => o.name == go.name);
				string path = prefix + go.name + (same > 1 ? "[" + list.Where(o => o.name == go.name).ToList().IndexOf(go) + "]" : "");
				yield return (path, go);
				foreach (var inner in Walk(go.transform.children.Select(t => t.gameObject), path + "/")) yield return inner;
			}
		}

		static IEnumerable<(string path, GameObject go)> All() => Walk(objects.Where(o => o.transform.parent == null && !o.asset), "");

		public static GameObject Find(string path) => All().FirstOrDefault(p => p.path == path).go;

		/// <summary>Each active object by path, with what its enabled components show.</summary>
		public static string Look() {
			var sb = new StringBuilder();
			foreach (var (path, go) in All()) {
				if (!go.activeInHierarchy) continue;
				sb.Append(path);
				foreach (Behaviour b in go.components.OfType<Behaviour>().Where(b => b.enabled)) {
					switch (b) {
					case UI.Text t: sb.Append(" text=\"" + t.text + "\""); break;
					case UI.InputField f: sb.Append(" input=\"" + f.text + "\"" + (f.interactable ? "" : " locked")); break;
					case UI.Button btn: sb.Append(btn.interactable ? " button" : " button(off)"); break;
					case UI.Image i:
						if (i.sprite) sb.Append(" image=" + i.sprite.name);
						if (i.color != Color.white) sb.Append(" color=" + i.color);
						if (i.fillAmount < 1) sb.Append(" fill=" + i.fillAmount.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
						break;
					}
				}
				sb.AppendLine();
			}
			return sb.ToString();
		}
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) => Engine.keyDown == key;
	}

	public static class Debug {
		public static void Log(object message) => Engine.Print("" + message);
	}

	public static class Screen {
		/// <summary>
		/// The size is fixed at 720 by 1280, unlike Unity, which reports the real screen or window.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, IPhonePlayer }

	public enum SystemLanguage { English, Turkish, French, Spanish, Unknown }

	public static class Application {
		/// <summary>
		/// Settable here and Android by default; in Unity it is read-only and gives the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "quizgame");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		/// <summary>The language of LANG, as tr_TR.UTF-8.</summary>
		public static SystemLanguage systemLanguage {
			get {
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				switch (lang.Length >= 2 ? lang.Substring(0, 2) : lang) {
				case "en": return SystemLanguage.English;
				case "tr": return SystemLanguage.Turkish;
				case "fr": return SystemLanguage.French;
				case "es": return SystemLanguage.Spanish;
				default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void Quit() {
			Engine.Print("application: quit");
			Engine.QuitRequested = true;
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object o) => o is Color c && this == c;
		public override int GetHashCode() => (r, g, b, a).GetHashCode();
		/// <summary>
		/// Prints #RRGGBB from the rounded bytes and drops alpha, so white prints as #FFFFFF. Unity
		/// prints RGBA(r, g, b, a) with floats.
		/// </summary>
		public override string ToString() { Color32 c = this; return $"#{c.r:X2}{c.g:X2}{c.b:X2}"; }
	}

	public struct Color32 {
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public static implicit operator Color32(Color c) => new Color32((byte)Math.Round(c.r * 255), (byte)Math.Round(c.g * 255), (byte)Math.Round(c.b * 255), (byte)Math.Round(c.a * 255));
	}

	public enum TextureFormat { RGB24 }

	/// <summary>A blank picture: its pixels exist only once they are set.</summary>
	public class Texture2D : Object {
		public readonly int width, height;
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		/// <summary>
		/// Always returns a zero-filled block, whatever SetPixels stored. ReadPixels and Apply do
		/// nothing, while Unity reads the screen and uploads the pixels.
		/// </summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) => new Color[blockWidth * blockHeight];
		public void SetPixels(Color[] colors) { pixels = colors; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect, textureRect;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite { texture = texture, rect = rect, textureRect = rect, name = texture.name };
		/// <summary>A blank sprite of the given name, as the stand-in's placeholder art.</summary>
		public static Sprite Blank(string name) => Create(new Texture2D(256, 256) { name = name }, new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
	}

	public static class Resources {
		/// <summary>Finds a picture under the output's Resources folder by path without extension.</summary>
		public static Object Load(string path) {
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".png").FirstOrDefault() : null;
			if (file == null) return null;
			byte[] png = File.ReadAllBytes(file);
			int Int(int at) => (png[at] << 24) | (png[at + 1] << 16) | (png[at + 2] << 8) | png[at + 3];
			return new Texture2D(Int(16), Int(20)) { name = Path.GetFileName(path) };
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public void Play() => Engine.Print("audio: play");
		public void Stop() => Engine.Print("audio: stop");
		public void PlayOneShot(AudioClip clip, float volumeScale) => Engine.Print("audio: " + clip?.name);
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		event UnityAction calls;
		public void AddListener(UnityAction call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData { }

	public interface IPointerClickHandler {
		void OnPointerClick(PointerEventData eventData);
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
		float fill = 1f;
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
	}

	public class Text : Behaviour {
		public string text = "";
	}

	public class InputField : Behaviour {
		public string text = "";
		public bool interactable = true;
	}

	public class Button : Behaviour, EventSystems.IPointerClickHandler {
		public class ButtonClickedEvent : Events.UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(EventSystems.PointerEventData eventData) {
			if (interactable) onClick.Invoke();
		}
	}
}
