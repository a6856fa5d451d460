/*
 * A header control with no behaviour beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace VelmeLio.Controls
{
    public partial class SoftHeader : UserControl
    {
        public SoftHeader()
        {
            InitializeComponent();
        }
    }
}
