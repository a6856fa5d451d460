using System;
using System.Collections;
using System.ComponentModel;
using VelmeLio.Entities;

namespace VelmeLio.Controls
{
    public enum SortCriterion
    {
        None,
        Category,
        Raiting,
        Update
    }

    /// <summary>
    /// Orders the program list: picked programs first in pick order, then the chosen criterion in
    /// its direction, then load order.
    /// </summary>
    public class ItemSort : IComparer
    {
        private SortCriterion Criterion = SortCriterion.None;

        private ListSortDirection Direction = ListSortDirection.Ascending;

        public void Change(SortCriterion criterion, ListSortDirection direction)
        {
            Criterion = criterion;
            Direction = direction;
        }

        public int Compare(object x, object y)
        {
            var a = (ContentItem)x;
            var b = (ContentItem)y;
            // Later picks have smaller SelectIndex and unpicked programs have 0, so a higher
            // index comes first.
            var result = b.SelectIndex.CompareTo(a.SelectIndex);
            if (result != 0)
            {
                return result;
            }
            result = CompareByCriterion(a, b);
            if (result != 0)
            {
                return Direction == ListSortDirection.Descending ? -result : result;
            }
            return a.OrderIndex.CompareTo(b.OrderIndex);
        }

        private int CompareByCriterion(ContentItem a, ContentItem b)
        {
            switch (Criterion)
            {
                case SortCriterion.Category:
                    return string.Compare(a.Category, b.Category, StringComparison.CurrentCulture);
                case SortCriterion.Raiting:
                    return a.Rating.CompareTo(b.Rating);
                case SortCriterion.Update:
                    // Dates come as "yyyy-MM-dd", so the string order is the date order.
                    return string.CompareOrdinal(a.Update, b.Update);
                default:
                    return 0;
            }
        }
    }
}
