// Replaces the SeldeRel web service: command line of the replacement.
using System;
using System.Collections.Generic;
using System.Threading;

namespace SeldeRelWS
{
	/// <summary>
	/// SeldeRelWS.exe --port N --user name:password (repeatable) --version X --update DIR
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8731;
			string version = "1.0.0.0", updateDir = null;
			List<string> users = new List<string>();
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[i + 1]); break;
					case "--user": users.Add(args[i + 1]); break;
					case "--version": version = args[i + 1]; break;
					case "--update": updateDir = args[i + 1]; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return;
				}
			}
			Service service = Service.Start(port, version, updateDir, users.ToArray());
			Console.WriteLine("SeldeRelWS listening on " + service.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
