using System;
using System.Globalization;
using System.Windows.Data;

namespace VelmeLio.Converters
{
    /// <summary>
    /// Turns a program's IsSelect into the name of its group, asking the list's owner.
    /// </summary>
    public class GroupNameConverter : IValueConverter
    {
        private readonly IGroupName GroupName;

        public GroupNameConverter(IGroupName groupName)
        {
            GroupName = groupName;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GroupName.GetGroupName(value is true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
