using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ApiSDK.MyLibrary;
using Newtonsoft.Json;

namespace NorveLix.Extensions
{
    /// <summary>
    /// Helpers of the search pages: collections for bindings and the search saved with an
    /// auto-updating playlist.
    /// </summary>
    public static class SearchExtensions
    {
        /// <summary>
        /// The items in a new observable collection, in order.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollectionEx<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items ?? Enumerable.Empty<T>());
        }

        /// <summary>
        /// A copy of the request to store with an auto-updating playlist: the same sort, paging and
        /// dates, with only the filters that select lectures (those with a value, and no
        /// OptionValue entries, which only hold the filter page's choices). The caller's request
        /// is left as it was.
        /// </summary>
        public static SearchRequest ProcessSearchFilters(this SearchRequest request)
        {
            if (request == null)
            {
                return null;
            }
            var copy = JsonConvert.DeserializeObject<SearchRequest>(JsonConvert.SerializeObject(request));
            copy.Filters = (copy.Filters ?? new ObservableCollection<SearchFilter>())
                .Where(f => f.FilterType != SearchFields.OptionValue && !string.IsNullOrWhiteSpace(f.Value))
                .ToObservableCollectionEx();
            return copy;
        }
    }
}
