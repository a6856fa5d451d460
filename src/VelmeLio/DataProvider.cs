using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using VelmeLio.Entities;

namespace VelmeLio
{
	public class DataProvider
	{
		public const string DefaultConfigUrl = "YOUR_CONFIG_URL";

		private readonly Settings Settings;

		public Config Config => Settings.Config;

		private ApiUrls Api => Settings.Config.Urls.Api;

		public DataProvider(Settings settings)
		{
			Settings = settings;
		}

		internal async Task<EProviderInitResult> Init()
		{
			var url = Settings["config"];
			byte[] data;
			try
			{
				data = await Load(string.IsNullOrEmpty(url) ? DefaultConfigUrl : url);
			}
			catch (WebException)
			{
				return EProviderInitResult.BadRequest;
			}

			Config config;
			try
			{
				config = Parse<Config>(data);
			}
			catch (SerializationException)
			{
				return EProviderInitResult.BadResponse;
			}
			if (config?.Urls?.Api == null)
			{
				return EProviderInitResult.BadResponse;
			}

			Settings.Config = config;
			return Settings.NewVersionUpdate() != null
				? EProviderInitResult.HasNewVersion
				: EProviderInitResult.OK;
		}

		public Task<List<ContentCollection>> GetCollections() => Get<List<ContentCollection>>(Api.Collections);

		public Task<List<ContentItem>> GetSoftware(int collection) => Get<List<ContentItem>>($"{Api.Software}?collection={collection}");

		public async Task<ContentItem> GetSoftware(uint id) => (await Get<List<ContentItem>>($"{Api.Software}?id={id}"))?.FirstOrDefault();

		public Task<List<ContentItem>> Search(string text) => Get<List<ContentItem>>($"{Api.Search}?q={Uri.EscapeDataString(text)}");

		public Task<Offers> GetOffers() => Get<Offers>(Api.Offers);

		/// <summary>
		/// Downloads the file into the download folder under the address's file name.
		/// </summary>
		public static async Task<string> Download(string url)
		{
			var path = Path.Combine(AppPaths.DownloadDir, Path.GetFileName(new Uri(url).LocalPath));
			using var client = new WebClient();
			await client.DownloadFileTaskAsync(url, path);
			return path;
		}

		private static async Task<T> Get<T>(string url) where T : class
		{
			try
			{
				return Parse<T>(await Load(url));
			}
			catch (WebException ex)
			{
				Console.WriteLine(ex.Message);
			}
			catch (SerializationException ex)
			{
				Console.WriteLine(ex.Message);
			}
			return null;
		}

		private static async Task<byte[]> Load(string url)
		{
			using var client = new WebClient();
			return await client.DownloadDataTaskAsync(url);
		}

		private static T Parse<T>(byte[] data)
		{
			using var stream = new MemoryStream(data);
			return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
		}
	}
}
