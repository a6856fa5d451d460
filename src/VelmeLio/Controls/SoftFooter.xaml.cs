/*
 * A footer whose clickable text runs the skip action given to the constructor; a null action makes
 * the click do nothing.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeLio.Controls
{
    public partial class SoftFooter : UserControl
    {
        private readonly Action Skip;

        public SoftFooter(Action skipAction)
        {
            Skip = skipAction;
            InitializeComponent();
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Skip?.Invoke();
        }
    }
}
