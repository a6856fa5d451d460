/*
 * Checks ItemSort's ordering by sorting six fixed items under each criterion and direction. Items
 * with SelectIndex above zero count as picked and come first, highest SelectIndex first, so 5
 * (9999) precedes 4 (9998). The rest follow the chosen criterion, with ties broken by OrderIndex,
 * which equals the ID.
 */
using System.ComponentModel;
using System.Linq;
using VelmeLio.Controls;
using VelmeLio.Entities;
using Xunit;

namespace VelmeLio.Tests
{
	public class ItemSortTests
	{
		private static ContentItem Item(uint id, string category, double rating, string update, int selectIndex = 0) =>
			new() { ID = id, Category = category, Rating = rating, Update = update, OrderIndex = (int)id, SelectIndex = selectIndex, IsSelect = selectIndex > 0 };

		private static readonly ContentItem[] Items =
		{
			Item(0, "Офис", 4.0, "2026-01-01"),
			Item(1, "Браузеры", 4.5, "2025-05-05"),
			Item(2, "Антивирусы", 3.0, "2026-06-06"),
			Item(3, "Браузеры", 4.5, "2024-01-01"),
			Item(4, "Офис", 1.0, "2020-01-01", 9998),
			Item(5, "Антивирусы", 5.0, "2027-01-01", 9999)
		};

		private static uint[] Sorted(ItemSort sort)
		{
			// The input is reversed so a result in ID order cannot come from the array's starting
			// order.
			var items = Items.Reverse().ToArray();
			System.Array.Sort(items, sort);
			return items.Select(i => i.ID).ToArray();
		}

		[Fact]
		public void PickedProgramsComeFirstInPickOrderThenTheCriterionThenLoadOrder()
		{
			var sort = new ItemSort();
			// By default, picked items come first and the rest follow load order: 0 1 2 3.
			Assert.Equal(new uint[] { 5, 4, 0, 1, 2, 3 }, Sorted(sort));

			sort.Change(SortCriterion.Category, ListSortDirection.Ascending);
			// Category compares strings: Антивирусы (2) before Браузеры (1, 3) before Офис (0).
			// Descending flips only the criterion, so the tie still puts 1 before 3.
			Assert.Equal(new uint[] { 5, 4, 2, 1, 3, 0 }, Sorted(sort));
			sort.Change(SortCriterion.Category, ListSortDirection.Descending);
			Assert.Equal(new uint[] { 5, 4, 0, 1, 3, 2 }, Sorted(sort));

			sort.Change(SortCriterion.Raiting, ListSortDirection.Ascending);
			// Ratings 3.0, 4.0, 4.5 and 4.5 give 2 0 1 3; picked 5 and 4 stay ahead although 5
			// rates highest and 4 lowest.
			Assert.Equal(new uint[] { 5, 4, 2, 0, 1, 3 }, Sorted(sort));
			sort.Change(SortCriterion.Raiting, ListSortDirection.Descending);
			Assert.Equal(new uint[] { 5, 4, 1, 3, 0, 2 }, Sorted(sort));

			// Update orders the date strings: 2024 (3), 2025 (1), 2026-01 (0), 2026-06 (2).
			sort.Change(SortCriterion.Update, ListSortDirection.Ascending);
			Assert.Equal(new uint[] { 5, 4, 3, 1, 0, 2 }, Sorted(sort));
			sort.Change(SortCriterion.Update, ListSortDirection.Descending);
			Assert.Equal(new uint[] { 5, 4, 2, 0, 1, 3 }, Sorted(sort));

			// None ignores the direction and falls back to load order.
			sort.Change(SortCriterion.None, ListSortDirection.Descending);
			Assert.Equal(new uint[] { 5, 4, 0, 1, 2, 3 }, Sorted(sort));
		}
	}
}
