using System.Collections.ObjectModel;
using System.Linq;
using NorveLix.Models;
using NorveLix.Resources;

namespace NorveLix.Utils
{
    /// <summary>
    /// The option lists of the sort sheets.
    /// </summary>
    public static partial class Utility
    {
        static readonly SortModelLists _sortModelLists = new SortModelLists();

        /// <summary>
        /// The sort option lists.
        /// </summary>
        public static SortModelLists Instance()
        {
            return _sortModelLists;
        }
    }

    /// <summary>
    /// The options of the sort sheets. Each read gives a new list, because a sheet marks the
    /// chosen row in the list it shows.
    /// </summary>
    public class SortModelLists
    {
        /// <summary>
        /// The playlist sorts (names as the playlist pages match them), "Last Updated" marked.
        /// </summary>
        public ObservableCollection<SortByModel> PlaylistSortModels => Build("Last Updated",
            "Newest To Oldest", "Oldest To Newest", "Last Played", "Last Updated",
            "Duration (Longest to Shortest)", "Duratiion (Shortest to Longest)", "Course Name (A-Z)", "Course Name (Z-A)");

        /// <summary>
        /// The lecture list sorts, publication date new to old marked.
        /// </summary>
        public ObservableCollection<SortByModel> LibrarySortModels => Build(AppResource.SortPubDateNewToOldActionSheetMessage,
            AppResource.SortPubDateNewToOldActionSheetMessage, AppResource.SortPubDateOldToNewActionSheetMessage,
            AppResource.SortHighestRatedActionSheetMessage, AppResource.SortCreditsHighestToLowestActionSheetMessage,
            AppResource.SortCreditsLowestToHighestActionSheetMessage, AppResource.SortCourseNameAZActionSheetMessage,
            AppResource.SortCourseNameZAActionSheetMessage);

        /// <summary>
        /// The catalog and library search sorts: relevance, then the lecture list sorts;
        /// publication date new to old marked.
        /// </summary>
        public ObservableCollection<SortByModel> SearchSortModels => Build(AppResource.SortPubDateNewToOldActionSheetMessage,
            AppResource.SortRelevanceActionSheetMessage, AppResource.SortPubDateNewToOldActionSheetMessage,
            AppResource.SortPubDateOldToNewActionSheetMessage, AppResource.SortHighestRatedActionSheetMessage,
            AppResource.SortCreditsHighestToLowestActionSheetMessage, AppResource.SortCreditsLowestToHighestActionSheetMessage,
            AppResource.SortCourseNameAZActionSheetMessage, AppResource.SortCourseNameZAActionSheetMessage);

        static ObservableCollection<SortByModel> Build(string selected, params string[] names)
        {
            return new ObservableCollection<SortByModel>(names.Select((name, i) => new SortByModel { Id = i, Name = name, IsSelected = name == selected }));
        }
    }
}
