/*
 * Group heading control that exposes GroupName, Count, Size and InfoVisibility as dependency
 * properties, so its XAML and callers can bind to them. The CLR properties only wrap GetValue and
 * SetValue.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
namespace VelmeLio.Controls
{
    public partial class SelectListGroupName : UserControl
    {
        /// <summary>
        /// No metadata is given, so each default is its type's default: null for GroupName, 0 for
        /// Count, 0.0 for Size and Visible for InfoVisibility.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty =     DependencyProperty.Register("GroupName", typeof(string), typeof(SelectListGroupName));
        public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Count", typeof(int), typeof(SelectListGroupName));
        public static readonly DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(double), typeof(SelectListGroupName));
        public static readonly DependencyProperty InfoVisibilityProperty = DependencyProperty.Register("InfoVisibility",  typeof(Visibility), typeof(SelectListGroupName));

        /// <summary>
        /// Keep these wrappers as plain GetValue and SetValue calls, because bindings and XAML set
        /// values through the property system and skip them.
        /// </summary>
        public string GroupName
        {
            get
            {
                return (string)GetValue(GroupNameProperty);
            }
            set
            {
                SetValue(GroupNameProperty, value);
            }
        }

        public int Count
        {
            get
            {
                return (int)GetValue(CountProperty);
            }
            set
            {
                SetValue(CountProperty, value);
            }
        }

        /// <summary>
        /// No validation callback is registered, so any double is stored, including negative values
        /// and NaN.
        /// </summary>
        public double Size
        {
            get
            {
                return (double)GetValue(SizeProperty);
            }
            set
            {
                SetValue(SizeProperty, value);
            }
        }


        public Visibility InfoVisibility
        {
            get
            {
                return (Visibility)GetValue(InfoVisibilityProperty);
            }
            set
            {
                SetValue(InfoVisibilityProperty, value);
            }
        }

        public SelectListGroupName()
        {
            InitializeComponent();
        }
    }
}
