/*
 * Data contracts for a serialized configuration, mapped by the key names in each DataMember
 * attribute. Config is the root and holds a settings section, an update section and a URL section.
 * The URL section splits into public page links and API endpoints. AZConfig carries a client
 * country, and Regkeys and Urls are further small contracts that stand on their own.
 * Settings.NewVersionUpdate reads Config.Update to decide whether a newer version is offered.
 */
using System;
using System.Runtime.Serialization;

namespace VelmeLio.Entities
{
	[DataContract]
	public class AZClient
	{
		[DataMember(Name = "country")]
		public string Country { get; set; }
	}
	
	[DataContract]
	public class AZConfig
	{
		[DataMember(Name = "client")]
		public AZClient Client { get; set; }
	}
	
	[DataContract]
	public class SettingsConfig
	{
		[DataMember(Name = "ga_id")]
		public string GAID { get; set; }

		/// <summary>
		/// Neither readonly field has a DataMember attribute, so neither is mapped to any key in
		/// the serialized document.
		/// </summary>
		public readonly string GA_SectetKey   = "YOUR_GA_API_SECRET";
		
		public readonly string GA_MeasurementId = "YOUR_GA_MEASUREMENT_ID";
	}

	[DataContract]
	public class UpdateConfig
	{
		[DataMember(Name = "version")]
		public string Version { get; set; }
		
		/// <summary>
		/// The property name differs from its key, so search by "force" when tracing the document.
		/// </summary>
		[DataMember(Name = "force")]
		public bool IsCriticalVersion { get; set; }

		[DataMember(Name = "url")]
		public string Url { get; set; }
	}

	[DataContract]
	public class UrlsConfig
	{
		[DataMember(Name = "public")]
		public PublicUrls Public { get; set; }
		
		[DataMember(Name = "api")]
		public ApiUrls Api { get; set; }
	}

	[DataContract]
	public class PublicUrls
	{
		[DataMember(Name = "home")]
		public string Home { get; set; }

		[DataMember(Name = "privacy_policy")]
		public string PrivacyPolicy { get; set; }

		[DataMember(Name = "user_agreement")]
		public string UserAgreement { get; set; }

		[DataMember(Name = "how_to_delete")]
		public string HowToDelete { get; set; }

		[DataMember(Name = "reviews")]
		public string Reviews { get; set; }

		[DataMember(Name = "notifications")]
		public string Notifications { get; set; }
		
		[DataMember(Name = "silent_mode")]
		public string SilentInfo { get; set; }
		
		[DataMember(Name = "time_saving")]
		public string TimeSaving { get; set; }
	}
	
	[DataContract]
	public class ApiUrls
	{
		[DataMember(Name = "collections")]
		public string Collections { get; set; }

		[DataMember(Name = "software")]
		public string Software { get; set; }

		[DataMember(Name = "search")]
		public string Search { get; set; }

		[DataMember(Name = "offers")]
		public string Offers { get; set; }
	}
	
	/// <summary>
	/// The serialized document has three sections: "settings", "update" and "urls".
	/// </summary>
	[DataContract]
	public class Config
	{
		[DataMember(Name = "settings")]
		public SettingsConfig Settings { get; set; }
		
		[DataMember(Name = "update")]
		public UpdateConfig Update { get; set; }
		
		[DataMember(Name = "urls")]
		public UrlsConfig Urls { get; set; }
	}
	
	/// <summary>
	/// The key name contains hyphens, which a C# identifier cannot hold, so the attribute supplies
	/// it.
	/// </summary>
	[DataContract]
	public class Regkeys
	{
		[DataMember(Name = "key-to-find")]
		public string Key { get; set; }
	}
	
	[DataContract]
	public class Urls
	{
		[DataMember(Name = "eula")]
		public string Eula { get; set; }
		
		[DataMember(Name = "privacy")]
		public string Privacy { get; set; }
	}
}
