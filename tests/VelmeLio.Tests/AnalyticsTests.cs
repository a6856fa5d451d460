using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RenvaZa;
using RenvaZa.GAnalitics;
using VelmeLio.Analytics;
using Xunit;

namespace VelmeLio.Tests
{
	[Collection("stand")]
	public class AnalyticsTests
	{
		private readonly StandFixture Stand;

		public AnalyticsTests(StandFixture stand)
		{
			Stand = stand;
		}

		[Fact]
		public void EventsAndTheSessionEndReachTheCollectAddressWhenTheReporterCloses()
		{
			GAnalytics.Happened(Events.SilentModeOn);
			GAnalytics.Happened(Events.SoftAdded("Opera & Co = браузер"));
			new GAEvent("Search", "Send", customValues: new Dictionary<string, string> { { "ea", "Send" } }).Send();
			GAReport.AppClose.Send();
			GAManager.Close();

			UrlQuery[] hits = null;
			// The loop stops once a hit with sc=end shows up, polling at most 50 times 100 ms,
			// about five seconds, and rebuilds hits from the whole output on each pass.
			for (var i = 0; i < 50 && hits?.Any(h => h["sc"] == "end") != true; i++)
			{
				Thread.Sleep(100);
				hits = Stand.Server.Output.Where(l => l.StartsWith("collect: "))
					.Select(l => UrlQuery.FromString(l.Substring("collect: ".Length))).ToArray();
			}

			// Single fails if an event arrived twice or not at all, so duplicates are caught as
			// well as losses.
			var silent = hits.Single(h => h["ec"] == "Silent_mode");
			var added = hits.Single(h => h["ea"] == "Added");
			var end = hits.Single(h => h["sc"] == "end");
			Assert.All(new[] { silent, added, end }, h =>
			{
				Assert.Equal("1", h["v"]);
				Assert.Equal("UA-00000000-1", h["tid"]);
				Assert.Equal(Stand.Settings()["appId"], h["cid"]);
				Assert.Equal("event", h["t"]);
			});
			Assert.Equal("On", silent["ea"]);
			// An event sent without a label must leave out el entirely.
			Assert.False(silent.ContainsKey("el"));
			Assert.Equal("Opera & Co = браузер", added["el"]);
			Assert.Equal("Send", hits.Single(h => h["ec"] == "Search")["ea"]);
			Assert.Equal("App", end["ec"]);
			Assert.Equal("Close", end["ea"]);
		}

		[Fact]
		public void UrlQueryEscapesAndParsesValuesBothWays()
		{
			var query = new UrlQuery();
			query.Add("el", "Opera & Co = браузер");
			query["ec"] = "a b";

			// Spaces become %20, & and = are escaped so they cannot split pairs, and each Cyrillic
			// letter is written as its two UTF-8 bytes; pairs keep insertion order, el before ec.
			Assert.Equal("?el=Opera%20%26%20Co%20%3D%20%D0%B1%D1%80%D0%B0%D1%83%D0%B7%D0%B5%D1%80&ec=a%20b", query.Query);
			var back = UrlQuery.FromUrl("http://host/collect" + query.Query);
			Assert.Equal("Opera & Co = браузер", back["el"]);
			Assert.Equal("a b", back["ec"]);
			Assert.Equal(query.ParamsString, UrlQuery.FromString(query.ParamsString).ParamsString);
			// A URL with no query yields an empty parameter string.
			Assert.Empty(UrlQuery.FromUrl("http://host/collect").ParamsString);
			// A repeated key keeps its last value: ec=1&ec=2 gives 2.
			Assert.Equal("2", UrlQuery.FromString("ec=1&ec=2")["ec"]);
		}
	}
}
