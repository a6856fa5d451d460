using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace VelmeLio.Closing
{
    /// <summary>
    /// Asks before the program the installer was downloaded for is dropped from the picks.
    /// </summary>
    public partial class WarningDelProgram : Window
    {
        private readonly MainWindow mainWindow;

        public WarningDelProgram(MainWindow main, string name)
        {
            InitializeComponent();
            mainWindow = main;
            txtDescription.Text = string.Format("Вы действительно хотите отказаться от установки {0}?", name);
            // Dims the main window; Window_Closing collapses the shadow however the dialog closes.
            mainWindow.shadow.Visibility = Visibility.Visible;
        }

        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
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

        private void refuseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void keepButton_Click(object sender, RoutedEventArgs e)
        {
            // Read by SelectControl after the dialog: the program stays picked.
            AdvancedParameter.Instance.Close = true;
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Mouse.OverrideCursor = null;
            mainWindow.shadow.Visibility = Visibility.Collapsed;
        }
    }
}
