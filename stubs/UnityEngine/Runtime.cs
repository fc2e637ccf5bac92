// Engine stand-in: time, input, screen, application, saved preferences, resources, logging and
// the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The length of one frame, set by the host.</summary>
		public static float step = 1f / 30f;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Always the fixed step, unlike Unity, which measures the real time the last frame took;
		/// like Unity, it ignores timeScale.
		/// </summary>
		public static float unscaledDeltaTime { get { return step; } }
		/// <summary>
		/// Returns deltaTime unchanged, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Advance()
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
			// Advances by the fixed step and not by the wall clock, which Unity's
			// realtimeSinceStartup follows.
			realtimeSinceStartup += step;
		}
		internal static void Reset() { timeScale = 1f; deltaTime = 0; time = 0; realtimeSinceStartup = 0; frameCount = 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public enum KeyCode { None, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	/// <summary>Touches, mouse and keys for the coming frame, as the host sets them.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		static readonly bool[] down = new bool[3], held = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool multiTouchEnabled = true;
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetMouseButtonDown(int b) { return down[b]; }
		public static bool GetMouseButton(int b) { return held[b]; }
		public static bool GetMouseButtonUp(int b) { return up[b]; }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		/// <summary>
		/// True only in the frame the key was pressed, just as GetKeyDown is; Unity's GetKey stays
		/// true while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode k) { return keysDown.Contains(k); }
		/// <summary>
		/// Always false in this stub, unlike Unity, which reports the frame in which a key is
		/// released.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) { return false; }

		/// <summary>Sets the first button and the touches for the next frame from one finger.</summary>
		public static void SetFinger(Vector2 position, TouchPhase phase)
		{
			mousePosition = position;
			down[0] = phase == TouchPhase.Began;
			up[0] = phase == TouchPhase.Ended;
			held[0] = phase != TouchPhase.Ended;
			touches = new[] { new Touch { position = position, phase = phase, tapCount = 1 } };
		}
		/// <summary>Sets the touches for the next frame from several fingers in the same phase.</summary>
		public static void SetFingers(Vector2[] positions, TouchPhase phase)
		{
			SetFinger(positions[0], phase);
			touches = positions.Select((p, i) => new Touch { fingerId = i, position = p, phase = phase, tapCount = 1 }).ToArray();
		}
		public static void PressKey(KeyCode k) { keysDown.Add(k); }
		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) { down[i] = false; up[i] = false; }
			keysDown.Clear();
			touches = touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}
		internal static void Clear() { EndFrame(); touches = new Touch[0]; held[0] = false; }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static float dpi = 160f;
		public static int sleepTimeout;
	}

	public enum RuntimePlatform { Android = 11, IPhonePlayer = 8 }
	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage
		{
			// Read from GAME_COUNTRY, not from the operating system's language that Unity reports.
			get { return (Environment.GetEnvironmentVariable("GAME_COUNTRY") ?? "US") == "JP" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		public static int targetFrameRate;
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
		public static void OpenURL(string url) { Engine.Print("url: " + url); }
		/// <summary>
		/// Only prints, unlike Unity, which ends the player.
		/// </summary>
		public static void Quit() { Engine.Print("quit"); }
		/// <summary>The data folder: GAME_DATA_DIR, else ./save.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
	}

	/// <summary>Saved preferences, kept in prefs.txt in the data folder.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "prefs.txt");
				if (values == null || loadedFrom != file)
				{
					values = new Dictionary<string, string>();
					loadedFrom = file;
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
						}
				}
				return values;
			}
		}
		static void Set(string key, string value) { Values[key] = value; Flush(); }
		static void Flush() { File.WriteAllLines(loadedFrom, values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n"))); }
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
		public static int GetInt(string key, int def = 0) { string v = Get(key); int i; return v != null && int.TryParse(v, out i) ? i : def; }
		public static float GetFloat(string key, float def = 0f) { string v = Get(key); float f; return v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : def; }
		public static string GetString(string key, string def = "") { return Get(key) ?? def; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Flush(); }
		public static void DeleteAll() { Values.Clear(); Flush(); }
		/// <summary>
		/// Does nothing, because every Set and Delete already writes the file; Unity writes its
		/// changes on Save or when the application quits.
		/// </summary>
		public static void Save() { }
		/// <summary>Forgets what was read, so the next call reads the file again (a new start of the program).</summary>
		public static void Reload() { values = null; }
	}

	public static class Resources
	{
		/// <summary>The Resources folder beside the program.</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		/// <summary>A text file becomes a TextAsset, an image a Texture2D; other asset types are not loaded.</summary>
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
			if (file == null) return null;
			byte[] bytes = File.ReadAllBytes(file);
			Object o;
			if (type == typeof(Texture2D) || type == typeof(Texture)) { Texture2D tex = new Texture2D(0, 0); tex.LoadImage(bytes); o = tex; }
			else o = new TextAsset(bytes);
			o.name = Path.GetFileName(path);
			return type.IsInstanceOfType(o) ? o : null;
		}
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.Find(type, true); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])Engine.Find(typeof(T), true); }
		/// <summary>
		/// Does nothing and returns void, unlike Unity, which unloads unreferenced assets and
		/// returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Engine.Print("log: " + message); }
		public static void LogWarning(object message) { Engine.Print("log: " + message); }
		public static void LogError(object message) { Engine.Print("log: " + message); }
		public static void LogException(Exception e) { Engine.Report(e); }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value;
		public static int NameToLayer(string name)
		{
			// An unknown name is added and gets a new index, unlike Unity, which returns -1 for a
			// layer that is not defined.
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
		public static string LayerToName(int layer) { return layer < names.Count ? names[layer] : ""; }
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
