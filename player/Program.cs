// The host example: it plays the engine's part for the game's scripts. It loads the scene
// `Start`, then runs frames and the typed commands read from standard input (or from the file
// named as the first argument), one a line.
using System;
using System.IO;

static class Program
{
	static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		using (Host host = Host.Start())
		{
			string line;
			while ((line = input.ReadLine()) != null)
				if (!host.Execute(line)) break;
		}
		return 0;
	}
}
