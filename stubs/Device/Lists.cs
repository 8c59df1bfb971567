// Stand-in for an Android phone and its user (stubs/Device): the rows of lists, realised the way a list renderer
// realises them: ListView cells from their templates (grouped or not), CollectionView/ItemsView items from
// ItemTemplate (or a template selector), and the rows of other ItemsSource controls. Rows on screen get
// ItemAppearing; taps reach ListView.ItemTapped/SelectedItem or the ItemsView selection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Headless;
using Xamarin.Forms;

namespace HeadlessPhone
{
    /// <summary>
    /// A row of a list.
    /// </summary>
    internal sealed class Row
    {
        /// <summary>Gets or sets the index among the list's rows.</summary>
        public int Index { get; set; }

        /// <summary>Gets or sets the item shown.</summary>
        public object Item { get; set; }

        /// <summary>Gets or sets the cell (ListView) or view of the row.</summary>
        public Element Content { get; set; }

        /// <summary>Gets or sets the group index (grouped ListView), else -1.</summary>
        public int Group { get; set; } = -1;

        /// <summary>Gets or sets the index within the group (grouped ListView).</summary>
        public int InGroup { get; set; }

        /// <summary>Gets or sets the header cell printed before the row (first row of a group), or null.</summary>
        public Cell GroupHeader { get; set; }
    }

    /// <summary>
    /// Realises, shows and taps the rows of lists.
    /// </summary>
    internal static class Lists
    {
        /// <summary>
        /// The most rows realised and printed per list.
        /// </summary>
        public const int MaxRows = 100;

        private static readonly ConditionalWeakTable<Element, State> _states = new ConditionalWeakTable<Element, State>();

        /// <summary>
        /// Tells whether an element shows rows from an ItemsSource.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>True when it does.</returns>
        public static bool IsList(Element element)
        {
            return element is ListView || element is ItemsView || (!(element is Picker) && !(element is Layout) && ItemsSourceOf(element) != null);
        }

        /// <summary>
        /// Returns the rows of a list, realising them.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>The rows.</returns>
        public static IReadOnlyList<Row> Rows(Element list)
        {
            switch (list)
            {
                case ListView listView:
                    return ListViewRows(listView);
                case ItemsView itemsView:
                    return TemplatedRows(itemsView, itemsView.ItemsSource, itemsView.ItemTemplate, v => itemsView.AddLogicalChild(v), v => itemsView.RemoveLogicalChild(v));
                default:
                    var children = ((IElementController)list).LogicalChildren.OfType<View>().Where(v => v.IsVisible).ToList();
                    if (children.Count > 0)
                    {
                        return children.Select((v, i) => new Row { Index = i, Item = v.BindingContext, Content = v }).ToList();
                    }

                    return TemplatedRows(list, ItemsSourceOf(list), TemplateOf(list), v => v.Parent = list, v => v.Parent = null);
            }
        }

        /// <summary>
        /// Sends ItemAppearing for the ListView rows on screen (those that fit in its height, or all rows up
        /// to where the user scrolled).
        /// </summary>
        /// <param name="list">The list.</param>
        /// <returns>True when a row appeared.</returns>
        public static bool Appear(Element list)
        {
            if (!(list is ListView listView))
            {
                return false;
            }

            var state = _states.GetOrCreateValue(list);
            var rows = Rows(list);
            var height = listView.Height > 0 ? listView.Height : HeadlessPlatform.Height;
            var width = listView.Width > 0 ? listView.Width : HeadlessPlatform.Width;
            var used = 0.0;
            var appeared = false;
            foreach (var row in rows)
            {
                if (used >= height && row.Index > state.ScrolledTo)
                {
                    break;
                }

                used += RowHeight(listView, (Cell)row.Content, width);
                if (state.Appeared.Add(row.Content))
                {
                    ((IListViewController)listView).SendCellAppearing((Cell)row.Content);
                    appeared = true;
                }
            }

            return appeared;
        }

        /// <summary>
        /// Scrolls a list to its end: every ListView row appears; an SfListView shows its last row; an ItemsView
        /// reports the scroll and, when it has a threshold, that the remaining items reached it.
        /// </summary>
        /// <param name="list">The list.</param>
        public static void Scroll(Element list)
        {
            if (list is Syncfusion.ListView.XForms.SfListView sfList)
            {
                sfList.ScrollTo(sfList.ItemViews.LastOrDefault()?.ItemData, ScrollToPosition.End);
                return;
            }

            var rows = Rows(list);
            switch (list)
            {
                case ListView _:
                    _states.GetOrCreateValue(list).ScrolledTo = rows.Count - 1;
                    Appear(list);
                    break;
                case ItemsView itemsView:
                    itemsView.SendScrolled(new ItemsViewScrolledEventArgs { FirstVisibleItemIndex = 0, CenterItemIndex = rows.Count / 2, LastVisibleItemIndex = rows.Count - 1 });
                    if (itemsView.RemainingItemsThreshold >= 0)
                    {
                        itemsView.SendRemainingItemsThresholdReached();
                    }

                    break;
                default:
                    throw new InvalidOperationException(list.GetType().Name + " does not scroll on this phone");
            }
        }

        /// <summary>
        /// Taps a row: the ListView's ItemTapped/selection, the ItemsView selection, or the row's own
        /// tappable content.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="row">The row.</param>
        /// <returns>True when the tap was taken.</returns>
        public static bool TapRow(Element list, Row row)
        {
            switch (list)
            {
                case ListView listView:
                    if (row.Group >= 0)
                    {
                        ((IListViewController)listView).NotifyRowTapped(row.Group, row.InGroup, (Cell)row.Content);
                    }
                    else
                    {
                        ((IListViewController)listView).NotifyRowTapped(row.Index, (Cell)row.Content);
                    }

                    return true;
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Single:
                    selectable.SelectedItem = row.Item;
                    return true;
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Multiple:
                    if (!selectable.SelectedItems.Remove(row.Item))
                    {
                        selectable.SelectedItems.Add(row.Item);
                    }

                    return true;
                default:
                    var selected = list.GetType().GetProperty("SelectedItem", BindingFlags.Public | BindingFlags.Instance);
                    if (selected != null && selected.CanWrite)
                    {
                        selected.SetValue(list, row.Item);
                        return true;
                    }

                    return false;
            }
        }

        private static IReadOnlyList<Row> ListViewRows(ListView listView)
        {
            var items = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
            var rows = new List<Row>();
            if (!listView.IsGroupingEnabled)
            {
                for (var i = 0; i < items.Count && rows.Count < MaxRows; i++)
                {
                    rows.Add(new Row { Index = rows.Count, Item = items[i].BindingContext, Content = Realized(items[i]) });
                }

                return rows;
            }

            for (var g = 0; g < items.Count && rows.Count < MaxRows; g++)
            {
                var group = items.GetGroup(g);
                var header = Realized(items[g]);
                for (var i = 0; i < group.Count && rows.Count < MaxRows; i++)
                {
                    rows.Add(new Row { Index = rows.Count, Item = group[i].BindingContext, Content = Realized(group[i]), Group = g, InGroup = i, GroupHeader = i == 0 ? header : null });
                }
            }

            return rows;
        }

        private static Cell Realized(Cell cell)
        {
            HeadlessPlatform.Attach(cell);
            return cell;
        }

        private static IReadOnlyList<Row> TemplatedRows(Element list, IEnumerable source, DataTemplate template, Action<View> add, Action<View> remove)
        {
            var state = _states.GetOrCreateValue(list);
            var items = (source ?? Array.Empty<object>()).Cast<object>().Take(MaxRows).ToList();
            var pool = state.Views.ToList();
            var rows = new List<Row>();
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var reused = pool.FindIndex(p => Equals(p.Item, item));
                View view;
                if (reused >= 0)
                {
                    view = pool[reused].View;
                    pool.RemoveAt(reused);
                }
                else
                {
                    view = CreateRowView(list, item, template);
                    add(view);
                    HeadlessPlatform.Attach(view);
                }

                rows.Add(new Row { Index = i, Item = item, Content = view });
            }

            foreach (var stale in pool)
            {
                remove(stale.View);
            }

            state.Views = rows.Select(r => (r.Item, (View)r.Content)).ToList();
            return rows;
        }

        private static View CreateRowView(Element list, object item, DataTemplate template)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, list);
            }

            var content = template?.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            return view;
        }

        private static double RowHeight(ListView listView, Cell cell, double width)
        {
            if (!listView.HasUnevenRows && listView.RowHeight > 0)
            {
                return listView.RowHeight;
            }

            if (cell is ViewCell viewCell && viewCell.View != null)
            {
                var height = viewCell.View.Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height;
                return height > 0 ? height : 48;
            }

            return cell.Height > 0 ? cell.Height : 48;
        }

        private static IEnumerable ItemsSourceOf(Element element)
        {
            return element.GetType().GetProperty("ItemsSource", BindingFlags.Public | BindingFlags.Instance)?.GetValue(element) as IEnumerable;
        }

        private static DataTemplate TemplateOf(Element element)
        {
            return element.GetType().GetProperty("ItemTemplate", BindingFlags.Public | BindingFlags.Instance)?.GetValue(element) as DataTemplate;
        }

        /// <summary>
        /// What the phone remembers of a list.
        /// </summary>
        private sealed class State
        {
            /// <summary>Gets or sets the realised views of items, in order.</summary>
            public List<(object Item, View View)> Views { get; set; } = new List<(object, View)>();

            /// <summary>Gets the cells that got ItemAppearing.</summary>
            public HashSet<object> Appeared { get; } = new HashSet<object>();

            /// <summary>Gets or sets the last row index the user scrolled to (-1 for none).</summary>
            public int ScrolledTo { get; set; } = -1;
        }
    }
}
