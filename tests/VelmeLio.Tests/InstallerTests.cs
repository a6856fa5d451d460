/*
 * Tests Installer downloading and running programs, and MySoftManager saving installed versions.
 * Each installer the catalogue points to appends its file name and arguments to installed.log in
 * the temp folder. The log lines therefore show which installers ran, in what order and with which
 * arguments. Install mirrors how the program starts an installation and waits for its single
 * Complete event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelmeLio.Entities;
using Xunit;

namespace VelmeLio.Tests
{
	[Collection("stand")]
	public class InstallerTests
	{
		private static readonly string Log = Path.Combine(Path.GetTempPath(), "installed.log");

		private readonly StandFixture Stand;

		public InstallerTests(StandFixture stand)
		{
			Stand = stand;
			// xUnit builds a new instance for each test and runs the stand collection one test at
			// a time, so deleting here gives every test an empty log.
			File.Delete(Log);
		}

		/// <summary>
		/// Loads a new manager on each call and returns its full item list.
		/// </summary>
		private async Task<List<ContentItem>> Catalogue() =>
			await (await Stand.Manager()).GetCollectionItems(new ContentCollection());

		/// <summary>
		/// Lines are trimmed, and a missing log counts as no installs.
		/// </summary>
		private static string[] Logged() => File.Exists(Log) ? File.ReadAllLines(Log).Select(l => l.Trim()).ToArray() : new string[0];

		/// <summary>
		/// Installs as InstallationPage does and waits for Complete; returns how often it came.
		/// </summary>
		private static int Install(Installer installer, InstallData data)
		{
			var completed = 0;
			using var done = new ManualResetEventSlim();
			// Interlocked keeps the count exact if Complete is raised from another thread.
			installer.Complete += () =>
			{
				Interlocked.Increment(ref completed);
				done.Set();
			};
			installer.Install(data);
			// The ViewList rows are checked right after Install returns and before waiting: one
			// row per InstallList item, in the same order.
			Assert.Equal(data.InstallList.Select(i => i.Name), installer.ViewList.Select(r => r.Name));
			// The two-minute limit turns a hang into a test failure.
			Assert.True(done.Wait(TimeSpan.FromSeconds(120)), "the installation did not complete");
			Assert.False(installer.IsInstalation);
			return completed;
		}

		[Fact]
		public async Task SilentModeRunsEachDownloadedInstallerWithItsSilentArguments()
		{
			var all = await Catalogue();
			var picked = new[] { all.Single(i => i.ID == 25114), all.Single(i => i.ID == 51873) };
			var installer = new Installer();

			// Two programs still raise Complete only once; in silent mode each runs with its
			// SilentArgs, in list order.
			Assert.Equal(1, Install(installer, new InstallData { InstallList = picked, SilentMode = true }));
			Assert.Equal(new[] { "opera.exe /S", "vlc_setup.exe /L=1049 /S" }, Logged());
			Assert.Equal(picked, installer.InstalledItems);
			Assert.All(installer.ViewList, r => Assert.Equal(Installer.InstallState.Installed, r.State));
		}

		[Fact]
		public async Task AProgramWhoseInstallerIsMissingFailsAndTheOthersInstall()
		{
			var all = await Catalogue();
			var missing = all.Single(i => i.ID == 62257);
			// The redirected URL makes this item's install fail, and the test checks that this
			// failure does not stop office.
			missing.Url = Stand.Server.BaseUrl + "files/missing.exe";
			var office = all.Single(i => i.ID == 61744);
			var installer = new Installer();

			Install(installer, new InstallData { InstallList = new[] { missing, office } });
			Assert.Equal(new[] { "libreoffice.exe /qn" }, Logged());
			Assert.Equal(new[] { office }, installer.InstalledItems);
			// ViewList keeps InstallList order, so row 0 is the failed item.
			Assert.Equal(Installer.InstallState.Failed, installer.ViewList[0].State);
			Assert.Equal(Installer.InstallState.Installed, installer.ViewList[1].State);
		}

		[Fact]
		public async Task WithoutSilentModeArgsArePassedAndBackgroundProgramsInstallSilentlyWithoutRows()
		{
			var all = await Catalogue();
			var player = all.Single(i => i.ID == 52640);
			var background = all.Single(i => i.ID == 41502);
			var installer = new Installer();

			Install(installer, new InstallData { InstallList = new[] { player }, BackgroundList = new[] { background }, SilentMode = false });
			// Without silent mode the listed program runs with its Args. The background program
			// runs after it with silent arguments and gets no ViewList row, yet still counts in
			// InstalledItems.
			Assert.Equal(new[] { "aimp_setup.exe /install", "kaspersky_free.exe /s /pEULA=1" }, Logged());
			Assert.Single(installer.ViewList);
			Assert.Equal(new[] { player, background }, installer.InstalledItems);
		}

		[Fact]
		public async Task WithoutTheUpdateCheckerTheUpdateIsDownloadedAndRun()
		{
			// With null as the second argument the update is expected to be downloaded and run
			// rather than launched.
			var updater = new UpdaterLauncher((await Stand.Manager()).Provider, null);

			Assert.False(updater.IsInstalled);
			updater.LaunchOrInstall();
			// The log is polled up to 100 times 200 ms, twenty seconds, for the setup's line.
			for (var i = 0; i < 100 && Logged().Length == 0; i++)
			{
				Thread.Sleep(200);
			}
			// The setup runs with no arguments.
			Assert.Equal(new[] { "VelmeLioSetup.exe" }, Logged());
		}

		[Fact]
		public async Task InstalledProgramsAreSavedAndAChangedVersionIsMarkedAsUpdate()
		{
			// Removing AppPaths.AppData clears saved programs from earlier tests so Init starts
			// empty.
			if (Directory.Exists(AppPaths.AppData))
			{
				Directory.Delete(AppPaths.AppData, true);
			}
			var all = await Catalogue();
			var player = all.Single(i => i.ID == 51873);
			var office = all.Single(i => i.ID == 61744);
			var saved = new MySoftManager();
			saved.Init();
			foreach (var i in new[] { player, office })
			{
				// Saved entries take the form "ID Version".
				saved.Add(i.ID, string.Format("{0} {1}", i.ID, i.Version));
			}
			saved.Save();

			// Changing the catalogue version after saving makes office differ from its saved
			// entry, so CreateList marks it HasUpdate, while the unchanged player is only
			// selected.
			office.Version = "25.0";
			var read = new MySoftManager();
			read.Init();
			read.CreateList(all);

			Assert.True(read.MySoftItems[player.ID].IsSelect);
			Assert.False(read.MySoftItems[player.ID].HasUpdate);
			Assert.True(read.MySoftItems[office.ID].HasUpdate);
			// A program never saved is not selected.
			Assert.False(read.MySoftItems[24187].IsSelect);
		}

		[Fact]
		public void SavedVersionsAreMatchedByTheWholeIdOfAnyLength()
		{
			if (Directory.Exists(AppPaths.AppData))
			{
				Directory.Delete(AppPaths.AppData, true);
			}
			// IDs 12 and 123 share a prefix, and 123 is saved first. 12 must still match only "12
			// 1.0": 1.0 against 1.1 gives HasUpdate, while 2.0 against 2.0 does not.
			var all = new[] { new ContentItem { ID = 12, Version = "1.1" }, new ContentItem { ID = 123, Version = "2.0" } };
			var saved = new MySoftManager();
			saved.Init();
			saved.Add(123, "123 2.0");
			saved.Add(12, "12 1.0");
			saved.Save();

			var updated = new MySoftManager();
			updated.Init();
			updated.CreateList(all);
			Assert.True(updated.MySoftItems[12].HasUpdate);
			Assert.False(updated.MySoftItems[123].HasUpdate);
			// ProgramBeenUpdate must bring 12's saved entry to the catalogue's 1.1, so after
			// saving and reloading neither entry shows an update.
			updated.ProgramBeenUpdate(updated.MySoftItems[12]);
			updated.Save();

			var read = new MySoftManager();
			read.Init();
			read.CreateList(all);
			Assert.All(read.MySoftItems.Values, i => Assert.True(i.IsSelect && !i.HasUpdate));
		}
	}
}
