// Stands in for the catalogue server: answers the config, collections, software, search and
// offers requests from a data file, serves the stand-in installer and prints analytics hits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace CatalogueServer
{
	internal static class Program
	{
		private const string Placeholder = "http://SERVER";

		private static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

		private static int Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2 || !int.TryParse(args[0], out var port))
			{
				Console.Error.WriteLine("Usage: CatalogueServer.exe PORT [DATAFILE]");
				return 2;
			}
			var baseDir = AppDomain.CurrentDomain.BaseDirectory;
			var dataFile = args.Length > 1 ? args[1] : Path.Combine(baseDir, "catalogue.json");
			var installer = Path.Combine(baseDir, "StubInstaller.exe");
			var data = (Dictionary<string, object>)Json.DeserializeObject(File.ReadAllText(dataFile, Encoding.UTF8));

			var listener = new HttpListener();
			listener.Prefixes.Add($"http://*:{port}/");
			listener.Start();
			Console.WriteLine($"Listening on http://127.0.0.1:{port}/");
			Console.Out.Flush();

			while (true)
			{
				var context = listener.GetContext();
				try
				{
					Handle(context, data, installer);
					context.Response.Close();
				}
				catch (Exception)
				{
					try { context.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		private static void Handle(HttpListenerContext context, Dictionary<string, object> data, string installer)
		{
			var request = context.Request;
			var path = request.Url.AbsolutePath;
			var query = ParseQuery(request.Url.Query);
			var software = Items(Get(data, "software"));

			if (request.HttpMethod == "POST" && path == "/collect")
			{
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					Console.WriteLine("collect: " + reader.ReadToEnd());
				}
				Console.Out.Flush();
				Send(context, 200, "text/plain; charset=utf-8", new byte[0]);
				return;
			}
			if (request.HttpMethod != "GET")
			{
				NotFound(context);
				return;
			}

			object answer = null;
			switch (path)
			{
				case "/config":
					answer = Get(data, "config");
					break;
				case "/collections":
					answer = Get(data, "collections");
					break;
				case "/offers":
					answer = Get(data, "offers");
					break;
				case "/software" when query.ContainsKey("id"):
					var id = Number(query["id"]);
					answer = software.Where(p => Number(Get(p, "id")) == id).ToList();
					break;
				case "/software":
					var collection = Number(query.TryGetValue("collection", out var c) ? c : "0");
					answer = collection == 0 ? software : software
						.Where(p => ((IEnumerable)Get(p, "collections") ?? new object[0]).Cast<object>().Any(x => Number(x) == collection))
						.ToList();
					break;
				case "/search":
					var text = query.TryGetValue("q", out var q) ? q : "";
					answer = software.Where(p => (Get(p, "name") as string ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
					break;
			}

			if (answer != null)
			{
				var json = Json.Serialize(answer).Replace(Placeholder, "http://" + request.Url.Authority);
				Send(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
			}
			else if (path.StartsWith("/files/") && FileNames(data).Contains(Uri.UnescapeDataString(path.Substring("/files/".Length))))
			{
				Send(context, 200, "application/octet-stream", File.ReadAllBytes(installer));
			}
			else
			{
				NotFound(context);
			}
		}

		// The file names of every url the data lists: programs', offers' and the update's.
		private static IEnumerable<string> FileNames(Dictionary<string, object> data)
		{
			var offers = Get(data, "offers") as Dictionary<string, object>;
			var update = Get(Get(data, "config") as Dictionary<string, object>, "update") as Dictionary<string, object>;
			return Items(Get(data, "software"))
				.Concat(Items(Get(offers, "selected")))
				.Concat(Items(Get(offers, "offer")))
				.Append(update)
				.Select(item => Get(item, "url") as string)
				.Where(url => !string.IsNullOrEmpty(url))
				.Select(url => url.Substring(url.LastIndexOf('/') + 1));
		}

		private static object Get(Dictionary<string, object> item, string key) =>
			item != null && item.TryGetValue(key, out var value) ? value : null;

		private static List<Dictionary<string, object>> Items(object list) =>
			((IEnumerable)list ?? new object[0]).OfType<Dictionary<string, object>>().ToList();

		private static long? Number(object value) =>
			long.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), out var n) ? n : (long?)null;

		private static Dictionary<string, string> ParseQuery(string query)
		{
			var result = new Dictionary<string, string>();
			foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var parts = pair.Split(new[] { '=' }, 2);
				result[Decode(parts[0])] = parts.Length > 1 ? Decode(parts[1]) : "";
			}
			return result;
		}

		private static string Decode(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));

		private static void NotFound(HttpListenerContext context) =>
			Send(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("Not found"));

		private static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
		}
	}
}
