// The start: a console host that does the engine's part for the game's scripts. It registers the
// scenes, then reads commands, one a line, from the file named as its argument or from standard
// input, and prints the game's status after each.
using System;
using System.IO;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string str_prefs = null;
			string str_script = null;
			for( int i = 0; i < args.Length; i++ )
			{
				if( args[i] == "--prefs" && i + 1 < args.Length )
					str_prefs = args[++i];
				else
					str_script = args[i];
			}

			GameHost host = new GameHost(str_prefs);
			TextReader reader = str_script != null ? new StreamReader(str_script) : Console.In;

			string line;
			while( (line = reader.ReadLine()) != null )
			{
				line = line.Trim();
				if( line.Length == 0 || line.StartsWith("#") )
					continue;

				Console.WriteLine("> " + line);
				Console.WriteLine(host.Run(line));
			}
			return 0;
		}
	}
}
