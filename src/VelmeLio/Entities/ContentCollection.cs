using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VelmeLio.Entities
{
	[DataContract]
	public class ContentCollection
	{
		[DataMember(Name = "id")]
		public int ID { get; set; }

		[DataMember(Name = "name")]
		public string Name { get; set; }

		public List<ContentItem> Items { get; set; }
	}
}
