/*
 * Confirmation dialog shown over the main window while the installing screen is active. Opening it
 * makes the main window's shadow visible, and Window_Closing collapses the shadow and clears any
 * hand cursor. The install button records an analytics event, sets CloseConfirmed on the main
 * window and moves it to the next page. The exit button records a declined event for the
 * installing screen and shuts the whole application down.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelmeLio.Analytics;

namespace VelmeLio.Closing
{
    public partial class endClosing : Window
    {
        private MainWindow mainWindow;
        public endClosing(MainWindow main)
        {
            InitializeComponent();
            this.mainWindow = main;
            // The shadow stays up until Window_Closing collapses it, which is why each exit path
            // in this dialog ends in Close.
            this.mainWindow.shadow.Visibility = Visibility.Visible;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void closeBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void closeBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void MainInstallButton_Click(object sender, RoutedEventArgs e)
        {
            GAnalytics.Happened(Events.GetUpdaterClosingWindow);
            mainWindow.CloseConfirmed = true;
            mainWindow.NextPage();
            Close();
        }

        private void mainExitButton_Click(object sender, RoutedEventArgs e)
        {
            GAnalytics.Happened(Events.ScreenAreYouShure("Declined", "Installing_screen"));
            Close();
            Application.Current.Shutdown();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Mouse.OverrideCursor = null;
            mainWindow.shadow.Visibility = Visibility.Collapsed;
        }
    }
}
