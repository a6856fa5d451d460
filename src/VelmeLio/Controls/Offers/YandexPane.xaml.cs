/*
 * Offer panel that routes every hyperlink click through Helpers.OpenBrowser using the link's
 * absolute URI instead of in-window navigation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using VelmeLio.Utils;

namespace VelmeLio.Controls.Offers
{
    public partial class YandexPane : UserControl
    {
        public YandexPane()
        {
            InitializeComponent();
        }
        private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Helpers.OpenBrowser(e.Uri.AbsoluteUri);
        }
    }
}
