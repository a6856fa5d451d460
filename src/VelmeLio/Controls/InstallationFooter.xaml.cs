using System.Windows.Controls;

namespace VelmeLio.Controls
{
    public partial class InstallationFooter : UserControl
    {
        public InstallationFooter()
        {
            InitializeComponent();
        }

        public void ShowInstall()
        {
            stateText.Text = "Идёт установка, не закрывайте окно...";
        }

        public void ShowComplete()
        {
            stateText.Text = "Установка завершена";
        }
    }
}
