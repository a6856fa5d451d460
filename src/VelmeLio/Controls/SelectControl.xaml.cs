/*
 * Lets the user pick content items to install. Collections come from the ContentManager. The items
 * of the chosen collection, or of a search result, fill CurrentList, which is shown through a
 * grouped, custom-sorted ListCollectionView. Picked items live in SelectList across collection
 * switches and searches, and they are re-added to the shown list so they stay visible. Async loads
 * are checked against ListClearCount so stale results are dropped. Search text is debounced by a
 * one-shot timer, and Hiding hands the selection on as InstallData.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Timers;
using VelmeLio.Entities;
using VelmeLio.Analytics;
using VelmeLio.Converters;
using VelmeLio.Closing;

namespace VelmeLio.Controls
{
    public partial class SelectControl : PageUserControl, IGroupName
    {
        public static readonly DependencyProperty SilentModeProperty = DependencyProperty.Register("SilentMode", typeof(bool), typeof(SelectControl), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectTextProperty = DependencyProperty.Register("SelectText", typeof(string), typeof(SelectControl));

        public static readonly DependencyProperty SelectCountProperty = DependencyProperty.Register("SelectCount", typeof(int), typeof(SelectControl));

        public static readonly DependencyProperty SelectSizeProperty = DependencyProperty.Register("SelectSize", typeof(double), typeof(SelectControl));

        public bool SilentMode { get { return (bool)GetValue(SilentModeProperty); } set { SetValue(SilentModeProperty, value); } }

        public string SelectText { get { return (string)GetValue(SelectTextProperty); } set { SetValue(SelectTextProperty, value); } }

        public int SelectCount { get { return (int)GetValue(SelectCountProperty); } set { SetValue(SelectCountProperty, value); } }

        public double SelectSize { get { return (double)GetValue(SelectSizeProperty); } set { SetValue(SelectSizeProperty, value); } }

        private readonly ItemSort Sort = new ItemSort();

        /// <summary>
        /// Picked items in pick order; this list instance itself is passed on in Hiding.
        /// </summary>
        private readonly List<ContentItem> SelectList;

        /// <summary>
        /// Items on screen; it is cleared on every collection or search switch, and the view wraps
        /// it.
        /// </summary>
        private readonly ObservableCollection<ContentItem> CurrentList;

        private readonly ListCollectionView ViewList;

        private readonly ContentManager Manager;

        private ContentCollection CurrentCollection;

        /// <summary>
        /// A copy of the initial install list, used once by AdditionalSoftStats to report accepted
        /// and declined offers.
        /// </summary>
        private List<ContentItem> AdditionalSoft;

        private bool IsFirstInstall = true;

        private readonly UserControl MainFooter;

        private readonly NewVersionFooter VersionFooter;

        private UserControl OtherFooter;

        private const double AnimationDuration = 100;

        /// <summary>
        /// Bit 0 of Init.Flags; when it is set, Initialize unchecks the category button.
        /// </summary>
        private const uint CategoriesExpandedFlag = 1u;

        private readonly DoubleAnimation OpenAnimationWidth;

        private readonly DoubleAnimation CloseAnimationWidth;

        /// <summary>
        /// With AutoReset off it fires once, 200 ms after the last restart, which gives the search
        /// debounce.
        /// </summary>
        private readonly Timer SearchTimer = new Timer(200);

        /// <summary>
        /// Fires once, 1000 ms after the last keystroke, to report the query.
        /// </summary>
        private readonly Timer GASearchTimer = new Timer(1000);

        private bool HasSearchItems = false;

        private bool SearchMouseDownPreFocus = false;

        private InstallData Init;

        private string SearchString = string.Empty;

        public SelectControl(ContentManager manager)
        {
            Manager = manager;
            CloseEvent = Events.CloseSoft;
            SelectList = new List<ContentItem>();
            CurrentList = new ObservableCollection<ContentItem>();
            ViewList = new ListCollectionView(CurrentList);
            if (ViewList.GroupDescriptions != null)
            {
                // Groups items by IsSelect through a converter given this control, which
                // implements IGroupName.
                var group = new PropertyGroupDescription("IsSelect", new GroupNameConverter(this));
                ViewList.GroupDescriptions.Add(group);
            }
            ViewList.CustomSort = Sort;
            InitializeComponent();
            itemsList.ItemsSource = ViewList;
            var duration = TimeSpan.FromMilliseconds(AnimationDuration);
            // The panel width is read after InitializeComponent, so the animations run between 0
            // and the width set in XAML.
            OpenAnimationWidth = new DoubleAnimation(0, categoriesPanel.Width, duration);
            CloseAnimationWidth = new DoubleAnimation(categoriesPanel.Width, 0, duration);
            SearchTimer.Elapsed += SearchTimer_Elapsed;
            SearchTimer.AutoReset = false;
            GASearchTimer.Elapsed += GASearchTimer_Elapsed;
            GASearchTimer.AutoReset = false;
            Header = new SelectHeader("");
            MainFooter = Footer;
        }

        public override bool Showing(object data)
        {
            var init = data as InstallData;
            if (init != null)
            {
                Init = init;
                Initialize();
            }
            GAnalytics.Happened(Events.SoftScreenShown);
            return true;
        }

        private async void Initialize()
        {
            SilentMode = Init.SilentMode;
            // ToList makes a separate list, so later removals do not touch Init.InstallList.
            AdditionalSoft = Init.InstallList?.ToList() ?? new List<ContentItem>();
            var collections = await Manager.GetCollections();
            // Setting SelectedIndex raises SelectionChanged, which loads the collection through
            // SetSelectCollection.
            if (collections?.Count > 0)
            {
                collectionList.ItemsSource = collections;
                if (Init.InstallList?.Count() > 0)
                {
                    collectionList.SelectedIndex = Manager.AllCollectionIndex;
                    // Unchecking categoryBtn runs categoryBtn_Unchecked, which animates the panel
                    // back to its full width.
                    if ((Init.Flags & CategoriesExpandedFlag) == CategoriesExpandedFlag)
                    {
                        try
                        {
                            categoryBtn.IsChecked = false;
                        }
                        catch (InvalidOperationException) { /* suppress */ }
                    }
                }
                else
                {
                    collectionList.SelectedIndex = CCollectionDefault;
                }
            }
        }

        private async void SetCollectionItems(ContentCollection col)
        {
            // The clear count is captured before the await so a load finishing after another clear
            // can be spotted.
            var clearCount = ListClearCount;
            var items = await Manager.GetCollectionItems(col);
            // Items are dropped when the list was cleared for another collection or a search
            // while they loaded.
            if (items != null && clearCount == ListClearCount)
            {
                foreach (var i in items)
                {
                    AddContentItem(i);
                }
                // For a collection with a positive ID, picked items from other collections are
                // appended after its own items.
                if (CurrentCollection.ID > 0)
                {
                    var notExisted = SelectList.Where(c => !c.IsThereInCollection(CurrentCollection.ID));
                    foreach (var i in notExisted)
                    {
                        AddContentItem(i);
                    }
                }
                // Only the first load that is kept applies the initial install list.
                // SelectInitSoft then switches to the default collection, which starts a second
                // load.
                if (IsFirstSetCollectionItems)
                {
                    IsFirstSetCollectionItems = false;
                    SelectInitSoft();
                }
            }
        }

        private bool IsFirstSetCollectionItems = true;

        /// <summary>
        /// Incremented on each clear and only compared for equality, so wrapping around does not
        /// matter.
        /// </summary>
        private int ListClearCount;

        private void SetSearchItems(ContentCollection col)
        {
            if (col.Items != null)
            {
                foreach (var i in col.Items)
                {
                    AddContentItem(i);
                }
                // Picked items are appended after the search results unless the results already
                // contain them.
                foreach (var i in SelectList)
                {
                    if (!CurrentList.Contains(i))
                    {
                        AddContentItem(i);
                    }
                }
            }
        }

        private void ItemSelectionChange(ContentItem item)
        {
            // A selected item is being deselected here; an unselected item is selected in the else
            // branch.
            if (item.IsSelect)
            {
                // The item whose ID matches AdvancedParameter.Instance.ID gets a modal warning
                // before deselection is decided.
                if (AdvancedParameter.Instance.ID==item.ID)
                {
                    var mainWindow = App.Current.Windows.OfType<MainWindow>().FirstOrDefault();
                    WarningDelProgram warning = new WarningDelProgram(mainWindow, item.Name);
                    mainWindow.Checklocation(warning);
                    warning.ShowDialog();                    
                }
                // When Close is true the item stays selected, and the flag is reset so it affects
                // only this toggle.
                if (!AdvancedParameter.Instance.Close)
                {
                    item.IsSelect = false;
                    SelectList.Remove(item);
                    item.SelectIndex = 0;
                    // Once unpicked, an item from another collection no longer belongs on screen.
                    if (!item.IsThereInCollection(CurrentCollection.ID))
                    {
                        CurrentList.Remove(item);
                    }
                }
                else
                {
                    AdvancedParameter.Instance.Close = false;
                }
                
            }
            else
            {
                item.IsSelect = true;
                SelectList.Add(item);
                // Earlier picks get higher indexes: the first pick gets 9999, the second 9998.
                item.SelectIndex = 10000 - SelectList.Count;
            }
            // Finish is enabled only while at least one item is picked.
            IsEnabledFinish = SelectList.Count > 0;
            UpdateSelectInfo();
        }

        private void SetCurrentCollection(ContentCollection collection)
        {
            CurrentCollection = collection;
            if (CurrentCollection != null)
            {
                // Clearing and incrementing the count together invalidate any load still pending.
                // A null collection leaves the list as it is.
                CurrentList.Clear();
                ListClearCount++;
                SetCollectionItems(CurrentCollection);
            }
        }

        private void SetSelectCollection(bool userChoise)
        {
            var col = collectionList.SelectedItem as ContentCollection;
            // The header is rebuilt with the collection name. The cast assumes the selected item
            // is a ContentCollection.
            Header = new SelectHeader(col.Name);
            SetCurrentCollection(col);
            // Only user choices are reported; restoring the collection after a search is not.
            if (userChoise)
            {
                GAnalytics.Happened(Events.SelectCategory(col.Name));
            }
        }

        private async void SearchContent(string query)
        {
            // The text may have dropped below two characters after the timer started; a search is
            // then skipped, and a result for text that has changed meanwhile is dropped.
            if (HasSearchItems)
            {
                var collection = await Manager.SearchContent(query);
                if (query == SearchString)
                {
                    SetSearchCollection(collection);
                }
            }
        }

        private void SetSearchCollection(ContentCollection collection)
        {
            CurrentCollection = collection;
            if (CurrentCollection != null)
            {
                // Same clear-and-invalidate step as SetCurrentCollection, so a pending collection
                // load cannot mix into the results.
                CurrentList.Clear();
                ListClearCount++;
                SetSearchItems(CurrentCollection);
            }
        }

        private void ChangeItemSelectionFromEvent(RoutedEventArgs e)
        {
            // The item comes from the DataContext of the element that raised the event, so
            // double-click, the add button and Enter all reach it.
            var selected = (e.OriginalSource as FrameworkElement).DataContext as ContentItem;
            if (selected != null)
            {
                ItemSelectionChange(selected);
                // Refresh regroups and resorts, because IsSelect has just changed.
                ViewList.Refresh();
                // IsSelect is read after the toggle, so the event reports the new state.
                GAnalytics.Happened(selected.IsSelect ? Events.SoftAdded(selected.Name) : Events.SoftRemoved(selected.Name));
            }
        }

        private void collectionList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetSelectCollection(true);
        }

        private void itemsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ChangeItemSelectionFromEvent(e);
        }

        private void searchTexBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Two or more characters start a search. Each keystroke restarts both timers, so
            // searching waits for a 200 ms pause.
            if (searchTexBox.Text.Length > 1)
            {
                HasSearchItems = true;
                SearchString = searchTexBox.Text;
                SearchTimer.Stop();
                SearchTimer.Start();
                GASearchTimer.Stop();
                GASearchTimer.Start();
            }
            else if (HasSearchItems)
            {
                HasSearchItems = false;
                SearchString = string.Empty;
                SearchTimer.Stop();
                GASearchTimer.Stop();
                SetSelectCollection(false);
            }
        }

        private void SearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (HasSearchItems)
            {
                // Elapsed fires on a thread-pool thread, so the search is posted to the UI thread.
                // SearchString is read when the post runs.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    SearchContent(SearchString);
                }));
            }
        }

        private void GASearchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This runs on the timer thread and reports whatever the query is at that moment.
            GAReport.SearchSend.Send(SearchString);
        }

        private void searchTexBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Clearing the text goes through TextChanged, which restores the collection.
                searchTexBox.Text = string.Empty;
            }
        }

        private void addButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeItemSelectionFromEvent(e);
        }

        private void itemsList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var item = e.OriginalSource as ListBoxItem;
                if (item != null && item.IsSelected)
                {
                    // The index is taken before the toggle and clamped to the last row. Regrouping
                    // moves the item, so the cursor is put back on the same row, unless the list
                    // is empty (index -1).
                    var i = itemsList.SelectedIndex;
                    if (i >= ViewList.Count)
                    {
                        i = ViewList.Count - 1;
                    }
                    ChangeItemSelectionFromEvent(e);
                    if (i >= 0)
                    {
                        itemsList.SelectedIndex = i;
                    }
                }
            }
        }

        private void AdditionalSoftStats()
        {
            // The statistics are reported only on the first successful Hiding.
            if (IsFirstInstall)
            {
                IsFirstInstall = false;
                // Every picked item that is not from the main source counts as an accepted offer
                // and is taken out of the offer list.
                foreach (var i in SelectList.Where(i => i.Source != ContentItem.SourceType.Main))
                {
                    AdditionalSoft.Remove(i);
                    GAnalytics.Happened(Events.OfferAccept(i.Name));
                }
                // Offers still in the list with the Additional source were not picked and count as
                // declined.
                foreach (var i in AdditionalSoft)
                {
                    if (i.Source == ContentItem.SourceType.Additional)
                    {
                        GAnalytics.Happened(Events.OfferDecline(i.Name));
                    }
                }
                AdditionalSoft.Clear();
            }
        }

        private void ShowMainFooter()
        {
            if (Footer != MainFooter)
            {
                Footer = MainFooter;
            }
        }

        private void HideMainFooter()
        {
            if (OtherFooter != null && Footer != OtherFooter)
            {
                Footer = OtherFooter;
            }
        }

        private void SelectInitSoft()
        {
            // Each initial item is toggled; an item that arrives unselected becomes selected.
            foreach (var i in Init.InstallList ?? Enumerable.Empty<ContentItem>())
            {
                ItemSelectionChange(i);
                if (i.Source == ContentItem.SourceType.Additional)
                {
                    GAnalytics.Happened(Events.OfferShown(i.Name));
                }
            }
            // With a non-empty initial list, the view moves from the all-items collection to the
            // default collection.
            if (Init.InstallList?.Count() > 0)
            {
                collectionList.SelectedIndex = CCollectionDefault;
            }
        }

        private void SetCategoriesVisible(bool visible)
        {
            var animation = visible ? OpenAnimationWidth : CloseAnimationWidth;
            categoriesPanel.BeginAnimation(WidthProperty, animation);
        }

        private void AddContentItem(ContentItem i)
        {
            // Records arrival order: the first item added after a clear gets 0, the next 1, and so
            // on.
            i.OrderIndex = CurrentList.Count;
            CurrentList.Add(i);
        }

        private void UpdateSelectInfo()
        {
            SelectSize = 0;
            if (SelectList.Count > 0)
            {
                // The size is the sum of the picked items' SizeMB; for example, 120.5 and 30 give
                // 150.5.
                foreach (var i in SelectList)
                {
                   SelectSize += i.SizeMB;
                }
            }
            SelectCount = SelectList.Count;
        }

        private void searchTexBox_GotFocus(object sender, RoutedEventArgs e)
        {
            GAReport.SearchFocus.Send();
        }

        private void searchTexBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SearchMouseDownPreFocus = true;
        }

        private void searchTexBox_LostFocus(object sender, RoutedEventArgs e)
        {
            SearchMouseDownPreFocus = false;
        }

        /// <summary>
        /// A checked button collapses the category panel, and an unchecked one expands it.
        /// </summary>
        private void categoryBtn_Checked(object sender, RoutedEventArgs e)
        {
            SetCategoriesVisible(false);
        }

        private void categoryBtn_Unchecked(object sender, RoutedEventArgs e)
        {
            SetCategoriesVisible(true);
        }

        private Tuple<SortCriterion, ListSortDirection> FromColumnSortOrder(SortCriterion target, ColumnSortOrder order)
        {
            // Off maps to no criterion with ascending direction; Descending maps to descending,
            // and any other order to ascending.
            var sortCriterion = order == ColumnSortOrder.Off ? SortCriterion.None : target;
            var sortOrder =  order == ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            return new Tuple<SortCriterion, ListSortDirection>(sortCriterion, sortOrder);
        }

        private ColumnHeader sortHeader = null;

        private bool inSortChange = false;

        private void SetSortFor(SortCriterion criterion, ColumnHeader header, ColumnSortOrder order)
        {
            // Calls made while a change is in progress are ignored, such as any raised while the
            // previous header is reset.
            if (!inSortChange)
            {
                inSortChange = true;
                // The previous header is reset so that only one column shows a sort order.
                if (sortHeader != header)
                {
                    sortHeader?.Reset();
                    sortHeader = header;
                }
                var sort = FromColumnSortOrder(criterion, order);
                Sort.Change(sort.Item1, sort.Item2);
                ViewList.Refresh();
                inSortChange = false;
            }
        }

        private void categoryHeader_SortOrderChanged(object sender, SortOrderChangedEventArgs e)
        {
            SetSortFor(SortCriterion.Category, categoryHeader, e.Order);
        }

        private void raitingHeader_SortOrderChanged(object sender, SortOrderChangedEventArgs e)
        {
            SetSortFor(SortCriterion.Raiting, raitingHeader, e.Order);
        }

        private void updateHeader_SortOrderChanged(object sender, SortOrderChangedEventArgs e)
        {
            SetSortFor(SortCriterion.Update, updateHeader, e.Order);
        }

        private void itemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e?.AddedItems.Count > 0 && e.AddedItems[0] is ContentItem)
            {
                GAnalytics.Happened(Events.SoftInfoExpand);
            }
        }

        private void silentModeCheckBox_Click(object sender, RoutedEventArgs e)
        {
            GAnalytics.Happened(silentModeCheckBox.IsChecked == true ? Events.SilentModeOn : Events.SilentModeOff);
        }

        public override bool Hiding(ReasonHide reason, out object data)
        {
            data = null;
            // When the app is closing, the page is let go with no data.
            if (reason == ReasonHide.AppClosing)
            {
                return true;
            }
            // With a selection, the picks go on to installation along with the initial background
            // list and the silent-mode choice; with none, the page stays.
            if (SelectList.Count > 0)
            {
                AdditionalSoftStats();
                data = new InstallData
                {
                    InstallList = SelectList,
                    BackgroundList = Init?.BackgroundList,
                    SilentMode = SilentMode
                };
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index of the collection shown by default, the first in the list.
        /// </summary>
        private const int CCollectionDefault = 0;

        public string GetGroupName(bool isSelect)
        {
            // The picked group is named Select when no install data arrived, and Setup otherwise;
            // the unpicked group takes the current collection's name, or Default.
            if (isSelect)
            {
                return (Init == null) ? GroupNames.Select : GroupNames.Setup;
            }
            else
            {                
                return (CurrentCollection==null) ? GroupNames.Default : CurrentCollection.Name;
            }
        }
    }
}
