using System;
using System.Globalization;
using System.Windows.Data;
using Tenorshare.Util;

namespace iCareFone.Converters
{
    /// <summary>
    /// Shows a byte count as a readable size, such as "1.5 GB".
    /// </summary>
    public class StorageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Common.GetStringFromSize(System.Convert.ToInt64(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
