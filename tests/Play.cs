// One start of the program on its own data folder, driven by the host's commands, with the
// printed lines kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
	public readonly List<string> Lines = new List<string>();
	public readonly string Dir;
	Host host;

	public Play(string dir = null)
	{
		Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Start();
	}

	/// <summary>A start on a new data folder whose server stand-in holds these settings.</summary>
	public static Play WithServerSettings(string json)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "server"));
		File.WriteAllText(Path.Combine(dir, "server", "settings.json"), json);
		return new Play(dir);
	}

	void Start()
	{
		ResetStatics();
		Engine.Reset();
		PlayerPrefs.Reload();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
		Engine.Output = Lines.Add;
		host = Host.Start();
	}

	/// <summary>Quits and starts the program again on the same data folder.</summary>
	public void Restart()
	{
		Dispose();
		Start();
	}

	static Dictionary<FieldInfo, object> initial;

	/// <summary>A new process starts with the game's statics as their initializers set them: their first values are kept, and put back (copied) at each start.</summary>
	static void ResetStatics()
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(SaveData).Assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition || t.Namespace == "UnityEngine" || t.Namespace == "GameServerStub") continue;
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral) initial[f] = Copy(f.GetValue(null));
			}
		}
		foreach (KeyValuePair<FieldInfo, object> p in initial)
		{
			object now = p.Key.GetValue(null);
			if (!p.Key.IsInitOnly) p.Key.SetValue(null, Copy(p.Value));
			else if (now is Array) Array.Copy((Array)p.Value, (Array)now, ((Array)now).Length);
			else if (now is IList) { ((IList)now).Clear(); foreach (object o in (IList)p.Value) ((IList)now).Add(o); }
			else if (now is IDictionary) { ((IDictionary)now).Clear(); foreach (DictionaryEntry e in (IDictionary)p.Value) ((IDictionary)now).Add(e.Key, e.Value); }
		}
	}

	static object Copy(object v)
	{
		if (v is Array) return ((Array)v).Clone();
		if (v is IList || v is IDictionary) return Activator.CreateInstance(v.GetType(), v);
		return v;
	}

	/// <summary>From Title through mode select to stage select, as a player taps.</summary>
	public List<string> ToStageSelect()
	{
		return Run("click StartButton", "wait 0.5", "click stageButton", "wait 1");
	}

	/// <summary>Runs the commands, one a line, and returns the lines they printed.</summary>
	public List<string> Run(params string[] commands)
	{
		int from = Lines.Count;
		foreach (string c in commands) host.Execute(c);
		return Lines.Skip(from).ToList();
	}

	public void Dispose()
	{
		host.Execute("quit");
		host.Dispose();
		Engine.Output = Console.WriteLine;
	}
}
