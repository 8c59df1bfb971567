// Part of the stand-in for Syncfusion.SfListView.XForms (licensed): the row that holds the view realised
// from the item template for one item.
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// One row of an <see cref="SfListView"/>: its content is the view the item template made for
    /// <see cref="ItemData"/>, and its binding context is that item. Tapping the row taps the item.
    /// </summary>
    public sealed class ListViewItemHost : ContentView
    {
        private bool _isSelected;

        internal ListViewItemHost(SfListView listView, object itemData, Cell cell)
        {
            ItemData = itemData;
            Cell = cell;
            BindingContext = itemData;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => listView.TapItem(itemData)) });
        }

        /// <summary>
        /// The item this row shows.
        /// </summary>
        public object ItemData { get; }

        /// <summary>
        /// The cell the item template made, when it made a cell; its View is this row's content.
        /// </summary>
        public Cell Cell { get; }

        /// <summary>
        /// Whether the item is selected; a selected row shows the list's selection background.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            internal set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
