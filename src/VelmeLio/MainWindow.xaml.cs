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
		private PageUserControl ActiveControl
		{
			get
			{
				return this.ControlChain[this.CurrentControlIndex];
			}
		}

		public PageUserControl CurrentControl
		{
			get
			{
				return (PageUserControl)base.GetValue(MainWindow.CurrentControlProperty);
			}
			set
			{
				base.SetValue(MainWindow.CurrentControlProperty, value);
			}
		}

		public int CurrentIndex
		{
			get
			{
				return (int)base.GetValue(MainWindow.CurrentIndexProperty);
			}
			set
			{
				base.SetValue(MainWindow.CurrentIndexProperty, value);
			}
		}

		public bool buttonFlag { get; set; }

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
			this.SoftManager.Init();
			this.AboutPage = new AboutControl(this.Settings.Config);
			this.InitializeComponent();
			object obj;
			if (manager.InitData.DefineSoft != null)
			{
				this.ControlChain.Add(new SoftPage(delegate
				{
					this.SwitchPage(ReasonHide.Cancel, new MainWindow.ToNext(this.Forward));
				}));
				obj = manager.InitData;
				this.chainSoft.Text = string.Format("Установка {0}", manager.InitData.DefineSoft.Name);
				this.NameProgram = manager.InitData.DefineSoft.Name;
			}
			else
			{
				obj = this.MakeInstallData(manager.InitData);
				this.WindowState = WindowState.Maximized;
				this.installChain.Visibility = Visibility.Collapsed;
			}
			this.Updater = new UpdaterLauncher(manager.Provider, null);
			this.InstallPage = new InstallationPage(this.SoftManager, new InstallationPage.ShowMessageFunc(this.ShowMessageBox), this.Updater.IsInstalled, new Action(this.NextPage));
			this.ControlChain.Add(new SelectControl(manager));
			this.ControlChain.Add(this.InstallPage);
			this.ActiveControl.Showing(obj);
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
			int num = this.CurrentControlIndex + 1;
			this.CurrentControlIndex = num;
			return num < this.ControlChain.Count;
		}

		private bool Backward()
		{
			int num = this.CurrentControlIndex - 1;
			this.CurrentControlIndex = num;
			return num >= 0;
		}

		private void SwitchPage(ReasonHide reason, MainWindow.ToNext toNext)
		{
			object obj;
			if (!this.CurrentControl.Hiding(reason, out obj))
			{
				return;
			}
			while (toNext())
			{
				if (this.ActiveControl.Showing(obj))
				{
					this.CurrentControl = this.ActiveControl;
					this.CurrentIndex = this.CurrentControlIndex;
					break;
				}
			}
		}

		public void NextPage()
		{
			this.SwitchPage(ReasonHide.Finish, new MainWindow.ToNext(this.Forward));
			if (this.CurrentControlIndex >= this.ControlChain.Count)
			{
				if (!this.buttonFlag)
				{
					this.buttonFlag = true;
					base.Close();
					return;
				}
				this.ScheduleMainFormClose();
			}
		}

		private void FinishButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.NoChainPageViewing)
			{
				this.ShowControlChain();
				return;
			}
			this.NextPage();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.SwitchPage(ReasonHide.Cancel, new MainWindow.ToNext(this.Backward));
		}

		private void AboutButton_Click(object sender, RoutedEventArgs e)
		{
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

		public void Checklocation(Window endClosing)
		{
			if (base.WindowState == WindowState.Maximized)
			{
				endClosing.WindowStartupLocation = WindowStartupLocation.CenterScreen;
				return;
			}
			endClosing.Left = base.Left + (double)this.Width / 2.0 - endClosing.Width / 2.0;
			endClosing.Top = base.Top + (double)this.Height / 2.0 - endClosing.Height / 2.0;
		}

		private async void Window_Closing(object sender, CancelEventArgs e)
		{
			string name = this.CurrentControl.Name;
			if (name != null)
			{
				if (!(name == "pageControl"))
				{
					if (name == "selectControl")
					{
						e.Cancel = true;
						installselectClosing releasess = new installselectClosing(this);
						this.Checklocation(releasess);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Soft_screen"));
						releasess.txtDescription.Text = "Если закрыть VelmeLio сейчас, выбранные программы не будут установлены.";
						releasess.speak = "Soft";
						releasess.ShowDialog();
					}
					else if (name == "page")
					{
						e.Cancel = true;
						installselectClosing releases = new installselectClosing(this);
						this.Checklocation(releases);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Offer_screen"));
						releases.speak = "Offer";
						releases.txtDescription.Text = "Если закрыть VelmeLio сейчас, программа " + this.NameProgram + " не будет установлена";
						releases.ShowDialog();
					}
				}
				else
				{
					object obj;
					if (!this.CurrentControl.Hiding(ReasonHide.Cancel, out obj))
					{
						e.Cancel = true;
						installselectClosing release = new installselectClosing(this);
						this.Checklocation(release);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Soft_screen"));
						release.txtDescription.Text = "Если закрыть VelmeLio сейчас, процесс установки будет прекращен.";
						release.speak = "Soft";
						release.ShowDialog();
					}
					else if (!this.shouldCloseMainForm && !this.buttonFlag)
					{
						e.Cancel = true;
						endClosing closingWindow = new endClosing(this);
						this.Checklocation(closingWindow);
						GAnalytics.Happened(Events.ScreenAreYouShure("Shown", "Installing_screen"));
						closingWindow.ShowDialog();
					}
					else if (!this.shouldCloseMainForm && this.buttonFlag)
					{
						e.Cancel = !this.CurrentControl.Hiding(ReasonHide.AppClosing, out obj);
					}
					if (this.shouldCloseMainForm)
					{
						await Task.Delay(30);
						base.Close();
					}
				}
			}
		}

		public void ScheduleMainFormClose()
		{
			this.shouldCloseMainForm = true;
		}

		private void Window_Closed(object sender, EventArgs e)
		{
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
			this.PreviousState = base.WindowState;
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
			if (this.shadow.Visibility == Visibility.Visible)
			{
				endClosing endClosing = Application.Current.Windows.OfType<endClosing>().FirstOrDefault<endClosing>();
				installselectClosing installselectClosing = Application.Current.Windows.OfType<installselectClosing>().FirstOrDefault<installselectClosing>();
				WarningDelProgram warningDelProgram = Application.Current.Windows.OfType<WarningDelProgram>().FirstOrDefault<WarningDelProgram>();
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

		private int CurrentControlIndex = 0;

		private readonly PageUserControl AboutPage;

		private bool NoChainPageViewing;

		private readonly UpdaterLauncher Updater;

		private readonly InstallationPage InstallPage;

		private WindowState PreviousState;

		private bool shouldCloseMainForm;

		private string NameProgram = "";

		private readonly MySoftManager SoftManager = new MySoftManager();

		private delegate bool ToNext();
	}
}
