/*
 * Describes the offer section of a serialized document as two lists of software entries,
 * "selected" and "offer". Each entry has an id, a download URL, normal and silent arguments, and
 * conditions. The conditions cover uninstall, allowed and forbidden country lists, and a custom
 * rule. Only the mapping is shown here, so how the conditions are checked is not visible.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace VelmeLio.Entities
{
	[DataContract]
	public class OfferSoftware
	{
		[DataMember(Name = "id")]
		public uint ID { get; set; }

		[DataMember(Name = "url")]
		public string Url { get; set; }

		[DataMember(Name = "args")]
		public string Args { get; set; }
		
		[DataMember(Name = "silent_args")]
		public string SilentArgs { get; set; }
		
		[DataMember(Name = "conditions")]
		public Conditions Cond { get; set; }
	}
	
	[DataContract]
	public class Offers
	{
		[DataMember(Name = "selected")]
		public IEnumerable<OfferSoftware> Selected { get; set; }
		
		[DataMember(Name = "offer")]
		public IEnumerable<OfferSoftware> Offer { get; set; }
	}

	[DataContract]	
	public class Conditions
	{
		[DataMember(Name = "uninstall")]
		public string Uninstall { get; set; }

		[DataMember(Name = "countries")]
		public Countries Countries { get; set; }

		[DataMember(Name = "custom")]
		public string Custom { get; set; }
	}

	[DataContract]	
	public class Countries
	{
		[DataMember(Name = "allowed")]
		public IEnumerable<string> Allowed { get; set; }

		[DataMember(Name = "forbidden")]
		public IEnumerable<string> Forbidden { get; set; }
	}
}
