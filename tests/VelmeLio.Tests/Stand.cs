/*
 * Sets up the shared test stand. StubServer starts CatalogueServer.exe as a child process on a
 * free loopback port, captures its output line by line, and returns only after a line starting
 * with "Listening". StandFixture owns one such server for the stand collection and routes default
 * web requests through it as a proxy. It loads the config once, initializes GAManager from it, and
 * builds Settings and ready ContentManagers against that server.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using RenvaZa.GAnalitics;
using Xunit;

namespace VelmeLio.Tests
{
	/// <summary>
	/// The catalogue stand-in from stubs/, run as its own process on a free loopback port.
	/// </summary>
	public sealed class StubServer : IDisposable
	{
		private readonly Process Server;

		/// <summary>
		/// Holds every non-null output line in arrival order; tests read it while the output
		/// handler writes, hence a concurrent queue.
		/// </summary>
		public ConcurrentQueue<string> Output { get; } = new();

		public string BaseUrl { get; }

		public string ConfigUrl => BaseUrl + "config";

		public StubServer(string dataFile = null)
		{
			var started = new ManualResetEventSlim();
			var port = FreePort();
			BaseUrl = $"http://127.0.0.1:{port}/";
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CatalogueServer.exe");
			// Without a data file the server gets only the port; the path is quoted so spaces in
			// it survive.
			var args = dataFile == null ? $"{port}" : $"{port} \"{dataFile}\"";
			Server = new Process { StartInfo = new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true } };
			Server.OutputDataReceived += (s, e) =>
			{
				if (e.Data != null)
				{
					Output.Enqueue(e.Data);
					// Lines keep being captured after startup, and AnalyticsTests reads the
					// collect lines from here.
					if (e.Data.StartsWith("Listening")) started.Set();
				}
			};
			Server.Start();
			// BeginOutputReadLine must follow Start; without it the handler never fires and the
			// wait below fails after 30 seconds.
			Server.BeginOutputReadLine();
			Assert.True(started.Wait(TimeSpan.FromSeconds(30)), "the stand-in server did not start");
		}

		/// <summary>
		/// Binding port 0 lets the OS pick a free port, which is read and then released.
		/// </summary>
		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			// Kill ends the child process so it does not outlive the run.
			if (!Server.HasExited) Server.Kill();
			Server.Dispose();
		}
	}

	/// <summary>
	/// One stand-in server for the run; analytics started from its config as the program starts
	/// it, with hits for the analytics host sent through the stand-in as a proxy.
	/// </summary>
	public sealed class StandFixture : IDisposable
	{
		public StubServer Server { get; } = new();

		public StandFixture()
		{
			WebRequest.DefaultWebProxy = new WebProxy(Server.BaseUrl);
			var settings = Settings();
			// .Result blocks because a constructor cannot await.
			Assert.Equal(EProviderInitResult.OK, new DataProvider(settings).Init().Result);
			// The GAID and appId passed here are what AnalyticsTests expects back in tid and cid.
			GAManager.Initialize(settings.Config.Settings.GAID, settings["appId"]);
		}

		/// <summary>
		/// The /config parameter always comes first, followed by any extra arguments.
		/// </summary>
		public Settings Settings(params string[] args) => new(new[] { "/config=" + Server.ConfigUrl }.Concat(args).ToArray());

		public async Task<ContentManager> Manager(params string[] args)
		{
			var settings = Settings(args);
			var provider = new DataProvider(settings);
			Assert.Equal(EProviderInitResult.OK, await provider.Init());
			var manager = new ContentManager(provider, settings);
			await manager.Init();
			return manager;
		}

		public void Dispose() => Server.Dispose();
	}

	/// <summary>
	/// Every test class marked [Collection("stand")] shares this one StandFixture, and xUnit runs
	/// those classes one at a time.
	/// </summary>
	[CollectionDefinition("stand")]
	public class StandCollection : ICollectionFixture<StandFixture> { }
}
