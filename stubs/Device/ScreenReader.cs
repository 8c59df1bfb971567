// Stand-in for an Android phone and its user (stubs/Device): reads what the screen shows as lines of text, one
// element a line, indented by nesting: the visible page (Shell route, tabs, toolbar), its elements with their
// x:Name, text and values, list rows realised through their templates, and the dialogs shown over the activity. The
// same nodes are what taps and typing look elements up in.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Headless;
using Xamarin.Forms;

namespace HeadlessPhone
{
    /// <summary>
    /// An element as the screen shows it.
    /// </summary>
    internal sealed class Node
    {
        /// <summary>Gets or sets the element (a cell or view for rows, a ShellSection for tabs, a ToolbarItem).</summary>
        public Element Element { get; set; }

        /// <summary>Gets or sets the nesting depth.</summary>
        public int Depth { get; set; }

        /// <summary>Gets or sets the printed line (null for nodes printed as part of another line).</summary>
        public string Line { get; set; }

        /// <summary>Gets or sets the x:Name, or null.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the text shown, or null.</summary>
        public string Text { get; set; }

        /// <summary>Gets or sets the picture an image or image button shows, as printed after "source=", or null.</summary>
        public string Picture { get; set; }

        /// <summary>Gets or sets the list of a row node.</summary>
        public Element List { get; set; }

        /// <summary>Gets or sets the row of a row node.</summary>
        public Row Row { get; set; }
    }

    /// <summary>
    /// A layer of the screen: the page, or a dialog over it.
    /// </summary>
    internal sealed class Layer
    {
        /// <summary>Gets the nodes, in print order.</summary>
        public List<Node> Nodes { get; } = new List<Node>();

        /// <summary>Gets or sets the page of the layer, or null.</summary>
        public Page Page { get; set; }
    }

    /// <summary>
    /// Reads the screen.
    /// </summary>
    internal static class ScreenReader
    {
        /// <summary>
        /// Reads the layers of the screen, bottom first: the visible page, then each overlay.
        /// </summary>
        /// <returns>The layers.</returns>
        public static List<Layer> Read()
        {
            var layers = new List<Layer>();
            var pages = HeadlessPlatform.VisiblePages();
            if (pages.Count > 0)
            {
                layers.Add(ReadPage(pages));
            }

            foreach (var overlay in Screen.Overlays)
            {
                var layer = new Layer { Page = overlay.Page };
                var name = overlay.Page?.GetType().Name ?? overlay.View?.GetType().Name ?? "view";
                layer.Nodes.Add(new Node { Line = "overlay " + name + Title(overlay.Page), Element = overlay.Page });
                if (overlay.Page != null)
                {
                    WalkChildren(overlay.Page, 1, layer.Nodes);
                }

                layers.Add(layer);
            }

            foreach (var popup in Syncfusion.XForms.PopupLayout.SfPopupLayout.OpenPopups.Where(p => p.Parent == null))
            {
                var layer = new Layer();
                layer.Nodes.Add(new Node { Line = "popup", Element = popup.PopupView });
                WalkChildren(popup.PopupView, 1, layer.Nodes);
                layers.Add(layer);
            }

            return layers;
        }

        /// <summary>
        /// Returns the x:Name of an element (XAML sets StyleId from x:Name, compiled or not).
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The name, or null.</returns>
        public static string NameOf(Element element)
        {
            return string.IsNullOrEmpty(element.StyleId) ? null : element.StyleId;
        }

        /// <summary>
        /// Quotes a text for printing.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The quoted text.</returns>
        public static string Quote(string text)
        {
            // Carriage returns are dropped and each line break is printed as \n, so one element
            // always takes one line here, where a phone wraps the text onto several lines.
            return "\"" + (text ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", string.Empty).Replace("\n", "\\n") + "\"";
        }

        private static Layer ReadPage(IReadOnlyList<Page> pages)
        {
            var layer = new Layer { Page = pages[pages.Count - 1] };
            var nodes = layer.Nodes;
            var shell = pages.OfType<Shell>().FirstOrDefault();
            if (shell != null)
            {
                nodes.Add(new Node { Line = "shell " + shell.CurrentState?.Location, Element = shell });
                var item = shell.CurrentItem;
                if (item != null && item.Items.Count > 1 && Shell.GetTabBarIsVisible(layer.Page))
                {
                    var tabs = item.Items.Where(s => s.IsVisible).ToList();
                    nodes.Add(new Node { Line = "tabs: " + string.Join(" | ", tabs.Select(s => s.Title + (s == item.CurrentItem ? "*" : string.Empty))) });
                    nodes.AddRange(tabs.Select(s => new Node { Element = s, Name = s.Route, Text = s.Title }));
                }
            }

            nodes.Add(new Node { Line = "page " + layer.Page.GetType().Name + Title(layer.Page), Element = layer.Page, Name = NameOf(layer.Page) });
            var toolbar = pages.SelectMany(p => p.ToolbarItems).ToList();
            if (toolbar.Count > 0)
            {
                nodes.Add(new Node { Line = "toolbar: " + string.Join(" | ", toolbar.Select(t => t.Text)) });
                nodes.AddRange(toolbar.Select(t => new Node { Element = t, Name = NameOf(t), Text = t.Text }));
            }

            WalkChildren(layer.Page, 1, nodes);
            return layer;
        }

        private static string Title(Page page)
        {
            return string.IsNullOrEmpty(page?.Title) ? string.Empty : " " + Quote(page.Title);
        }

        private static void WalkChildren(Element element, int depth, List<Node> nodes)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToArray())
            {
                Walk(child, depth, nodes);
            }
        }

        private static void Walk(Element element, int depth, List<Node> nodes)
        {
            if (element is VisualElement visual && !visual.IsVisible || element is Page)
            {
                return;
            }

            var node = Describe(element);
            if (node != null)
            {
                node.Depth = depth;
                nodes.Add(node);
                depth++;
            }

            if (Lists.IsList(element))
            {
                WalkList(element, depth, nodes);
            }
            else
            {
                WalkChildren(element, depth, nodes);
            }
        }

        private static void WalkList(Element list, int depth, List<Node> nodes)
        {
            var listView = list as IListViewController;
            var header = listView != null ? listView.HeaderElement as View : (list as StructuredItemsView)?.Header as View;
            var footer = listView != null ? listView.FooterElement as View : (list as StructuredItemsView)?.Footer as View;
            if (header != null)
            {
                Walk(header, depth, nodes);
            }

            var rows = Lists.Rows(list);
            if (rows.Count == 0 && list is ItemsView itemsView && itemsView.EmptyView != null)
            {
                if (itemsView.EmptyView is View emptyView)
                {
                    Walk(emptyView, depth, nodes);
                }
                else
                {
                    nodes.Add(new Node { Depth = depth, Line = "empty " + Quote(itemsView.EmptyView.ToString()), Text = itemsView.EmptyView.ToString() });
                }
            }

            foreach (var row in rows)
            {
                if (row.GroupHeader != null)
                {
                    var headerText = (row.GroupHeader as TextCell)?.Text;
                    nodes.Add(new Node { Depth = depth, Line = "group" + (headerText == null ? string.Empty : " " + Quote(headerText)), Element = row.GroupHeader, Text = headerText });
                    if (row.GroupHeader is ViewCell headerCell && headerCell.View != null)
                    {
                        Walk(headerCell.View, depth + 1, nodes);
                    }
                }

                var rowNode = new Node { Depth = depth, Line = "row " + row.Index, Element = row.Content, List = list, Row = row };
                nodes.Add(rowNode);
                switch (row.Content)
                {
                    case ViewCell viewCell:
                        if (viewCell.View != null)
                        {
                            Walk(viewCell.View, depth + 1, nodes);
                        }

                        break;
                    case Cell cell:
                        rowNode.Text = CellText(cell);
                        rowNode.Line += rowNode.Text == null ? string.Empty : " " + rowNode.Text;
                        break;
                    default:
                        Walk(row.Content, depth + 1, nodes);
                        break;
                }
            }

            if (footer != null)
            {
                Walk(footer, depth, nodes);
            }
        }

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text:
                    return Quote(text.Text) + (string.IsNullOrEmpty(text.Detail) ? string.Empty : " " + Quote(text.Detail));
                case SwitchCell toggle:
                    return Quote(toggle.Text) + (toggle.On ? " on" : " off");
                case EntryCell entry:
                    return Quote(entry.Label) + " " + Quote(entry.Text);
                default:
                    return null;
            }
        }

        private static Node Describe(Element element)
        {
            var node = new Node { Element = element, Name = NameOf(element) };
            var value = new List<string>();
            var fromForms = element.GetType().Assembly == typeof(Element).Assembly;
            var tappable = element is View view && view.GestureRecognizers.Any(g => g is TapGestureRecognizer || g is ClickGestureRecognizer);
            switch (element)
            {
                case Label label:
                    node.Text = label.FormattedText?.ToString() ?? label.Text;
                    if (string.IsNullOrEmpty(node.Text) && node.Name == null && !tappable)
                    {
                        return null;
                    }

                    break;
                case Button button:
                    node.Text = button.Text;
                    break;
                case Entry entry:
                    node.Text = entry.IsPassword ? new string('•', (entry.Text ?? string.Empty).Length) : entry.Text ?? string.Empty;
                    value.Add(Placeholder(entry.Placeholder));
                    break;
                case Editor editor:
                    node.Text = editor.Text ?? string.Empty;
                    value.Add(Placeholder(editor.Placeholder));
                    break;
                case SearchBar search:
                    node.Text = search.Text ?? string.Empty;
                    value.Add(Placeholder(search.Placeholder));
                    break;
                case Switch toggle:
                    value.Add(toggle.IsToggled ? "on" : "off");
                    break;
                case CheckBox check:
                    value.Add(check.IsChecked ? "[x]" : "[ ]");
                    break;
                case RadioButton radio:
                    node.Text = radio.Content?.ToString();
                    value.Add(radio.IsChecked ? "(o)" : "( )");
                    break;
                case Picker picker:
                    node.Text = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null;
                    value.Add(string.IsNullOrEmpty(picker.Title) ? null : "title=" + Quote(picker.Title));
                    break;
                case DatePicker date:
                    // The date is always printed as yyyy-MM-dd in the invariant culture, and the
                    // picker's Format is ignored; Xamarin.Forms shows the date through Format,
                    // which by default is "d", the culture's short date.
                    value.Add(date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case TimePicker time:
                    // The time is always printed as two-digit hours and minutes, and the picker's
                    // Format is ignored; Xamarin.Forms shows the time through Format, which by
                    // default is "t", the culture's short time.
                    value.Add(time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture));
                    break;
                case Slider slider:
                    value.Add("value=" + slider.Value.ToString(CultureInfo.InvariantCulture));
                    break;
                case Stepper stepper:
                    value.Add("value=" + stepper.Value.ToString(CultureInfo.InvariantCulture));
                    break;
                case ProgressBar progress:
                    value.Add("progress=" + progress.Progress.ToString(CultureInfo.InvariantCulture));
                    break;
                case ActivityIndicator busy:
                    if (!busy.IsRunning && node.Name == null)
                    {
                        return null;
                    }

                    value.Add(busy.IsRunning ? "running" : "stopped");
                    break;
                case ImageButton imageButton:
                    node.Picture = Source(imageButton.Source);
                    break;
                case Image image:
                    node.Picture = Source(image.Source);
                    if (node.Name == null && !tappable && node.Picture == null)
                    {
                        return null;
                    }

                    break;
                case WebView web:
                    // Only a URL source is printed; for an HTML source this gives null, so the
                    // line shows no content at all, where a phone renders the page.
                    value.Add((web.Source as UrlWebViewSource)?.Url);
                    break;
                default:
                    if (Lists.IsList(element))
                    {
                        value.Add("rows=" + Lists.Rows(element).Count);
                        if (element is CarouselView carousel)
                        {
                            value.Add("position=" + carousel.Position);
                        }
                    }
                    else if (fromForms && node.Name == null && !tappable)
                    {
                        return null;
                    }
                    else if (!fromForms)
                    {
                        node.Text = Property<string>(element, "Text");
                        var isChecked = Property<bool?>(element, "IsChecked") ?? Property<bool?>(element, "IsOn");
                        value.Add(isChecked == null ? null : isChecked.Value ? "[x]" : "[ ]");
                        var progress = Property<double?>(element, "Progress");
                        value.Add(progress == null ? null : "progress=" + progress.Value.ToString(CultureInfo.InvariantCulture));
                    }

                    break;
            }

            value.Add(node.Picture == null ? null : "source=" + node.Picture);
            var visual = element as VisualElement;
            value.Add(visual != null && !visual.IsEnabled ? "(disabled)" : null);
            value.Add(visual != null && visual.IsFocused ? "(focused)" : null);
            value.Add(tappable && !(element is Button) ? "(tappable)" : null);
            var type = element.GetType().Name;
            var tick = type.IndexOf('`');
            node.Line = (tick > 0 ? type.Substring(0, tick) : type)
                + (node.Name == null ? string.Empty : " #" + node.Name)
                + (node.Text == null ? string.Empty : " " + Quote(node.Text))
                + string.Concat(value.Where(v => v != null).Select(v => " " + v));
            return node;
        }

        private static string Placeholder(string placeholder)
        {
            return string.IsNullOrEmpty(placeholder) ? null : "placeholder=" + Quote(placeholder);
        }

        private static string Source(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case null:
                    return null;
                case StreamImageSource stream when Resource(stream.Stream, 3) is string resource:
                    return resource;
                default:
                    // A picture this reader cannot trace back to a file, URI or embedded resource
                    // is shown only by the name of its source type, where a phone draws the image
                    // itself.
                    return source.GetType().Name;
            }
        }

        /// <summary>
        /// The embedded resource name an ImageSource.FromResource stream reads (held by the delegates it wraps), or null.
        /// </summary>
        private static string Resource(System.Delegate reader, int depth)
        {
            foreach (var field in reader?.Target?.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) ?? new FieldInfo[0])
            {
                var value = field.GetValue(reader.Target);
                if (value is string name && name.Contains('.'))
                {
                    return name;
                }

                if (value is System.Delegate inner && depth > 1 && Resource(inner, depth - 1) is string found)
                {
                    return found;
                }
            }

            return null;
        }

        private static T Property<T>(object target, string name)
        {
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null || property.GetIndexParameters().Length > 0)
            {
                return default;
            }

            var value = property.GetValue(target);
            return value is T typed ? typed : default;
        }
    }
}
