/*
 * Footer control with no code-behind logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
namespace VelmeLio.Controls
{
    public partial class SelectFooter : UserControl
    {
        public SelectFooter()
        {
            InitializeComponent();
        }
    }
}
