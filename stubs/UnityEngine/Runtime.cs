// Stand-in for the game engine's runtime classes (UnityEngine): not the engine itself. Values,
// assets, sound, animation, settings and the application, with only the members the game calls.
using System.Globalization;
using System.Text;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public record struct Color(float r, float g, float b, float a) {
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);
	}

	public enum KeyCode {
		Escape = 27
	}

	public static class Time {
		/// <summary>Every frame lasts 1/60 s.</summary>
		public static float deltaTime => 1f / 60f;
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return Engine.keyDown == key;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("warning: " + message);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen {
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public class Camera : Behaviour {
		public float aspect = 16f / 9f;

		/// <summary>
		/// Any Camera in the scene counts here, unlike Unity, which returns the first enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(); }
		}
	}

	/// <summary>Settings kept for the run.</summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key) {
			return values.TryGetValue(key, out string value) ? value : string.Empty;
		}

		public static void SetString(string key, string value) {
			values[key] = value;
		}

		/// <summary>
		/// Save does nothing in this stub, unlike Unity, which writes the prefs to storage.
		/// </summary>
		public static void Save() {
		}
	}

	public static class Application {
		public static int loadedLevel => Engine.loadedLevel;

		public static void LoadLevel(int index) {
			Engine.LoadLevel(index);
		}

		public static void LoadLevel(string name) {
			Engine.LoadLevel(name);
		}

		/// <summary>
		/// This stub only prints the address, unlike Unity, which hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) {
			Console.WriteLine("open: " + url);
		}

		public static void Quit() {
			Console.WriteLine("quit");
			Engine.QuitRequested = true;
		}
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class TextAsset : Object {
		public byte[] bytes;
		public string text => Encoding.UTF8.GetString(bytes);
	}

	/// <summary>Loads from the Resources folder beside the program: .png for a Sprite, .wav for an
	/// AudioClip, any file for a TextAsset; null when there is none.</summary>
	public static class Resources {
		public static Object Load(string path, Type systemTypeInstance) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (systemTypeInstance == typeof(Sprite))
				return File.Exists(file + ".png") ? new Sprite { name = path } : null;
			if (systemTypeInstance == typeof(AudioClip))
				return File.Exists(file + ".wav") ? new AudioClip { name = path } : null;
			string folder = Path.GetDirectoryName(file);
			string found = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file)) : null;
			return found == null ? null : new TextAsset { name = path, bytes = File.ReadAllBytes(found) };
		}
	}

	/// <summary>Prints what it plays: "sound: clip volume".</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;

		public void Play() {
			PlayOneShot(clip);
		}

		/// <summary>
		/// Stop does nothing in this stub, unlike Unity, which halts the clip that is playing.
		/// </summary>
		public void Stop() {
		}

		public void PlayOneShot(AudioClip oneShot) {
			Console.WriteLine("sound: " + oneShot?.name + " " + volume.ToString("0.##", CultureInfo.InvariantCulture));
		}
	}

	public class Animation : Behaviour {
	}

	/// <summary>Bool parameters, and one clip: events (seconds, message) sent with SendMessage as the
	/// enabled animator's time passes, held while the object's Animation is disabled.</summary>
	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		List<(float at, string message)> events = new List<(float at, string message)>();
		float clipTime;

		public void SetBool(string name, bool value) {
			bools[name] = value;
		}

		public bool GetBool(string name) {
			return bools.TryGetValue(name, out bool value) && value;
		}

		public void AddEvent(float at, string message) {
			events.Add((at, message));
		}

		internal void Advance(float deltaTime) {
			Animation clipAnimation = GetComponent<Animation>();
			if (destroyed || !enabled || !gameObject.activeInHierarchy || (clipAnimation != null && !clipAnimation.enabled))
				return;
			float before = clipTime;
			clipTime += deltaTime;
			foreach ((float at, string message) in events) {
				// The event's time, less a margin for the sum of frame times.
				if (before < at - 1e-4f && at - 1e-4f <= clipTime)
					gameObject.SendMessage(message);
			}
		}

		protected internal override void OnCloned() {
			bools = new Dictionary<string, bool>(bools);
			clipTime = 0f;
		}
	}

	public class WaitForSeconds {
		public readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
