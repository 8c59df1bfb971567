// Stand-in for Syncfusion.XForms.Accordion (Syncfusion.Expander.XForms, licensed): SfAccordion, AccordionItem
// and their event arguments. A stack of expandable items of which, in the single modes, one at most is open;
// expanding and collapsing by tap raise cancellable Expanding/Collapsing, then Expanded/Collapsed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Syncfusion.XForms.Expander;
using Xamarin.Forms;

namespace Syncfusion.XForms.Accordion
{
    /// <summary>
    /// How many items may be open at once.
    /// </summary>
    public enum ExpandMode
    {
        /// <summary>
        /// Exactly one once opened: the open item cannot be closed by a tap.
        /// </summary>
        Single,

        /// <summary>
        /// One or none.
        /// </summary>
        SingleOrNone
    }

    /// <summary>
    /// Where an opened item is scrolled to.
    /// </summary>
    public enum AutoScrollPosition
    {
        /// <summary>
        /// To the top of the accordion.
        /// </summary>
        Top
    }

    /// <summary>
    /// Tells which item is about to expand or collapse; setting Cancel stops it.
    /// </summary>
    public class ExpandingAndCollapsingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Creates the arguments for the item at <paramref name="index"/>.
        /// </summary>
        public ExpandingAndCollapsingEventArgs(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Position of the item in <see cref="SfAccordion.Items"/>.
        /// </summary>
        public int Index { get; }
    }

    /// <summary>
    /// Tells which item has expanded or collapsed.
    /// </summary>
    public class ExpandedAndCollapsedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for the item at <paramref name="index"/>.
        /// </summary>
        public ExpandedAndCollapsedEventArgs(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Position of the item in <see cref="SfAccordion.Items"/>.
        /// </summary>
        public int Index { get; }
    }

    /// <summary>
    /// One item of an accordion: a header and a content shown while expanded. A tap on the header goes
    /// through its accordion's rules and events.
    /// </summary>
    public class AccordionItem : SfExpander
    {
        /// <summary>
        /// Backs <see cref="HeaderIconPosition"/>.
        /// </summary>
        public static readonly BindableProperty HeaderIconPositionProperty =
            BindableProperty.Create(nameof(HeaderIconPosition), typeof(IconPosition), typeof(AccordionItem), IconPosition.End);

        /// <summary>
        /// Where the expand/collapse icon sits in the header.
        /// </summary>
        public IconPosition HeaderIconPosition
        {
            get => (IconPosition)GetValue(HeaderIconPositionProperty);
            set => SetValue(HeaderIconPositionProperty, value);
        }

        /// <summary>
        /// Hands a header tap to the accordion holding this item.
        /// </summary>
        protected override void OnHeaderTapped()
        {
            if (Parent is SfAccordion accordion)
            {
                accordion.ToggleItem(accordion.Items.IndexOf(this));
            }
            else
            {
                base.OnHeaderTapped();
            }
        }
    }

    /// <summary>
    /// A vertical stack of <see cref="AccordionItem"/>s (given in XAML or made by BindableLayout). A phone opens
    /// or closes an item by tapping its header or with <see cref="ToggleItem"/>.
    /// </summary>
    public class SfAccordion : StackLayout
    {
        /// <summary>
        /// Backs <see cref="ItemSpacing"/>.
        /// </summary>
        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(SfAccordion), 0d,
                propertyChanged: (b, o, n) => ((SfAccordion)b).Spacing = (double)n);

        /// <summary>
        /// Backs <see cref="ExpandMode"/>.
        /// </summary>
        public static readonly BindableProperty ExpandModeProperty =
            BindableProperty.Create(nameof(ExpandMode), typeof(ExpandMode), typeof(SfAccordion), ExpandMode.Single);

        /// <summary>
        /// Backs <see cref="HeaderIconPosition"/>.
        /// </summary>
        public static readonly BindableProperty HeaderIconPositionProperty =
            BindableProperty.Create(nameof(HeaderIconPosition), typeof(IconPosition), typeof(SfAccordion), IconPosition.End);

        /// <summary>
        /// Backs <see cref="AutoScrollPosition"/>.
        /// </summary>
        public static readonly BindableProperty AutoScrollPositionProperty =
            BindableProperty.Create(nameof(AutoScrollPosition), typeof(AutoScrollPosition), typeof(SfAccordion), AutoScrollPosition.Top);

        /// <summary>
        /// Creates an empty accordion.
        /// </summary>
        public SfAccordion()
        {
            Spacing = 0;
        }

        /// <summary>
        /// Raised before an item expands by tap; Cancel keeps it closed.
        /// </summary>
        public event EventHandler<ExpandingAndCollapsingEventArgs> Expanding;

        /// <summary>
        /// Raised before an item collapses by tap; Cancel keeps it open.
        /// </summary>
        public event EventHandler<ExpandingAndCollapsingEventArgs> Collapsing;

        /// <summary>
        /// Raised after an item has expanded by tap.
        /// </summary>
        public event EventHandler<ExpandedAndCollapsedEventArgs> Expanded;

        /// <summary>
        /// Raised after an item has collapsed by tap (or because another one opened).
        /// </summary>
        public event EventHandler<ExpandedAndCollapsedEventArgs> Collapsed;

        /// <summary>
        /// The items, in order.
        /// </summary>
        public IList<AccordionItem> Items => Children.OfType<AccordionItem>().ToList().AsReadOnly();

        /// <summary>
        /// How many items may be open at once.
        /// </summary>
        public ExpandMode ExpandMode
        {
            get => (ExpandMode)GetValue(ExpandModeProperty);
            set => SetValue(ExpandModeProperty, value);
        }

        /// <summary>
        /// Where the expand/collapse icon sits in the items' headers.
        /// </summary>
        public IconPosition HeaderIconPosition
        {
            get => (IconPosition)GetValue(HeaderIconPositionProperty);
            set => SetValue(HeaderIconPositionProperty, value);
        }

        /// <summary>
        /// Space between items.
        /// </summary>
        public double ItemSpacing
        {
            get => (double)GetValue(ItemSpacingProperty);
            set => SetValue(ItemSpacingProperty, value);
        }

        /// <summary>
        /// Where an opened item is scrolled to.
        /// </summary>
        public AutoScrollPosition AutoScrollPosition
        {
            get => (AutoScrollPosition)GetValue(AutoScrollPositionProperty);
            set => SetValue(AutoScrollPositionProperty, value);
        }

        /// <summary>
        /// Does what a tap on the header of the item at <paramref name="index"/> does: opens it (closing the
        /// open one in the single modes) or closes it, each step cancellable by Expanding/Collapsing.
        /// </summary>
        public void ToggleItem(int index)
        {
            var items = Items;
            var item = items[index];
            if (!IsEnabled || !item.IsEnabled)
            {
                return;
            }

            if (item.IsExpanded)
            {
                if (ExpandMode == ExpandMode.Single && items.Count(i => i.IsExpanded) == 1)
                {
                    return;
                }

                if (Ask(Collapsing, index))
                {
                    item.IsExpanded = false;
                    Collapsed?.Invoke(this, new ExpandedAndCollapsedEventArgs(index));
                }

                return;
            }

            if (!Ask(Expanding, index))
            {
                return;
            }

            for (var i = 0; i < items.Count; i++)
            {
                if (i != index && items[i].IsExpanded)
                {
                    Ask(Collapsing, i);
                    items[i].IsExpanded = false;
                    Collapsed?.Invoke(this, new ExpandedAndCollapsedEventArgs(i));
                }
            }

            item.IsExpanded = true;
            Expanded?.Invoke(this, new ExpandedAndCollapsedEventArgs(index));
        }

        private bool Ask(EventHandler<ExpandingAndCollapsingEventArgs> handler, int index)
        {
            var args = new ExpandingAndCollapsingEventArgs(index);
            handler?.Invoke(this, args);
            return !args.Cancel;
        }
    }
}
