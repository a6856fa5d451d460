// Stands in for a real program's installer: notes its own file name and arguments in
// installed.log in the temp folder, then exits as a successful install would.
using System;
using System.IO;

namespace StubInstaller
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			var name = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
			var line = name + " " + string.Join(" ", args) + Environment.NewLine;
			var log = Path.Combine(Path.GetTempPath(), "installed.log");
			for (var attempt = 0; ; attempt++)
			{
				try
				{
					File.AppendAllText(log, line);
					return 0;
				}
				catch (IOException) when (attempt < 20)
				{
					System.Threading.Thread.Sleep(50);
				}
			}
		}
	}
}
