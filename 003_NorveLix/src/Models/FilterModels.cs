using System.ComponentModel;
using ApiSDK.MyLibrary;
using NorveLix.Views.MainContent.Library;

namespace NorveLix.Models
{
    /// <summary>
    /// How a filter row is edited: MultiSelect opens a detail list, Select is a switch.
    /// </summary>
    public enum FilterCellType
    {
        MultiSelect,
        Select
    }

    /// <summary>
    /// How the filter page was reached: fresh from a list (Normal), back from a detail list
    /// (FilterDetail), or from a library list (MyLibrary).
    /// </summary>
    public enum TransitionModelType
    {
        Normal,
        FilterDetail,
        MyLibrary
    }

    /// <summary>
    /// Travels with the filter pages' routes: the list the filters are for, how the page was
    /// reached and which filter a detail page returns.
    /// </summary>
    public class FilterTypes
    {
        /// <summary>
        /// The lecture list the filters apply to.
        /// </summary>
        public LibraryViewType LibraryModelType { get; set; }

        /// <summary>
        /// How the filter page was reached.
        /// </summary>
        public TransitionModelType TransitionModelType { get; set; }

        /// <summary>
        /// The filter a detail page returns.
        /// </summary>
        public SearchFields SearchFields { get; set; }
    }

    /// <summary>
    /// One row of the filter page: the filter it edits, its caption, its kind and its state.
    /// </summary>
    public class FIlterModel
    {
        /// <summary>
        /// The filter the row edits.
        /// </summary>
        public SearchFields type { get; set; }

        /// <summary>
        /// The row's caption.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Detail list or switch.
        /// </summary>
        public FilterCellType cellType { get; set; }

        /// <summary>
        /// True when a detail list row has choices.
        /// </summary>
        public bool isEdited { get; set; }

        /// <summary>
        /// State of the zero-credit switch.
        /// </summary>
        public bool isHideCourcesEnabled { get; set; }

        /// <summary>
        /// State of the lock switch.
        /// </summary>
        public bool isLockEnable { get; set; }

        /// <summary>
        /// State of the free-courses switch.
        /// </summary>
        public bool isFreeContent { get; set; }
    }

    /// <summary>
    /// Base of the detail list rows: notifies its tick mark.
    /// </summary>
    public abstract class SelectableDetail : INotifyPropertyChanged
    {
        bool _isSelected;

        /// <summary>
        /// Raised when the tick mark changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True when the row is ticked.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }

    /// <summary>
    /// A listening status row of the status filter.
    /// </summary>
    public class StatusDetail : SelectableDetail
    {
        /// <summary>
        /// The row's id, kept as the filter's ItemId.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The status number sent to the server.
        /// </summary>
        public int value { get; set; }

        /// <summary>
        /// The row's caption.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A publication date range row of the publication filter.
    /// </summary>
    public class PublicationDetail : SelectableDetail
    {
        /// <summary>
        /// The row's id, kept as the filter's ItemId.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The row's caption.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The range the row stands for.
        /// </summary>
        public PubDateType PubType { get; set; }
    }
}
