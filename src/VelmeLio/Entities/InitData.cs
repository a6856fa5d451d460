/*
 * Groups a defined item, an offer item and a growing list of additional items for initialization.
 */
using System.Collections.Generic;

namespace VelmeLio.Entities
{
	public class InitData
	{
		public ContentItem DefineSoft { get; set; }
		public ContentItem Offer { get; set; }
		public List<ContentItem> AdditionalSoft { get; } = new List<ContentItem>();
	}
}
