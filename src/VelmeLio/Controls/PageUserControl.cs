using System.Windows;
using System.Windows.Controls;
using RenvaZa.GAnalitics;

namespace VelmeLio.Controls
{
	public enum ReasonHide
	{
		Finish = 0,
		Cancel,
		AppClosing
	}

	/// <summary>
	/// A page of the main window's chain: the window shows its Header and Footer, its buttons
	/// while ShowButtons is set, and enables "Далее" by IsEnabledFinish.
	/// </summary>
	public class PageUserControl : UserControl
	{
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(UserControl), typeof(PageUserControl));

		public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer", typeof(UserControl), typeof(PageUserControl));

		public static readonly DependencyProperty ShowButtonsProperty = DependencyProperty.Register("ShowButtons", typeof(bool), typeof(PageUserControl), new PropertyMetadata(true));

		public static readonly DependencyProperty IsEnabledFinishProperty = DependencyProperty.Register("IsEnabledFinish", typeof(bool), typeof(PageUserControl), new PropertyMetadata(true));

		public UserControl Header { get { return (UserControl)GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }

		public UserControl Footer { get { return (UserControl)GetValue(FooterProperty); } set { SetValue(FooterProperty, value); } }

		public bool ShowButtons { get { return (bool)GetValue(ShowButtonsProperty); } set { SetValue(ShowButtonsProperty, value); } }

		public bool IsEnabledFinish { get { return (bool)GetValue(IsEnabledFinishProperty); } set { SetValue(IsEnabledFinishProperty, value); } }

		internal GAEvent CloseEvent { get; set; }

		/// <summary>
		/// Called when the page comes up with the data of the page before; false skips the page.
		/// </summary>
		public virtual bool Showing(object data)
		{
			return true;
		}

		/// <summary>
		/// Called when the page is left; false keeps it. The data goes to the next page.
		/// </summary>
		public virtual bool Hiding(ReasonHide reason, out object data)
		{
			data = null;
			return true;
		}
	}
}
