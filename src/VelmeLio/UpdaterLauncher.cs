using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace VelmeLio
{
	public class UpdaterLauncher
	{
		private readonly DataProvider Provider;

		private readonly string Args;

		public bool IsInstalled => File.Exists(AppPaths.UpdateChecker);

		public UpdaterLauncher(DataProvider provider, string args)
		{
			Provider = provider;
			Args = args;
		}

		public void LaunchOrInstall()
		{
			if (IsInstalled)
			{
				Process.Start(AppPaths.UpdateChecker, Args);
				return;
			}
			Install();
		}

		/// <summary>
		/// Downloads the installer that the config's update names and starts it.
		/// </summary>
		public void Install()
		{
			var url = Provider.Config.Update.Url;
			try
			{
				Process.Start(DataProvider.Download(url).Result, Args);
			}
			catch (AggregateException ex)
			{
				Console.WriteLine(ex.InnerException?.Message);
			}
			catch (Win32Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
	}
}
