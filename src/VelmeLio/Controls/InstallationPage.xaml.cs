/*
 * Shows installation progress for the InstallData passed to Showing: it starts the Installer and
 * binds the installer's view list to the page. When the installer raises Complete, the handler
 * restores the buttons on the UI thread, registers the installed items with the soft manager and,
 * if a launch was requested, calls the Next action. A launch can be requested before completion,
 * by a Finish hide or by the main install button; after completion the button calls Next at once.
 * Hiding refuses to leave the page while the installer reports an installation in progress.
 */
using System;
using System.Windows;
using VelmeLio.Analytics;
using VelmeLio.Entities;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;

namespace VelmeLio.Controls
{
    public partial class InstallationPage : PageUserControl
    {
        public delegate MessageBoxResult ShowMessageFunc(string text, string caption, MessageBoxButton button);

        public bool IsInstalling { get; set; }

        private readonly Installer Installer = new Installer();

        private readonly MySoftManager SoftManager;

        private readonly ShowMessageFunc ShowMessageBox;

        public bool NeedLaunchMain { get; set; }

        private readonly InstallationFooter InstallFooter;

        private readonly Action Next;

        public InstallationPage(MySoftManager softManager,
            ShowMessageFunc showMessageFunc, bool hideInstallButton, Action next)
        {
            SoftManager = softManager;
            // The handler is subscribed before any install can start, so no completion is missed.
            Installer.Complete += Complete;
            ShowMessageBox = showMessageFunc;
            Next = next;
            CloseEvent = Events.CloseInstall;
            InitializeComponent();
            installButton.Visibility = hideInstallButton ? Visibility.Collapsed : Visibility.Visible;
            Header = new InstallationHeader();
            // The footer is null if it is not an InstallationFooter, which is why its uses are
            // null-conditional.
            InstallFooter = Footer as InstallationFooter;
        }

        public override bool Showing(object data)
        {
            // Data of any other type still shows the page but starts no install.
            if (data is InstallData d)
            {
                GAnalytics.Happened(Events.InstallScreenShown);
                IsInstalling = true;
                ShowButtons = false;
                InstallFooter?.ShowInstall();
                Installer.Install(d);
                contentList.ItemsSource = Installer.ViewList;
            }
            return true;
        }

        public override bool Hiding(ReasonHide reason, out object data)
        {
            data = null;
            // Finish counts as a request to launch the main program once installation completes.
            if (reason == ReasonHide.Finish)
            {
                NeedLaunchMain = true;
                GAnalytics.Happened(Events.GetUpdaterPressLower);
            }
            // While installing, the page can never be left, whatever the reason.
            if (Installer.IsInstalation)
            {
                return false;
            }
            // Cancel leaves the page without aborting or unbinding the list.
            if (reason == ReasonHide.Cancel)
            {
                return true;
            }
            Installer.Abort();
            contentList.ItemsSource = null;
            IsInstalling = false;
            return true;
        }

        private void Complete()
        {
            // BeginInvoke runs the updates on the page's dispatcher thread, whatever thread raises
            // Complete.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                IsInstalling = false;
                ShowButtons = true;
                InstallFooter?.ShowComplete();
                AddMySoft();
                if (NeedLaunchMain)
                {
                    Next();
                }
            }));
        }

        private void MainInstallButton_Click(object sender, RoutedEventArgs e)
        {
            NeedLaunchMain = true;            
            // During an install only the flag is set, and Complete calls Next later; otherwise
            // Next runs now.
            if (!IsInstalling)
            {
                Next();
            }
            GAnalytics.Happened(Events.GetUpdaterPressUpper);
        }

        private void AddMySoft()
        {
            foreach (var i in Installer.InstalledItems)
            {
                // Each installed item is registered under its ID, labelled with its ID and
                // version; for example, ID "abc" and version "1.2" give "abc 1.2".
                SoftManager.Add(i.ID, string.Format("{0} {1}", i.ID, i.Version));
            }
        }
    }
}
