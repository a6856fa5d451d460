/*
 * Carries the foreground and background install lists, a silent-mode switch that starts true, and
 * a word of flag bits.
 */
using System;
using System.Collections.Generic;

namespace VelmeLio.Entities
{
	public class InstallData
	{
		public IEnumerable<ContentItem> InstallList    { get; set; }
		public IEnumerable<ContentItem> BackgroundList { get; set; }

		public bool SilentMode { get; set; } = true;

		public uint Flags { get; set; }
	}
}
