// One start of the program on its own data folder, driven by the host's commands, with the
// printed lines kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

	void Start()
	{
		Engine.Reset();
		PlayerPrefs.Reload();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
		Engine.Output = Lines.Add;
		host = Host.Start();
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
