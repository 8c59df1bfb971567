using System;
using System.Globalization;
using Xamarin.Forms;

namespace NorveLix.Converters
{
    /// <summary>
    /// An inbox message title's font: heavy while unread, book once read.
    /// </summary>
    public class InboxFontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool isRead && isRead ? "AvenirBook" : "AvenirHeavy";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// A tracker chart slice's credits as text, starred when the slice is the app's own (its title
    /// equals the parameter): "BelneLio", 12.5 with parameter "BelneLio" gives "12.5*".
    /// </summary>
    public class ChartAddStarConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string title = values?.Length > 0 ? values[0] as string : null;
            double credit = values?.Length > 1 && values[1] is double value ? value : 0;
            string text = credit.ToString("0.##", CultureInfo.InvariantCulture);
            return title != null && title == parameter as string ? text + "*" : text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
