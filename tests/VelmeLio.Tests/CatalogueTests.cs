using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using VelmeLio.Entities;
using Xunit;

namespace VelmeLio.Tests
{
	[Collection("stand")]
	public class CatalogueTests
	{
		private readonly StandFixture Stand;

		public CatalogueTests(StandFixture stand)
		{
			Stand = stand;
		}

		[Fact]
		public async Task LoadReadsTheConfigFromTheConfigParameter()
		{
			var settings = Stand.Settings();
			Assert.Equal(EProviderInitResult.OK, await new DataProvider(settings).Init());
			Assert.Equal(Stand.Server.BaseUrl + "collections", settings.Config.Urls.Api.Collections);
			Assert.Equal("UA-00000000-1", settings.Config.Settings.GAID);
		}

		[Fact]
		public async Task LoadReportsAVersionAboveTheProgramsOwn()
		{
			var data = Path.Combine(Path.GetTempPath(), "catalogue-newer.json");
			var text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.json"));
			// The regex captures everything up to the opening quote of the update object's version
			// and swaps the old value for 99.0 via ${1}, so "update": {"version": "1.2" becomes
			// "update": {"version": "99.0"; version must be the first key in that object for the
			// pattern to match.
			File.WriteAllText(data, Regex.Replace(text, "(\"update\"\\s*:\\s*\\{\\s*\"version\"\\s*:\\s*\")[^\"]*", "${1}99.0"));
			// using kills this extra server process when the test ends.
			using var server = new StubServer(data);
			var settings = new Settings(new[] { "/config=" + server.ConfigUrl });

			Assert.Equal(EProviderInitResult.HasNewVersion, await new DataProvider(settings).Init());
			Assert.Equal("99.0", settings.NewVersionUpdate().Version);
		}

		[Fact]
		public async Task LoadFailsWhenNoConfigComes()
		{
			// FreePort yields a port nobody listens on, so the request cannot connect.
			var nobody = new Settings(new[] { $"/config=http://127.0.0.1:{StubServer.FreePort()}/config" });
			var error = new Settings(new[] { "/config=" + Stand.Server.BaseUrl + "nothing" });
			var array = new Settings(new[] { "/config=" + Stand.Server.BaseUrl + "collections" });
			var other = new Settings(new[] { "/config=" + Stand.Server.BaseUrl + "offers" });

			// An unreachable server and the nothing path both give BadRequest, while replies that
			// arrive but are not a usable config give BadResponse.
			Assert.Equal(EProviderInitResult.BadRequest, await new DataProvider(nobody).Init());
			Assert.Equal(EProviderInitResult.BadRequest, await new DataProvider(error).Init());
			Assert.Equal(EProviderInitResult.BadResponse, await new DataProvider(array).Init());
			Assert.Equal(EProviderInitResult.BadResponse, await new DataProvider(other).Init());
			// A rejected reply leaves Config null rather than partly filled.
			Assert.Null(other.Config);
		}

		[Fact]
		public void SettingsTakesLaunchParametersAndKeepsItsAppId()
		{
			var first = new Settings(new[] { "/config=http://host/config", "/soft=24187", "plain" });

			Assert.Equal("http://host/config", first["config"]);
			Assert.Equal("24187", first["soft"]);
			// The bare word plain yields an empty string, not an exception.
			Assert.Equal(string.Empty, first["plain"]);
			Assert.Matches("^\\{[0-9a-f-]{36}\\}$", first["appId"]);
			// appId is a braced 36-character GUID that stays the same across Settings instances,
			// even one built with no arguments, so it is kept beyond a single instance.
			Assert.Equal(first["appId"], new Settings(new string[0])["appId"]);
		}

		[Fact]
		public async Task EveryListHandsBackTheSameProgramObjects()
		{
			var manager = await Stand.Manager();
			var collections = await manager.GetCollections();
			var all = await manager.GetCollectionItems(collections[manager.AllCollectionIndex]);
			var browsers = await manager.GetCollectionItems(collections.Single(c => c.ID == 1));
			var found = await manager.SearchContent("OPERA");

			// Without /soft no program is preselected.
			Assert.Null(manager.InitData.DefineSoft);
			Assert.Equal(0, collections[manager.AllCollectionIndex].ID);
			// The entry at AllCollectionIndex is the catalogue-wide collection with ID 0, listing
			// all 12 programs.
			Assert.Equal(12, all.Count);
			Assert.Equal(new uint[] { 24187, 25114, 27809, 31205, 32410 }, browsers.Select(i => i.ID));
			// Assert.Same demands reference identity: every list must hand out the one ContentItem
			// object per ID, not copies.
			Assert.All(browsers, b => Assert.Same(all.Single(i => i.ID == b.ID), b));
			// Search for the upper-case OPERA must return exactly 25114 and 27809, again as the
			// shared objects.
			Assert.Equal(new uint[] { 25114, 27809 }, found.Items.Select(i => i.ID));
			Assert.All(found.Items, f => Assert.Same(all.Single(i => i.ID == f.ID), f));
			// IsThereInCollection answers per collection ID: 24187 lies in 0 and 1 but not in 2.
			Assert.True(browsers[0].IsThereInCollection(0));
			Assert.True(browsers[0].IsThereInCollection(1));
			Assert.False(browsers[0].IsThereInCollection(2));
			Assert.Equal(70.0, browsers[0].SizeMB);
		}

		[Fact]
		public async Task InitDataComesFromTheSoftParameterAndTheOffers()
		{
			var manager = await Stand.Manager("/soft=31205");
			var init = manager.InitData;
			// A new, empty ContentCollection yields the full list, whose objects the Assert.Same
			// checks below compare against.
			var all = await manager.GetCollectionItems(new ContentCollection());

			Assert.Same(all.Single(i => i.ID == 31205), init.DefineSoft);
			Assert.Equal(ContentItem.SourceType.Main, init.DefineSoft.Source);
			Assert.Equal(new uint[] { 25114, 32410 }, init.AdditionalSoft.Select(i => i.ID));
			Assert.All(init.AdditionalSoft, i => Assert.Equal(ContentItem.SourceType.Additional, i.Source));
			Assert.Same(all.Single(i => i.ID == 24187), init.Offer);
			Assert.Equal(ContentItem.SourceType.Additional, init.Offer.Source);
			Assert.Equal(Stand.Server.BaseUrl + "files/yandex_offer.exe", init.Offer.Url);
			Assert.Equal("/quiet", init.Offer.SilentArgs);
			Assert.Equal(string.Empty, init.Offer.Args);
		}
	}
}
