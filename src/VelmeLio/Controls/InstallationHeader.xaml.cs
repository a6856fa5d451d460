using System.Windows.Controls;

namespace VelmeLio.Controls
{
    public partial class InstallationHeader : UserControl
    {
        public InstallationHeader()
        {
            InitializeComponent();
        }
    }
}
