// Stand-in for Unity's runtime services: Time, Application, Screen, QualitySettings, Debug,
// PlayerPrefs (a key/value file under Application.persistentDataPath), Resources (files under
// Resources/ beside the program, plus prefabs the host registers), assets, audio and Animator.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum SystemLanguage { English, Portuguese, Spanish }

	public static partial class Application
	{
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "uatc-data");
	}

	public static partial class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static partial class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static int width = 1280;
		public static int height = 720;
	}

	public enum AnisotropicFiltering { Enable }

	public static partial class QualitySettings
	{
		public static AnisotropicFiltering anisotropicFiltering;
		/// <summary>
		/// Empty here, so the quality level never changes. Unity switches to the level at index.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public static partial class Debug
	{
		/// <summary>Where the game's log lines go; the host prints or collects them.</summary>
		public static Action<string> logger = s => Console.WriteLine(s);
		public static void Log(object message) { logger("" + message); }
		public static void LogError(object message) { logger("Error: " + message); }
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		// Keys and values may hold any character (ZPlayerPrefs shifts them), so each one is written
		// as its code point.
		static string Escape(string s)
		{
			var parts = new string[s.Length];
			for (int i = 0; i < s.Length; i++) parts[i] = ((int)s[i]).ToString();
			return string.Join(",", parts);
		}
		static string Unescape(string s)
		{
			if (s.Length == 0) return s;
			var chars = new List<char>();
			foreach (string p in s.Split(',')) chars.Add((char)int.Parse(p));
			return new string(chars.ToArray());
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			var lines = new List<string>();
			foreach (var kv in Values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public partial class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public partial class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public partial class Sprite : Object
	{
		public Rect rect { get; private set; }
		/// <summary>
		/// pivot and pixelsPerUnit are ignored here. Unity uses both to place and scale the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { rect = rect, name = texture == null ? "" : texture.name };
		}
	}

	public partial class AudioClip : Object
	{
		/// <summary>Length in seconds; the host sets it when it makes the clip.</summary>
		public float length { get; set; }
	}

	public partial class Material : Object
	{
		public readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			foreach (var p in source.properties) properties[p.Key] = p.Value;
		}
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public void SetColor(string property, Color value) { properties[property] = value; }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public void SetTextureOffset(string property, Vector2 value) { properties[property + "_ST"] = value; }
	}

	public static partial class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>The Resources folder; by default the one beside the program.</summary>
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Prefabs and other engine assets are built by the host and registered here.</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) Engine.roots.Remove(go);
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			if (assets.TryGetValue(path, out Object a)) return a;
			string basePath = Path.Combine(folder, path);
			foreach (string ext in new[] { ".xml", ".txt" })
				if (File.Exists(basePath + ext))
					return new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) };
			if (File.Exists(basePath + ".png"))
			{
				byte[] png = File.ReadAllBytes(basePath + ".png");
				int w = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
				int h = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
				return new Texture2D(w, h) { name = Path.GetFileName(path) };
			}
			return null;
		}
		/// <summary>
		/// Nothing is unloaded here, and the returned operation is already complete. Unity frees
		/// unused assets over the following frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progress = 1f }; }
	}

	public partial class AsyncOperation
	{
		public float progress;
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;
		public bool loop;
		public bool mute;
		public bool isPlaying { get; private set; }
		/// <summary>Every clip played, in order (a stand-in record of what was heard).</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void Play() { isPlaying = true; played.Add(clip); }
		/// <summary>
		/// delay is ignored and the clip starts at once. Unity starts it after delay seconds.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { isPlaying = false; time = 0f; }
		/// <summary>The frame runner: a non-looping clip of known length stops once it has played to its end.</summary>
		internal void Advance(float dt)
		{
			if (!isPlaying || loop || clip == null || clip.length <= 0f) return;
			time += dt;
			if (time >= clip.length) Stop();
		}
	}

	public static partial class AudioListener
	{
		public static bool pause;
		public static float volume = 1f;
	}

	public partial class Animator : Behaviour
	{
		/// <summary>Every trigger set, in order; the host plays the clip events that follow.</summary>
		public readonly List<string> triggers = new List<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public static partial class RenderSettings
	{
		public static Color ambientLight = Color.white;
		public static float reflectionIntensity = 1f;
		public static float fogDensity;
	}
}
