/*
 * Builds one summary line from a multi-binding's lecture count and total length, for display only.
 */
using System;
using System.Globalization;
using NorveLix.Utils;
using Xamarin.Forms;

namespace NorveLix.Converters
{
    /// <summary>
    /// A playlist's lecture count and length as one line: 3 and 1:25:00 give "3 Courses | 1h 25m".
    /// </summary>
    public class MultiBindingToPluralizeCoursesConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or non-int first value counts as zero lectures.
            int count = values?.Length > 0 && values[0] is int lectures ? lectures : 0;
            TimeSpan duration = values?.Length > 1 && values[1] is TimeSpan length ? length : TimeSpan.Zero;
            // Hours come from TotalHours truncated, so lengths past a day stay in hours: 26:05:00
            // gives "26h 5m".
            return $"{count.PluralizeText("Course")} | {(int)duration.TotalHours}h {duration.Minutes}m";
        }

        /// <summary>
        /// Converting back throws, so bindings must be one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
