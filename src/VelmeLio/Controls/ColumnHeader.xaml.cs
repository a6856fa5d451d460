using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeLio.Controls
{
    public enum ColumnSortOrder
    {
        Off,
        Ascending,
        Descending
    }

    public class SortOrderChangedEventArgs : EventArgs
    {
        public ColumnSortOrder Order { get; set; }
    }

    /// <summary>
    /// A column title; each click moves its order Off → Ascending → Descending → Off.
    /// </summary>
    public partial class ColumnHeader : UserControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ColumnHeader));

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public event EventHandler<SortOrderChangedEventArgs> SortOrderChanged;

        private ColumnSortOrder Order = ColumnSortOrder.Off;

        public ColumnHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Back to Off without raising SortOrderChanged.
        /// </summary>
        public void Reset()
        {
            SetOrder(ColumnSortOrder.Off);
        }

        private void SetOrder(ColumnSortOrder order)
        {
            Order = order;
            orderMark.Text = order == ColumnSortOrder.Ascending ? "▲" : order == ColumnSortOrder.Descending ? "▼" : string.Empty;
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetOrder(Order == ColumnSortOrder.Off ? ColumnSortOrder.Ascending
                : Order == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending
                : ColumnSortOrder.Off);
            SortOrderChanged?.Invoke(this, new SortOrderChangedEventArgs { Order = Order });
        }
    }
}
