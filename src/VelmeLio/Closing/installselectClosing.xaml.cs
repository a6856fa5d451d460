/*
 * Confirmation dialog for the soft and offer screens that dims the main window with its shadow
 * while open and restores the shadow and cursor on close. The caller sets the public screen field,
 * and both buttons read it to choose the analytics event. "Soft" or "Offer" sends an Accepted or
 * Declined event naming that screen, and any other value, including null, sends nothing. Accepting
 * only closes the dialog, while declining closes it and then shuts the application down.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelmeLio.Analytics;

namespace VelmeLio.Closing
{
    public partial class installselectClosing : Window
    {
        /// <summary>
        /// Must be assigned before a button is clicked, because only the two button handlers read
        /// it. The string match is case-sensitive, so "soft" would fall to the default branch and
        /// log nothing.
        /// </summary>
        public string screen;
        private MainWindow mainWindow;
        public installselectClosing(MainWindow main)
        {
            InitializeComponent();
            this.mainWindow = main;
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Mouse.OverrideCursor = null;
            mainWindow.shadow.Visibility = Visibility.Collapsed;
        }

        private void MainInstallButton_Click(object sender, RoutedEventArgs e)
        {         
            switch (screen) 
            {
                case "Soft":
                    GAnalytics.Happened(Events.ScreenAreYouShure("Accepted", "Soft_screen"));
                    break;

                case "Offer":
                    GAnalytics.Happened(Events.ScreenAreYouShure("Accepted", "Offer_screen"));
                    break;

                default:
                    break;
            }
            Close();
        }

        private void mainExitButton_Click(object sender, RoutedEventArgs e)
        {
            switch (screen)
            {
                case "Soft":
                    GAnalytics.Happened(Events.ScreenAreYouShure("Declined", "Soft_screen"));
                    break;

                case "Offer":
                    GAnalytics.Happened(Events.ScreenAreYouShure("Declined", "Offer_screen"));
                    break;

                default:
                    break;
            }
            Close();
            Application.Current.Shutdown();
        }
        /// <summary>
        /// Closes the dialog just like the routed-event Button_Click, but its signature fits
        /// handlers wired to mouse-button events.
        /// </summary>
        private void Button_Click(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
