using System.Windows;
using VelmeLio.Analytics;
using VelmeLio.Entities;
using VelmeLio.Utils;

namespace VelmeLio.Controls
{
    public partial class AboutControl : PageUserControl
    {
        private readonly Config Config;

        public AboutControl(Config config)
        {
            Config = config;
            CloseEvent = Events.CloseAbout;
            InitializeComponent();
            versionText.Text = "Версия " + Settings.AppVersion;
        }

        private void HomeLink_Click(object sender, RoutedEventArgs e)
        {
            Helpers.OpenBrowser(Config.Urls.Public.Home);
        }

        private void HowToDeleteLink_Click(object sender, RoutedEventArgs e)
        {
            Helpers.OpenBrowser(Config.Urls.Public.HowToDelete);
        }

        private void ReviewsLink_Click(object sender, RoutedEventArgs e)
        {
            Helpers.OpenBrowser(Config.Urls.Public.Reviews);
        }
    }
}
