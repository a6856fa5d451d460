/*
 * Header with a single visible line: the constructor collapses twoText and writes name into
 * firstText.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelmeLio.Controls
{
    public partial class SelectHeader
    {
        public SelectHeader(string name)
        {
            InitializeComponent();
            twoText.Visibility = Visibility.Collapsed;
            firstText.Text = name; 
        }
    }
}
