/*
 * Resolves the install folder, the two executables beside it, a per-user application data folder
 * and a temp download folder. Each path is worked out on first read and then reused from its
 * backing field. Reading DownloadDir also creates that folder. ClearDownloadDir deletes its files
 * one at a time, writing any failure to the console and going on.
 */
using System;
using System.IO;
using System.Reflection;
using VelmeLio.Utils;

namespace VelmeLio
{
	public static class AppPaths
	{
		private const string CheckerFileName = "VelmeLioUpdateChecker.exe";

		private const string AppFileName = "VelmeLio.exe";

		/// <summary>
		/// The backing fields below hold each path once read; null or empty means it has not been
		/// computed yet.
		/// </summary>
		private static string AppDir;

		private static string AppPath;

		private static string CheckerPath;

		private static string DownloadPath;

		private static string AppDataPath;

		public static string Dir
		{
			get
			{
				if (string.IsNullOrEmpty(AppDir))
				{
					AppDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				}
				return AppDir;
			}
		}

		public static string App
		{
			get
			{
				if (string.IsNullOrEmpty(AppPath))
				{
					AppPath = Path.Combine(Dir, AppFileName);
				}
				return AppPath;
			}
		}

		public static string UpdateChecker
		{
			get
			{
				if (string.IsNullOrEmpty(CheckerPath))
				{
					CheckerPath = Path.Combine(Dir, CheckerFileName);
				}
				return CheckerPath;
			}
		}

		public static string DownloadDir
		{
			get
			{
				if (string.IsNullOrEmpty(DownloadPath))
				{
					// Plain concatenation, so the name is appended straight after the trailing
					// separator that GetTempPath returns.
					DownloadPath = Path.GetTempPath() + Settings.AppName;
					Helpers.CreateDirectory(DownloadPath);
				}
				return DownloadPath;
			}
		}

		public static string AppData
		{
			get
			{
				if (string.IsNullOrEmpty(AppDataPath))
				{
					AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Settings.AppName);
				}
				return AppDataPath;
			}
		}

		public static void ClearDownloadDir()
		{
			// Only top-level files are removed; subfolders are left in place.
			foreach (string path in Directory.GetFiles(DownloadDir))
			{
				try
				{
					File.Delete(path);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
				}
			}
		}
	}
}
