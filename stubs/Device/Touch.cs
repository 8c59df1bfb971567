// Stand-in for an Android phone and its user (stubs/Device): what a finger and the keyboard do to an element:
// buttons click, switches and check boxes toggle, gesture recognizers fire, list rows are tapped, fields take focus
// and text.
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace HeadlessPhone
{
    /// <summary>
    /// Touch and keyboard input.
    /// </summary>
    internal static class Touch
    {
        /// <summary>
        /// Taps an element: the innermost element (from it outwards) that takes taps handles it.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="label">How the user named it (for messages).</param>
        public static void Tap(Element element, string label)
        {
            switch (element)
            {
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    return;
                case ShellSection section when section.Parent is ShellItem item:
                    item.CurrentItem = section;
                    if (Shell.Current != null && Shell.Current.CurrentItem != item)
                    {
                        Shell.Current.CurrentItem = item;
                    }

                    return;
            }

            EnsureEnabled(element, label);
            // A switch or check box drawn with a Forms one takes the tap itself, also inside a list row.
            var toggles = Descendants(element).Where(v => v is Switch || v is CheckBox).ToList();
            if (TapOne(element) || toggles.Count == 1 && TapOne(toggles[0]))
            {
                return;
            }

            for (var e = element.Parent; e != null && !(e is Page); e = e.Parent)
            {
                if (TapOne(e))
                {
                    return;
                }
            }

            // A control made of others (a switch or check box drawn with a Forms one) takes the tap on
            // the one part inside it that does.
            var parts = Descendants(element).Where(v => v is Switch || v is CheckBox || v is IButtonController).ToList();
            if (parts.Count == 1 && TapOne(parts[0]))
            {
                return;
            }

            throw new InvalidOperationException("'" + label + "' does not respond to taps");
        }

        /// <summary>
        /// Taps a list row: the list's row tap (ListView ItemTapped, ItemsView selection); a list that takes no
        /// row taps passes the tap to the row's content.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="row">The row.</param>
        public static void TapRow(Element list, Row row)
        {
            EnsureEnabled(list, "the list");
            if (!Lists.TapRow(list, row))
            {
                Tap(row.Content is ViewCell cell ? cell.View : row.Content, "row " + row.Index);
            }
        }

        /// <summary>
        /// Types into a field (or the first field inside the element): focus, then the text replaces its text; a slider is dragged to the value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="text">The text.</param>
        public static void Type(Element element, string text)
        {
            if (element is Slider slider)
            {
                // A finger drags the slider's thumb to the value typed and lifts it.
                ((ISliderController)slider).SendDragStarted();
                slider.Value = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                ((ISliderController)slider).SendDragCompleted();
                return;
            }

            var field = FieldIn(element) ?? throw new InvalidOperationException("'" + ScreenReader.NameOf(element) + "' takes no text");
            EnsureEnabled(field, ScreenReader.NameOf(field) ?? field.GetType().Name);
            field.Focus();
            switch (field)
            {
                case InputView input:
                    input.Text = text;
                    break;
                default:
                    field.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance).SetValue(field, text);
                    break;
            }
        }

        /// <summary>
        /// Presses enter in a field: Entry.Completed, or the search bar's search.
        /// </summary>
        /// <param name="element">The field (or an element holding it).</param>
        public static void Submit(Element element)
        {
            switch (FieldIn(element))
            {
                case Entry entry:
                    ((IEntryController)entry).SendCompleted();
                    break;
                case SearchBar search:
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    break;
                default:
                    throw new InvalidOperationException("No entry or search bar to submit");
            }
        }

        private static System.Collections.Generic.IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var inner in Descendants(child))
                {
                    yield return inner;
                }
            }
        }

        private static bool TapOne(Element e)
        {
            switch (e)
            {
                case IButtonController button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    return true;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return true;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    return true;
                case RadioButton radio:
                    radio.IsChecked = true;
                    return true;
                case InputView _:
                    ((VisualElement)e).Focus();
                    return true;
            }

            if (e is View view)
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                var clicks = view.GestureRecognizers.OfType<ClickGestureRecognizer>().ToList();
                taps.ForEach(t => t.SendTapped(view));
                clicks.ForEach(c => c.SendClicked(view, ButtonsMask.Primary));
                if (taps.Count + clicks.Count > 0)
                {
                    return true;
                }
            }

            if (e.Parent != null && Lists.IsList(e.Parent))
            {
                var row = Lists.Rows(e.Parent).FirstOrDefault(r => r.Content == e);
                return row != null && Lists.TapRow(e.Parent, row);
            }

            return false;
        }

        private static VisualElement FieldIn(Element element)
        {
            if (element is InputView)
            {
                return (VisualElement)element;
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                var field = FieldIn(child);
                if (field != null)
                {
                    return field;
                }
            }

            return element is VisualElement visual && visual.GetType().GetProperty("Text", BindingFlags.Public | BindingFlags.Instance)?.CanWrite == true
                && visual.GetType().Assembly != typeof(Element).Assembly ? visual : null;
        }

        private static void EnsureEnabled(Element element, string label)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                {
                    throw new InvalidOperationException("'" + label + "' is disabled");
                }
            }
        }
    }
}
