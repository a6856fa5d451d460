using System.Windows;
using RenvaZa.GAnalitics;

namespace VelmeLio
{
	public partial class App : Application
	{
		private Settings Settings;

		private DataProvider Provider;

		private StartWindow Start;

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			Settings = new Settings(e.Args);
			Provider = new DataProvider(Settings);
			Start = new StartWindow();
			Start.Refresh += (s, a) => Load();
			Start.Show();
			Load();
		}

		private async void Load()
		{
			var result = await Provider.Init();
			if (result == EProviderInitResult.BadRequest || result == EProviderInitResult.BadResponse)
			{
				Start.ShowErrorInfo();
				return;
			}

			GAManager.Initialize(Settings.Config.Settings.GAID, Settings["appId"]);
			GAReport.AppStart.Send();

			if (result == EProviderInitResult.HasNewVersion && Settings.NewVersionUpdate().IsCriticalVersion)
			{
				new UpdaterLauncher(Provider, null).Install();
				Shutdown();
				return;
			}

			var manager = new ContentManager(Provider, Settings);
			await manager.Init();
			new MainWindow(Settings, manager).Show();
			Start.Close();
		}

		private void Application_Exit(object sender, ExitEventArgs e)
		{
			if (Settings.Config != null)
			{
				GAReport.AppClose.Send();
				GAManager.Close();
			}
		}
	}
}
