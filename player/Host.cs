// The host's commands: frames at a fixed step, and the taps, clicks, keys and typed text a player
// gives, one command a line. Output is plain lines through Engine.Print.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the game one command at a time. Get an instance from Start; Dispose stops only a server
/// Start launched itself, and leaves GAME_SERVER alone when it was set beforehand.
/// </summary>
public sealed class Host : IDisposable
{
	/// <summary>
	/// Seconds per frame by default, 1/30, so "wait 1" runs 30 frames. It is also what the wait
	/// command uses when no step is given.
	/// </summary>
	const float DefaultStep = 1f / 30f;
	/// <summary>
	/// Set only when Start launched its own server. It stays null when GAME_SERVER was already
	/// given, and then Dispose does nothing.
	/// </summary>
	IDisposable server;

	/// <summary>Reads the settings, starts the server stand-in unless GAME_SERVER names one, and loads the scene Start.</summary>
	public static Host Start()
	{
		Host host = new Host();
		// The data directory defaults to "save" relative to the working directory. It is made
		// absolute and written back, so every later read of GAME_DATA_DIR gets the same full path.
		string data = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
		// CreateDirectory does nothing when the directory already exists.
		Directory.CreateDirectory(data);
		// An empty GAME_COUNTRY counts as unset, the same as a missing one.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_COUNTRY"))) Environment.SetEnvironmentVariable("GAME_COUNTRY", "US");
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
		{
			// Server data goes to GAME_SERVER_DATA if set, else to a "server" folder inside the
			// data directory.
			GameServerStub.GameServer server = GameServerStub.GameServer.Start(Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(data, "server"));
			host.server = server;
			// This is set before SceneTable.Register and the first LoadScene run, so from then on
			// GAME_SERVER holds this server's Url.
			Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
		}
		// Every frame advances by this step, except while Wait swaps in its own.
		Time.step = DefaultStep;
		SceneTable.Register();
		Engine.LoadScene("Start", false);
		return host;
	}

	public void Dispose()
	{
		if (server == null) return;
		server.Dispose();
		// Removing the variable undoes what Start set, so a later Start sees it empty and launches
		// a fresh server.
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
	}

	/// <summary>
	/// Zero or a negative n runs no frames.
	/// </summary>
	public void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	/// <summary>
	/// Runs round(seconds / step) frames, at least one, then restores the previous step. For
	/// example, "wait 1" at 1/30 gives 30 frames, and "wait 0.01" gives round(0.3) = 0, which is
	/// raised to 1.
	/// </summary>
	public void Wait(float seconds, float step = DefaultStep)
	{
		float old = Time.step;
		Time.step = step;
		Frames(Math.Max(1, (int)Math.Round(seconds / step)));
		Time.step = old;
	}

	/// <summary>Runs one command; false after quit.</summary>
	public bool Execute(string line)
	{
		// Splitting on any whitespace with empty entries dropped makes runs of spaces or tabs
		// count as one separator.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # are skipped and still return true, so the run goes
		// on.
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		try
		{
			switch (w[0])
			{
				case "wait": Wait(F(w[1]), w.Length > 2 ? F(w[2]) : DefaultStep); break;
				case "frames": Frames(int.Parse(w[1])); break;
				case "click": Click(w[1]); break;
				// A tap is a touch whose start equals its end over zero seconds, so Touch makes no
				// move steps: only Began, then Ended.
				case "tap": Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[1]), F(w[2])), 0f); break;
				// Takes drag x1 y1 x2 y2 with an optional duration in seconds, which defaults to
				// 0.3.
				case "drag": Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), w.Length > 5 ? F(w[5]) : 0.3f); break;
				case "pinch": Pinch(new Vector2(F(w[1]), F(w[2])), F(w[3]), F(w[4]), w.Length > 5 ? F(w[5]) : 0.3f); break;
				// The text is everything after the path, taken from a split into at most three
				// parts so its inner spaces survive. "type name Tom Cat" gives path "name" and
				// text "Tom Cat"; with no text it is "".
				case "type": Type(w[1], line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries).Skip(2).FirstOrDefault() ?? ""); break;
				// The key must be spelled as a KeyCode member. An unknown name makes Enum.Parse
				// throw ArgumentException, which is reported as a bad command.
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Frames(1); break;
				// Words after the method name are rejoined with single spaces into one argument.
				// With none, Send sends no argument at all.
				case "send": Send(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
				case "show": Show(w.Length > 1 ? w[1] : null); break;
				case "scene": Engine.Print("scene: " + Application.loadedLevelName); break;
				case "pause": Engine.SendToAll("OnApplicationPause", true, true); break;
				// Only resume also runs a frame after broadcasting.
				case "resume": Engine.SendToAll("OnApplicationPause", false, true); Frames(1); break;
				// This is the only command that returns false and so ends the run.
				case "quit": Engine.SendToAll("OnApplicationQuit", null, false); return false;
				default: Engine.Print("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			// Reached for a missing word, an unparsable number or an unknown enum name. Exceptions
			// of other types pass on to the caller.
			Engine.Print("bad command: " + line.Trim());
		}
		return true;
	}

	/// <summary>
	/// Invariant culture makes a dot the decimal separator whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	GameObject Find(string path)
	{
		// Prints "not found" and returns null for a missing object, so each command only checks
		// for null.
		GameObject go = Engine.FindByPath(path, false);
		if (go == null) Engine.Print("not found: " + path);
		return go;
	}

	/// <summary>The press, release and click a tap on the widget gives, then a frame.</summary>
	void Click(string path)
	{
		GameObject go = Find(path);
		if (go == null) return;
		Collider collider = go.GetComponent<Collider>();
		// A disabled collider stops the click and nothing is sent, though a frame still runs. An
		// object with no collider at all is clicked anyway.
		if (collider != null && !collider.enabled) { Engine.Print("not clickable: " + path); Frames(1); return; }
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		// The object is tested again because a handler of the previous message may have destroyed
		// it.
		if (go) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (go) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Frames(1);
	}

	/// <summary>A finger down at from, moved to to over the given time, then up; one frame each step.</summary>
	void Touch(Vector2 from, Vector2 to, float seconds)
	{
		Input.SetFinger(from, TouchPhase.Began);
		Frames(1);
		// Sets the number of move frames. 0.3 s at 1/30 gives 9; zero seconds gives 0, so the loop
		// body and its division by steps never run.
		int steps = Math.Max(0, (int)Math.Round(seconds / Time.step));
		Vector2 last = from;
		for (int i = 1; i <= steps; i++)
		{
			// On the last step i/steps is exactly 1, so the finger ends on to.
			Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
			Input.SetFinger(p, TouchPhase.Moved);
			// The delta is the movement since the previous point and is written after SetFinger
			// places the finger.
			Input.touches[0].deltaPosition = p - last;
			last = p;
			Frames(1);
		}
		Input.SetFinger(to, TouchPhase.Ended);
		Frames(1);
	}

	/// <summary>Two fingers either side of the centre, moved from one distance apart to the other, then up.</summary>
	void Pinch(Vector2 centre, float from, float to, float seconds)
	{
		// At least one step, even for zero seconds, because steps is the divisor below.
		int steps = Math.Max(1, (int)Math.Round(seconds / Time.step));
		// Runs steps + 2 frames: i = 0 is Began at the from distance, 1 to steps are Moved, and
		// one more is Ended at the to distance. At 0.3 s and 1/30 that is 11 frames.
		for (int i = 0; i <= steps + 1; i++)
		{
			// Gives the finger distance. From 100 to 200 over 9 steps, i = 3 gives 100 + 100·3/9 ≈
			// 133, and every i past steps stays at 200.
			float d = from + (to - from) * Math.Min(i, steps) / steps;
			TouchPhase phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
			// The two fingers sit on one horizontal line, each half the distance from the centre.
			Input.SetFingers(new[] { centre - new Vector2(d / 2, 0), centre + new Vector2(d / 2, 0) }, phase);
			Frames(1);
		}
	}

	void Type(string path, string text)
	{
		GameObject go = Find(path);
		if (go == null) return;
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) { Engine.Print("no input: " + path); return; }
		// The text is written straight to the input and its label, without key events, then a
		// frame runs.
		input.text = text;
		if (input.label != null) input.label.text = text;
		Frames(1);
	}

	/// <summary>SendMessage with the argument turned into the type the receiving method takes.</summary>
	void Send(string path, string method, string arg)
	{
		GameObject go = Find(path);
		if (go == null) return;
		// With no argument the method is sent bare. RequireReceiver makes Unity log an error when
		// no component has the method.
		if (arg == null) { go.SendMessage(method, SendMessageOptions.RequireReceiver); Frames(1); return; }
		// The value stays the raw string when no component declares a one-parameter method of that
		// name.
		object value = arg;
		// Searches each component, then its base classes, private methods included, for the first
		// one-parameter method with this name. Its parameter type decides the conversion: "send
		// Cat SetLevel 3" to an int parameter sends 3 as an int, and an enum parameter takes a
		// member name.
		foreach (Component c in go.GetComponents<Component>())
			for (System.Type t = c.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
				if (m == null) continue;
				System.Type p = m.GetParameters()[0].ParameterType;
				// A badly formatted number throws FormatException and is reported as a bad
				// command.
				value = p.IsEnum ? Enum.Parse(p, arg) : Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
				// The goto leaves both loops at once on the first match; later matches are never
				// looked at.
				goto found;
			}
		found:
		go.SendMessage(method, value, SendMessageOptions.RequireReceiver);
		Frames(1);
	}

	/// <summary>The active objects under the path (or every root), with label texts, sprite names, open windows, cameras and playing sounds.</summary>
	void Show(string path)
	{
		// Without a path only active roots are listed. With a path the found object is the single
		// root; a missing one prints "not found" and is skipped by the null check below.
		List<GameObject> roots = path == null ? Engine.Roots().Where(r => r.activeSelf).ToList() : new List<GameObject> { Find(path) };
		foreach (GameObject root in roots) if (root != null) Show(root.transform, 0);
	}

	void Show(Transform t, int depth)
	{
		// Children are reached only through their parent, so an inactive object hides its whole
		// subtree.
		if (!t.gameObject.activeSelf) return;
		// Indents two spaces per level of depth.
		StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
		foreach (Component c in t.GetComponents<Component>())
		{
			// Newlines in label text are escaped so each object stays on one output line. The
			// else-if chain adds at most one of these tags per component.
			if (c is UILabel) line.Append(" \"").Append(((UILabel)c).text.Replace("\n", "\\n")).Append('"');
			else if (c is UISprite && ((UISprite)c).spriteName != "") line.Append(" [").Append(((UISprite)c).spriteName).Append(']');
			else if (c is UIInput) line.Append(" <").Append(((UIInput)c).text).Append('>');
			else if (c is Camera) line.Append(' ').Append(t.localPosition).Append(" size ").Append(((Camera)c).orthographicSize.ToString("0.##", CultureInfo.InvariantCulture));
			else if (c is AudioSource && ((AudioSource)c).isPlaying) line.Append(" (playing)");
			// Without binding flags, GetField and GetProperty see only public members. So only a
			// public openFlag that is true adds "(open)", and a component may have none.
			FieldInfo field = c.GetType().GetField("openFlag");
			PropertyInfo property = c.GetType().GetProperty("openFlag");
			object open = field != null ? field.GetValue(c) : property != null ? property.GetValue(c) : null;
			if (open is bool && (bool)open) line.Append(" (open)");
		}
		Engine.Print(line.ToString());
		// Visits children in transform order, one level deeper.
		foreach (Transform child in t) Show(child, depth + 1);
	}
}
