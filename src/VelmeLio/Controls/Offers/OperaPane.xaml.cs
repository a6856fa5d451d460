/*
 * Offer panel that sends each clicked hyperlink's absolute URI to Helpers.OpenBrowser, so links
 * open outside the installer window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using VelmeLio.Utils;

namespace VelmeLio.Controls.Offers
{
    public partial class OperaPane : UserControl
    {
        public OperaPane()
        {
            InitializeComponent();
        }

        private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Helpers.OpenBrowser(e.Uri.AbsoluteUri);
        }
    }
}
