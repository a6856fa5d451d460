/*
 * Runs a wizard in which ControlChain pages are shown one at a time. SwitchPage asks the current
 * page to hide, then steps forward or back until a page accepts the data handed over. When the
 * init data names a soft, a SoftPage goes ahead of the select and installation pages; otherwise
 * the window opens maximized with the chain header collapsed. An About page can be shown outside
 * the chain. Closing is intercepted with a confirmation chosen by the displayed page. After close,
 * the soft list is saved, downloads are cleared and the updater may run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VelmeLio.Analytics;
using VelmeLio.Closing;
using VelmeLio.Controls;
using VelmeLio.Entities;
using VelmeLio.Utils;

namespace VelmeLio
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// This is the chain page at the cursor. It differs from CurrentControl while About is
		/// shown, and the indexer throws once the cursor has moved past either end.
		/// </summary>
		private PageUserControl ActiveControl
		{
			get
			{
				return this.ControlChain[this.CurrentControlIndex];
			}
		}

		/// <summary>
		/// Window_Closing picks its confirmation dialog by this control's Name.
		/// </summary>
		public PageUserControl CurrentControl
		{
			get
			{
				return (PageUserControl)this.GetValue(MainWindow.CurrentControlProperty);
			}
			set
			{
				this.SetValue(MainWindow.CurrentControlProperty, value);
			}
		}

		/// <summary>
		/// Changed only when SwitchPage lands on a page, not by ShowControlChain.
		/// </summary>
		public int CurrentIndex
		{
			get
			{
				return (int)this.GetValue(MainWindow.CurrentIndexProperty);
			}
			set
			{
				this.SetValue(MainWindow.CurrentIndexProperty, value);
			}
		}

		/// <summary>
		/// NextPage sets this when the chain runs out; Window_Closing then skips the end dialog and
		/// gives the page a final AppClosing hide.
		/// </summary>
		public bool CloseConfirmed { get; set; }

		public string LisenceUrl
		{
			get
			{
				return this.Settings.Config.Urls.Public.UserAgreement;
			}
		}

		public MainWindow(Settings settings, ContentManager manager)
		{
			this.Settings = settings;
			// Initialized before it is handed to the installation page below.
			this.SoftManager.Init();
			this.AboutPage = new AboutControl(this.Settings.Config);
			this.InitializeComponent();
			object data;
			// The SoftPage becomes entry 0 and receives the raw InitData; its callback moves
			// forward with a Cancel hide.
			if (manager.InitData.DefineSoft != null)
			{
				this.ControlChain.Add(new SoftPage(delegate
				{
					this.SwitchPage(ReasonHide.Cancel, this.Forward);
				}));
				data = manager.InitData;
				this.chainSoft.Text = string.Format("Установка {0}", manager.InitData.DefineSoft.Name);
				this.NameProgram = manager.InitData.DefineSoft.Name;
			}
			else
			{
				// Without a named soft, SelectControl is first and gets the additional soft plus
				// any offer.
				data = this.MakeInstallData(manager.InitData);
				this.WindowState = WindowState.Maximized;
				this.installChain.Visibility = Visibility.Collapsed;
			}
			this.Updater = new UpdaterLauncher(manager.Provider, null);
			this.InstallPage = new InstallationPage(this.SoftManager, this.ShowMessageBox, this.Updater.IsInstalled, this.NextPage);
			this.ControlChain.Add(new SelectControl(manager));
			this.ControlChain.Add(this.InstallPage);
			// The return of this first Showing is ignored, unlike in SwitchPage.
			this.ActiveControl.Showing(data);
			this.ShowControlChain();
			this.PreviousState = this.WindowState;
		}

		private void ShowControlChain()
		{
			this.NoChainPageViewing = false;
			this.CurrentControl = this.ActiveControl;
		}

		private InstallData MakeInstallData(InitData init)
		{
			// AdditionalSoft items come first and the offer, when present, is added last; AddRange
			// throws if AdditionalSoft is null.
			List<ContentItem> list = new List<ContentItem>();
			list.AddRange(init.AdditionalSoft);
			if (init.Offer != null)
			{
				list.Add(init.Offer);
			}
			return new InstallData
			{
				InstallList = list
			};
		}

		private bool Forward()
		{
			// Pre-increment moves the cursor even when the result is false; with 3 pages, index 2
			// becomes 3, which NextPage tests against Count.
			return ++this.CurrentControlIndex < this.ControlChain.Count;
		}

		private bool Backward()
		{
			// From index 0 this returns false and leaves the cursor at -1.
			return --this.CurrentControlIndex >= 0;
		}

		/// <summary>
		/// The current page can veto leaving through Hiding, which also returns the data for the
		/// next page. Pages whose Showing returns false are skipped. For example, from 0 with page
		/// 1 refusing, Forward lands on 2. If no page accepts, the displayed page stays while the
		/// cursor sits past the end.
		/// </summary>
		private void SwitchPage(ReasonHide reason, MainWindow.ToNext toNext)
		{
			object data;
			if (!this.CurrentControl.Hiding(reason, out data))
			{
				return;
			}
			while (toNext())
			{
				if (this.ActiveControl.Showing(data))
				{
					this.CurrentControl = this.ActiveControl;
					this.CurrentIndex = this.CurrentControlIndex;
					break;
				}
			}
		}

		public void NextPage()
		{
			this.SwitchPage(ReasonHide.Finish, this.Forward);
			// Reached only after the forward walk ran off the end. The first time, it closes with
			// CloseConfirmed already set; after that it only flags the closing handler.
			if (this.CurrentControlIndex >= this.ControlChain.Count)
			{
				if (!this.CloseConfirmed)
				{
					this.CloseConfirmed = true;
					this.Close();
					return;
				}
				this.ScheduleMainFormClose();
			}
		}

		private void FinishButton_Click(object sender, RoutedEventArgs e)
		{
			// While About is open, Finish returns to the chain instead of advancing.
			if (this.NoChainPageViewing)
			{
				this.ShowControlChain();
				return;
			}
			this.NextPage();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.SwitchPage(ReasonHide.Cancel, this.Backward);
		}

		private void AboutButton_Click(object sender, RoutedEventArgs e)
		{
			// A second click on About returns to the chain page at the cursor.
			if (this.CurrentControl != this.AboutPage)
			{
				this.NoChainPageViewing = true;
				this.CurrentControl = this.AboutPage;
				GAnalytics.Happened(Events.AboutScreenShown);
				return;
			}
			this.ShowControlChain();
		}

		public MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton button = MessageBoxButton.YesNo)
		{
			return MessageBox.Show(this, text, caption, button);
		}

		public void Checklocation(Window dialog)
		{
			// Otherwise the dialog is centered on this window. Left 100, Width 800 and a dialog
			// Width 400 give a dialog Left of 100 + 400 - 200 = 300.
			if (this.WindowState == WindowState.Maximized)
			{
				dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				return;
			}
			dialog.Left = this.Left + this.Width / 2.0 - dialog.Width / 2.0;
			dialog.Top = this.Top + this.Height / 2.0 - dialog.Height / 2.0;
		}

		private async void Window_Closing(object sender, CancelEventArgs e)
		{
			// The select and page screens always cancel the close and prompt; pageControl first
			// tries a Cancel hide. Any other name, or none, closes without a prompt.
			string name = this.CurrentControl.Name;
			if (name != null)
			{
				if (name != "pageControl")
				{
					if (name == "selectControl")
					{
						e.Cancel = true;
						installselectClosing closingWindow = new installselectClosing(this);
						this.Checklocation(closingWindow);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Soft_screen"));
						closingWindow.txtDescription.Text = "Если закрыть VelmeLio сейчас, выбранные программы не будут установлены.";
						closingWindow.screen = "Soft";
						closingWindow.ShowDialog();
					}
					else if (name == "page")
					{
						e.Cancel = true;
						installselectClosing closingWindow = new installselectClosing(this);
						this.Checklocation(closingWindow);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Offer_screen"));
						closingWindow.screen = "Offer";
						closingWindow.txtDescription.Text = "Если закрыть VelmeLio сейчас, программа " + this.NameProgram + " не будет установлена";
						closingWindow.ShowDialog();
					}
				}
				else
				{
					object data;
					// If the page refuses to hide, closing is cancelled and the stop-installation
					// prompt is shown.
					if (!this.CurrentControl.Hiding(ReasonHide.Cancel, out data))
					{
						e.Cancel = true;
						installselectClosing closingWindow = new installselectClosing(this);
						this.Checklocation(closingWindow);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Soft_screen"));
						closingWindow.txtDescription.Text = "Если закрыть VelmeLio сейчас, процесс установки будет прекращен.";
						closingWindow.screen = "Soft";
						closingWindow.ShowDialog();
					}
					else if (!this.shouldCloseMainForm && !this.CloseConfirmed)
					{
						e.Cancel = true;
						endClosing closingWindow = new endClosing(this);
						this.Checklocation(closingWindow);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Installing_screen"));
						closingWindow.ShowDialog();
					}
					else if (!this.shouldCloseMainForm && this.CloseConfirmed)
					{
						// A page can still block the close at this last AppClosing hide.
						e.Cancel = !this.CurrentControl.Hiding(ReasonHide.AppClosing, out data);
					}
					// After the await, WPF has already finished this event, so the delayed Close
					// is a separate, later request.
					if (this.shouldCloseMainForm)
					{
						await Task.Delay(30);
						this.Close();
					}
				}
			}
		}

		public void ScheduleMainFormClose()
		{
			// Only sets the flag; Window_Closing acts on it.
			this.shouldCloseMainForm = true;
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// Runs once the close is final. The CloseEvent is reported for whichever control was
			// last displayed, including About.
			this.SoftManager.Save();
			AppPaths.ClearDownloadDir();
			GAnalytics.Happened(this.CurrentControl.CloseEvent);
			if (this.InstallPage.NeedLaunchMain)
			{
				this.Updater.LaunchOrInstall();
			}
		}

		private void Window_StateChanged(object sender, EventArgs e)
		{
			this.PreviousState = this.WindowState;
		}

		private void EulaLink_Click(object sender, RoutedEventArgs e)
		{
			Helpers.OpenBrowser(this.Settings.Config.Urls.Public.UserAgreement);
			GAnalytics.Happened(Events.ToolBoxLink(Events.Link.EULA));
		}

		private void PolicyLink_Click(object sender, RoutedEventArgs e)
		{
			Helpers.OpenBrowser(this.Settings.Config.Urls.Public.PrivacyPolicy);
			GAnalytics.Happened(Events.ToolBoxLink(Events.Link.Privacy));
		}

		private void window_Activated(object sender, EventArgs e)
		{
			// While the shadow overlay is visible, activating the main window brings any open
			// confirmation or warning dialog back to the front.
			if (this.shadow.Visibility == Visibility.Visible)
			{
				endClosing endClosing = Application.Current.Windows.OfType<endClosing>().FirstOrDefault();
				installselectClosing installselectClosing = Application.Current.Windows.OfType<installselectClosing>().FirstOrDefault();
				WarningDelProgram warningDelProgram = Application.Current.Windows.OfType<WarningDelProgram>().FirstOrDefault();
				if (endClosing != null)
				{
					endClosing.Activate();
				}
				if (installselectClosing != null)
				{
					installselectClosing.Activate();
				}
				if (warningDelProgram != null)
				{
					warningDelProgram.Activate();
				}
			}
		}

		public static readonly DependencyProperty CurrentControlProperty = DependencyProperty.Register("CurrentControl", typeof(PageUserControl), typeof(MainWindow));

		public static readonly DependencyProperty CurrentIndexProperty = DependencyProperty.Register("CurrentIndex", typeof(int), typeof(MainWindow), new PropertyMetadata(0));

		private readonly Settings Settings;

		private readonly List<PageUserControl> ControlChain = new List<PageUserControl>();

		/// <summary>
		/// Cursor into ControlChain; it can sit at Count or -1 after walking off either end.
		/// </summary>
		private int CurrentControlIndex = 0;

		private readonly PageUserControl AboutPage;

		/// <summary>
		/// True while AboutPage is displayed in place of a chain page.
		/// </summary>
		private bool NoChainPageViewing;

		private readonly UpdaterLauncher Updater;

		private readonly InstallationPage InstallPage;

		private WindowState PreviousState;

		private bool shouldCloseMainForm;

		private string NameProgram = "";

		private readonly MySoftManager SoftManager = new MySoftManager();

		/// <summary>
		/// Moves the cursor one step and reports whether it is still inside the chain.
		/// </summary>
		private delegate bool ToNext();
	}
}
