using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace VelmeLio.Utils
{
	public static class Helpers
	{
		public static bool CreateDirectory(string path)
		{
			try
			{
				Directory.CreateDirectory(path);
				return true;
			}
			catch (IOException) { }
			catch (UnauthorizedAccessException) { }
			return false;
		}

		public static void OpenBrowser(string url)
		{
			try
			{
				Process.Start(url);
			}
			catch (Win32Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
	}
}
