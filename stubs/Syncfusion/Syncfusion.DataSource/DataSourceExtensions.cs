// Stand-in for Syncfusion.DataSource.Extensions (Syncfusion.DataSource.Portable, licensed): the
// collection helpers the app calls on sequences.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syncfusion.DataSource.Extensions
{
    /// <summary>
    /// Extension methods on sequences.
    /// </summary>
    public static class DataSourceExtensions
    {
        /// <summary>
        /// Copies the sequence, in order, into a new observable collection.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new ObservableCollection<T>(source);
        }

        /// <summary>
        /// Runs <paramref name="action"/> on each element of the sequence, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
