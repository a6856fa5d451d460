using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using VelmeLio.Entities;

namespace VelmeLio.Converters
{
    /// <summary>
    /// Shows a group header's count and size only for the group of picked programs.
    /// </summary>
    public class GroupInfoVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GroupNames.IsSelectGroupName(value as string) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
