/*
 * Keeps the user's saved software ids, a separate gray list and per-id version records. Each is
 * persisted as a text file under the app data folder, one entry per line. Init loads the three
 * files. CreateList then wraps the content items, selects the saved ones and flags version
 * mismatches. Add, Remove and the gray methods edit the lists in memory and set the dirty flag.
 * Save writes everything back, also refreshing the versions of items reported through
 * ProgramBeenUpdate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using VelmeLio.Entities;
using VelmeLio.Utils;

namespace VelmeLio
{
	public class MySoftManager
	{
		public Dictionary<uint, MySoftItem> MySoftItems { get; } = new();
		
		/// <summary>
		/// Subset of MySoftItems whose ids are on the gray list. CreateList fills it.
		/// </summary>
		public Dictionary<uint, MySoftItem> MyGraySoftItems { get; } = new();
		
		private readonly List<uint> Soft = new();
		
		private readonly List<uint> GraySoft = new();
		
		/// <summary>
		/// Dirty flag: Save writes nothing unless this is set or updates are pending.
		/// </summary>
		private bool HasChanges;
		
		/// <summary>
		/// Entries have the form "id version", for example "42 1.0.3". A "?" version marks an
		/// unknown version, which CreateList fills in from the content.
		/// </summary>
		private readonly List<string> VersionsList = new();
		
		private const string UpgradeTimeKey = "upgradeTime";
		
		private const string FavoritesFileName = "favorites";

		private const string GrayFileName = "gray";
		
		private const string VersionsFileName = "version";
		
		/// <summary>
		/// Items whose version changed. Save rewrites their version entries to the current version.
		/// </summary>
		private List<MySoftItem> SoftItemUpdate = new();
		
		public void Add(uint id, string version)
		{
			// A duplicate id is ignored, so this method never adds a second version entry for the
			// same id.
			if (Soft.IndexOf(id) < 0)
			{
				Soft.Add(id);
				VersionsList.Add(version);
				HasChanges = true;
			}
		}
		
		public void AddGray(uint id)
		{
			if (GraySoft.IndexOf(id) < 0)
			{
				GraySoft.Add(id);
				HasChanges = true;
			}
		}

		public void RemoveGray(uint id)
		{
			if (GraySoft.Remove(id))
			{
				HasChanges = true;
			}
		}

		public void Remove(uint id, string version)
		{
			// The version entry is removed only after the id was found, and it must match a stored
			// entry's whole text.
			if (Soft.Remove(id) && VersionsList.Remove(version))
			{
				if (SoftItemUpdate.Count > 0)
				{
					// Loops over a copy because the loop body removes from SoftItemUpdate.
					foreach (var item in SoftItemUpdate.ToList())
					{
						if (item.Content.ID == id)
						{
							SoftItemUpdate.Remove (item);
						}
					}
				}

				HasChanges = true;
			}
		}
		
		public void ProgramBeenUpdate(MySoftItem item)
		{
			SoftItemUpdate.Add(item);
		}

		public void ProgramBeenUpdateClear()
		{
			SoftItemUpdate.Clear ();
		}
		
		public void CreateList(IEnumerable<ContentItem> items)
		{
			var index = 0;

			// index++ runs as the lazy query is enumerated, so OrderIndex follows input order (0,
			// 1, 2 and so on). Dictionary.Add throws on a repeated ID, so the items must be
			// distinct and the dictionary must not already hold them.
			foreach (var item in items.Select(i => new MySoftItem(i) { OrderIndex = index++ }).Select(s => MarkUpdate(s, VersionsList)))
			{
				MySoftItems.Add(item.Content.ID, item);
			}

			// Gray ids with no matching content item are skipped.
			foreach (var id in GraySoft)
			{
				if (MySoftItems.ContainsKey (id))
				{
					MyGraySoftItems.Add (id, MySoftItems[id]);
				}
			}
		}

		private MySoftItem MarkUpdate(MySoftItem item, List<string> versions)
		{
			if (versions.Count > 0)
			{
				try
				{
					// Finds the first entry starting with the id plus a space, or -1 if there is
					// none. The space keeps id 4 from matching "42 1.0".
					var index = versions.Select((value, i) => new { Value = value, Index = i}).FirstOrDefault(entry => entry.Value.StartsWith($"{item.Content.ID} "))?.Index ?? -1;

					if (index >= 0)
					{
						// The entry's position becomes the selection order; for example, the third
						// entry gives SelectIndex 9998.
						item.Select(index);
						var savedVersion = versions[index].Substring($"{item.Content.ID} ".Length);
						// A "?" placeholder is replaced in place by the item's current version.
						if (savedVersion == "?")
						{
							versions[index] = $"{item.Content.ID} {item.Content.Version}";
						}
						else if (!string.Equals(savedVersion, item.Content.Version, StringComparison.OrdinalIgnoreCase))
						{
							// Saved and current versions differ regardless of case, for example
							// "1.0" against "1.1".
							item.HasUpdate = true;							
						}
					}
				}
				catch (ArgumentOutOfRangeException) { }
				catch (ArgumentNullException)       { }
				catch (FormatException)             { }
			}

			return item;
		}

		/// <summary>
		/// Loads favorites, then gray, then versions. A missing favorites or gray file raises a
		/// FileNotFoundException, an IOException caught below, which skips the remaining loads.
		/// </summary>
		public void Init()
		{
			try
			{
				var path = Path.Combine(AppPaths.AppData, FavoritesFileName);
				using (var reader = new StreamReader(path))
				{
					while (!reader.EndOfStream)
					{
						try
						{
							Soft.Add(uint.Parse(reader.ReadLine()));
						}
						catch (FormatException fx)
						{
							Console.WriteLine("MyItem parse format exception");
							Console.WriteLine(fx.Message);
						}
						catch (OverflowException ox)
						{
							Console.WriteLine("MyItem overflow");
							Console.WriteLine(ox.Message);
						}
					}
				}

				path = Path.Combine(AppPaths.AppData, GrayFileName);
				using (var reader = new StreamReader(path))
				{
					while (!reader.EndOfStream)
					{
						try
						{
							GraySoft.Add(uint.Parse(reader.ReadLine()));
						}
						catch (FormatException fx)
						{
							Console.WriteLine("MyItem parse format exception");
							Console.WriteLine(fx.Message);
						}
						catch (OverflowException ox)
						{
							Console.WriteLine("MyItem overflow");
							Console.WriteLine(ox.Message);
						}
					}
				}

				path = Path.Combine(AppPaths.AppData, VersionsFileName);
				// Without a versions file, each loaded id gets an "id ?" entry, so CreateList can
				// still select it. HasChanges makes Save create the file.
				if (!File.Exists(path))
				{
					foreach (var id in Soft)
					{
						VersionsList.Add($"{id} ?");
					}

					if (VersionsList.Count > 0)
					{
						HasChanges = true;
					}
				}
				else
				{
					using (var reader = new StreamReader(path))
					{
						while (!reader.EndOfStream)
						{
							try
							{
								VersionsList.Add(reader.ReadLine());
							}
							catch (FormatException fx)
							{
								Console.WriteLine("MyItem parse format exception");
								Console.WriteLine(fx.Message);
							}
							catch (OverflowException ox)
							{
								Console.WriteLine("MyItem overflow");
								Console.WriteLine(ox.Message);
							}
						}
					}
				}
			}
			catch (IOException ex)
			{
				Console.WriteLine("Version open error");
				Console.WriteLine(ex.Message);
			}
			catch (SecurityException ex)
			{
				Console.WriteLine("Registry key open error");
				Console.WriteLine(ex.Message);
			}
		}
		
		public void Save()
		{
			try
			{
				// Pending updates force a write and set every entry for the item's id to its
				// current version.
				if (SoftItemUpdate.Count > 0)
				{
					HasChanges = true;

					foreach (var item in SoftItemUpdate)
					{
						for (var i = 0; i < VersionsList.Count; ++i)
						{
							if (VersionsList[i].StartsWith(item.Content.ID.ToString () + " "))
							{
								VersionsList[i] = $"{item.Content.ID} {item.Content.Version}";
							}	
						}
					}
				}


				if (HasChanges)
				{
					var dir = AppPaths.AppData;

					if (Helpers.CreateDirectory(dir))
					{
						// Each file is overwritten whole, one entry per line, in the format Init
						// parses.
						using (var writer = new StreamWriter(Path.Combine(dir, FavoritesFileName)))
						{
							foreach (var id in Soft)
							{
								writer.WriteLine(id.ToString());
							}
						}
						using (var writer = new StreamWriter(Path.Combine(dir, GrayFileName)))
						{
							foreach (var id in GraySoft)
							{
								writer.WriteLine(id.ToString());
							}
						}
						using (var writer = new StreamWriter(Path.Combine(dir, VersionsFileName)))
						{
							foreach (var version in VersionsList)
							{
								writer.WriteLine(version);
							}
						}
					}
				}
			}
			catch (IOException ex)
			{
				Console.WriteLine("Favorites open error");
				Console.WriteLine(ex.Message);
			}
			catch (SecurityException ex)
			{
				Console.WriteLine("Registry key open error");
				Console.WriteLine(ex.Message);
			}
			catch (UnauthorizedAccessException ex)
			{
				Console.WriteLine("Registry key open error");
				Console.WriteLine(ex.Message);
			}
		}
	}
}
