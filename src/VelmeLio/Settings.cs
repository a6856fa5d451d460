/*
 * Collects string parameters from three sources in order: tokens in the process name, values in a
 * per-user registry key, and "/key=value" arguments. A later source overwrites an earlier one.
 * Missing appId and arch values are generated and written back to the registry. The class also
 * holds the loaded Config and reports when its update version is newer than the running assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.Win32;
using RenvaZa;
using VelmeLio.Entities;
using VelmeLio.Utils;

namespace VelmeLio
{
	public class Settings
	{
		public static string AppName
		{
			get => "VelmeLio";
		}

		public static Version AppVersion
		{
			get => Assembly.GetExecutingAssembly()
				.GetName()
				.Version;
		}

		public Config Config { get; set; }

		private readonly Dictionary<string, string> Params = new();

		/// <summary>
		/// A missing key reads as an empty string instead of throwing.
		/// </summary>
		public string this[string key]
		{
			get => Params.TryGetValue(key, out var value)
				? value
				: string.Empty;
			set => Params[key] = value;
		}

		public UpdateConfig NewVersionUpdate()
		{
			if (Config != null && Config.Update != null)
			{
				return Version.TryParse(Config.Update.Version, out var ver) && AppVersion < ver
					? Config.Update
					: null;
			}

			return null;
		}

		public Settings(string[] args)
		{
			ParseName(Process.GetCurrentProcess().ProcessName);
			DefineBaseParams();
			ParamsFromArgs(args);
		}

		private void ParseName(string name)
		{
			// Splits on "__" and drops the first piece. For "Setup__[123x__45", soft becomes "123"
			// and ap becomes "45". Only the first digit-led piece sets ap.
			foreach (var pair in name.Split(new[] {"__"}, StringSplitOptions.RemoveEmptyEntries).Skip(1))
			{
				if (pair.StartsWith("["))
				{
					Params["soft"] = new string(pair.Skip(1).TakeWhile(c => char.IsDigit(c)).ToArray());
				}
				else if (!Params.ContainsKey("ap") && char.IsDigit(pair.First()))
				{
					Params["ap"] = pair;
				}
			}
		}
		
		private void DefineBaseParams()
		{
			var keys = new[] {"appId", "arch"};
			ReadFromRegistry(keys);				

			var changed = false;

			if (!Params.ContainsKey("appId"))
			{
				// Format "B" wraps the GUID in braces.
				Params["appId"] = Guid.NewGuid().ToString("B");
				changed = true;
			}
			
			if (!Params.ContainsKey("arch"))
			{
				// ToString(2) keeps major.minor, for example "10.0".
				var version = Environment.OSVersion.Version.ToString(2);
				var bitness = SystemInfo.OSArchName();
				Params["arch"] = $"{version}/{bitness}";
				changed = true;
			}

			if (changed)
			{
				WriteToRegistry(keys);
			}
		}

		private void ParamsFromArgs(string[] args)
		{
			foreach (var arg in args.Where(a => a.StartsWith("/")))
			{
				// The split is limited to two parts, so "/url=a=b" gives key "url" and value
				// "a=b". "/flag" gives an empty value, and "/=x" is skipped because its key is
				// empty.
				var pair = arg.Split(new[] {'='}, 2, StringSplitOptions.RemoveEmptyEntries);
				
				if (pair.Length == 0) continue;

				var key = pair[0].Substring(1);
				var val = pair.Length > 1 ? pair[1] : string.Empty;
				if (key.Length > 0)
				{
					Params[key] = val;
				}
			}
		}

		private void ReadFromRegistry(IEnumerable<string> keys)
		{
			try
			{
				using var appKey = OpenRegKey(false);

				if (appKey != null)
				{
					foreach (var key in keys)
					{
						// A missing value defaults to empty and is then ignored.
						var val = appKey.GetValue(key, string.Empty).ToString();
						if (!string.IsNullOrEmpty(val))
						{
							Params[key] = val;
						}
					}
				}
			}
			catch (SecurityException) { }
			catch (ObjectDisposedException) { }
			catch (UnauthorizedAccessException) { }
			catch (IOException) { }
		}

		private void WriteToRegistry(IEnumerable<string> keys)
		{
			try
			{
				using var appKey = OpenRegKey(true);

				if (appKey != null)
				{				
					foreach (var key in keys)
					{
						appKey.SetValue(key, this[key]);
					}
				}			
			}
			catch (SecurityException) { }
			catch (ObjectDisposedException) { }
			catch (UnauthorizedAccessException) { }
			catch (IOException) { }
		}
		
		private RegistryKey OpenRegKey(bool writable)
		{
			// Reading opens the app subkey only if it exists, and OpenSubKey returns null
			// otherwise. Writing creates the subkey. The parent handle is disposed on return, and
			// the caller disposes the returned subkey.
			using var software = Registry.CurrentUser.OpenSubKey("Software", writable);
			if (!writable)
			{
				return software.OpenSubKey(AppName);
			}
			return software.CreateSubKey(AppName);
		}
	}
}
