// Stand-in for the enums and event arguments of Syncfusion.ListView.XForms (Syncfusion.SfListView.XForms,
// licensed) that the app names.
using System;
using System.Collections.Generic;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// How taps select items.
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>
        /// Taps select nothing.
        /// </summary>
        None,

        /// <summary>
        /// A tap selects the item in place of the previous one.
        /// </summary>
        Single,

        /// <summary>
        /// Like <see cref="Single"/>, but a tap on the selected item deselects it.
        /// </summary>
        SingleDeselect,

        /// <summary>
        /// Each tap adds or removes the item.
        /// </summary>
        Multiple
    }

    /// <summary>
    /// How row heights are found.
    /// </summary>
    public enum AutoFitMode
    {
        /// <summary>
        /// Every row is ItemSize high.
        /// </summary>
        None,

        /// <summary>
        /// Each row is as high as its content, measured once.
        /// </summary>
        Height,

        /// <summary>
        /// Each row follows its content's height as it changes.
        /// </summary>
        DynamicHeight
    }

    /// <summary>
    /// Whether item views are reused for other items.
    /// </summary>
    public enum ListViewCachingStrategy
    {
        /// <summary>
        /// Views are reused.
        /// </summary>
        RecycleTemplate,

        /// <summary>
        /// Each item gets its own view.
        /// </summary>
        CreateNewTemplate
    }

    /// <summary>
    /// Which gesture starts dragging a row.
    /// </summary>
    public enum DragStartMode
    {
        /// <summary>
        /// Rows are not dragged.
        /// </summary>
        None,

        /// <summary>
        /// A long press starts the drag.
        /// </summary>
        OnHold
    }

    /// <summary>
    /// Tells which item was tapped.
    /// </summary>
    public class ItemTappedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for a tap on <paramref name="itemData"/>.
        /// </summary>
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// The tapped item (an element of ItemsSource).
        /// </summary>
        public object ItemData { get; }
    }

    /// <summary>
    /// Tells which item came into view.
    /// </summary>
    public class ItemAppearingEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for <paramref name="itemData"/> coming into view.
        /// </summary>
        public ItemAppearingEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// The item whose row came into view.
        /// </summary>
        public object ItemData { get; }
    }

    /// <summary>
    /// Tells which items a tap selected and deselected.
    /// </summary>
    public class ItemSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the items <paramref name="addedItems"/> selected and
        /// <paramref name="removedItems"/> deselected.
        /// </summary>
        public ItemSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        /// <summary>
        /// Items now selected.
        /// </summary>
        public IList<object> AddedItems { get; }

        /// <summary>
        /// Items no longer selected.
        /// </summary>
        public IList<object> RemovedItems { get; }
    }
}
