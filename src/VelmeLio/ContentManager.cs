using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelmeLio.Entities;

namespace VelmeLio
{
	public class ContentManager
	{
		private const int SearchCollectionID = -1;

		private const string SearchCollectionName = "Результаты поиска";

		public DataProvider Provider { get; }

		public InitData InitData { get; } = new();

		public int AllCollectionIndex { get; private set; }

		private readonly Settings Settings;

		/// <summary>
		/// One object per program id: every call hands back the object made first, so picks made
		/// in one list show in every other.
		/// </summary>
		private readonly Dictionary<uint, ContentItem> Items = new();

		public ContentManager(DataProvider provider, Settings settings)
		{
			Provider = provider;
			Settings = settings;
		}

		public async Task Init()
		{
			if (uint.TryParse(Settings["soft"], out var id))
			{
				InitData.DefineSoft = Known(await Provider.GetSoftware(id));
			}

			var offers = await Provider.GetOffers();
			foreach (var offer in offers?.Selected ?? Enumerable.Empty<OfferSoftware>())
			{
				var item = await GetOffered(offer);
				if (item != null)
				{
					InitData.AdditionalSoft.Add(item);
				}
			}
			var first = offers?.Offer?.FirstOrDefault();
			if (first != null)
			{
				InitData.Offer = await GetOffered(first);
			}
		}

		public async Task<List<ContentCollection>> GetCollections()
		{
			var collections = await Provider.GetCollections();
			if (collections != null)
			{
				AllCollectionIndex = collections.FindIndex(c => c.ID == 0);
			}
			return collections;
		}

		public async Task<List<ContentItem>> GetCollectionItems(ContentCollection collection) =>
			Known(await Provider.GetSoftware(collection.ID));

		public async Task<ContentCollection> SearchContent(string query)
		{
			var items = Known(await Provider.Search(query));
			return items == null ? null : new ContentCollection
			{
				ID = SearchCollectionID,
				Name = SearchCollectionName,
				Items = items
			};
		}

		private async Task<ContentItem> GetOffered(OfferSoftware offer)
		{
			var item = Known(await Provider.GetSoftware(offer.ID));
			if (item != null)
			{
				item.Source = ContentItem.SourceType.Additional;
				item.Url = string.IsNullOrEmpty(offer.Url) ? item.Url : offer.Url;
				item.Args = offer.Args ?? item.Args;
				item.SilentArgs = offer.SilentArgs ?? item.SilentArgs;
			}
			return item;
		}

		private List<ContentItem> Known(List<ContentItem> items) => items?.Select(i => Known(i)).ToList();

		private ContentItem Known(ContentItem item)
		{
			if (item == null)
			{
				return null;
			}
			if (Items.TryGetValue(item.ID, out var known))
			{
				return known;
			}
			Items[item.ID] = item;
			return item;
		}
	}
}
