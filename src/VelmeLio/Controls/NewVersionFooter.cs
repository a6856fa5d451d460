using System.Windows.Controls;

namespace VelmeLio.Controls
{
    public class NewVersionFooter : UserControl
    {
    }
}
