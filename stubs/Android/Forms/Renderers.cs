// Stand-in for Xamarin.Forms.Platform.Android (not usable on this platform): the renderer bases the 002 renderers
// derive from. A renderer is an Android view group that follows its element's property changes and holds the native
// control (TextView, SearchView, EditText, list view) the element stands for.
using System.ComponentModel;
using Android.Content;
using Android.Headless;
using Android.Widget;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The native side of an element.
    /// </summary>
    public interface IVisualElementRenderer
    {
        /// <summary>
        /// Gets the element.
        /// </summary>
        VisualElement Element { get; }

        /// <summary>
        /// Gets the native view.
        /// </summary>
        AView View { get; }

        /// <summary>
        /// Sets the element.
        /// </summary>
        /// <param name="element">The element.</param>
        void SetElement(VisualElement element);
    }

    /// <summary>
    /// A renderer: a view group that follows an element.
    /// </summary>
    /// <typeparam name="TElement">The element type.</typeparam>
    public class VisualElementRenderer<TElement> : AViewGroup, IVisualElementRenderer
        where TElement : VisualElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisualElementRenderer{TElement}"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public VisualElementRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Gets the element.
        /// </summary>
        public TElement Element { get; private set; }

        /// <inheritdoc/>
        VisualElement IVisualElementRenderer.Element => Element;

        /// <summary>
        /// Gets the native view (the renderer itself).
        /// </summary>
        public AView View => this;

        /// <summary>
        /// Sets the element, follows its property changes and raises OnElementChanged.
        /// </summary>
        /// <param name="element">The element.</param>
        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
            }

            Element = element;
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
            }

            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        /// <inheritdoc/>
        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            SetElement((TElement)element);
        }

        /// <summary>
        /// Called when the element changes.
        /// </summary>
        /// <param name="e">The old and new element.</param>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        /// <summary>
        /// Called when a property of the element changes.
        /// </summary>
        /// <param name="sender">The element.</param>
        /// <param name="e">The property.</param>
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    /// <summary>
    /// A renderer that holds a native control.
    /// </summary>
    /// <typeparam name="TView">The element type.</typeparam>
    /// <typeparam name="TNativeView">The native control type.</typeparam>
    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View
        where TNativeView : AView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewRenderer{TView, TNativeView}"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public ViewRenderer(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Gets the native control.
        /// </summary>
        public TNativeView Control { get; private set; }

        /// <summary>
        /// Sets the native control.
        /// </summary>
        /// <param name="control">The control.</param>
        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                RemoveView(Control);
            }

            Control = control;
            AddView(control);
        }
    }

    /// <summary>
    /// Renders a label as a TextView.
    /// </summary>
    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelRenderer"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public LabelRenderer(Context context)
            : base(context)
        {
        }

        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new TextView(Context));
                }

                Control.SetText(e.NewElement.FormattedText?.ToString() ?? e.NewElement.Text, TextView.BufferType.Normal);
                Control.SetTextSize(global::Android.Util.ComplexUnitType.Sp, (float)e.NewElement.FontSize);
            }

            base.OnElementChanged(e);
        }

        /// <inheritdoc/>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Control != null && (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName))
            {
                Control.SetText(Element.FormattedText?.ToString() ?? Element.Text, TextView.BufferType.Normal);
            }
            else if (Control != null && e.PropertyName == Label.FontSizeProperty.PropertyName)
            {
                Control.SetTextSize(global::Android.Util.ComplexUnitType.Sp, (float)Element.FontSize);
            }

            base.OnElementPropertyChanged(sender, e);
        }
    }

    /// <summary>
    /// Renders a search bar as a SearchView.
    /// </summary>
    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchBarRenderer"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public SearchBarRenderer(Context context)
            : base(context)
        {
        }

        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new SearchView(Context));
                }

                UpdateQuery();
            }

            base.OnElementChanged(e);
        }

        /// <inheritdoc/>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == SearchBar.TextProperty.PropertyName)
            {
                UpdateQuery();
            }

            base.OnElementPropertyChanged(sender, e);
        }

        private void UpdateQuery()
        {
            var query = Control?.FindViewById(Control.Resources.GetIdentifier("android:id/search_src_text", null, null)) as EditText;
            query?.SetText(Element.Text, TextView.BufferType.Normal);
        }
    }

    /// <summary>
    /// Renders an editor as an EditText.
    /// </summary>
    public class EditorRenderer : ViewRenderer<Editor, EditText>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditorRenderer"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public EditorRenderer(Context context)
            : base(context)
        {
        }

        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new EditText(Context));
                }

                Control.SetText(e.NewElement.Text, TextView.BufferType.Editable);
            }

            base.OnElementChanged(e);
        }

        /// <inheritdoc/>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Control != null && e.PropertyName == Editor.TextProperty.PropertyName)
            {
                Control.SetText(Element.Text, TextView.BufferType.Editable);
            }

            base.OnElementPropertyChanged(sender, e);
        }
    }

    /// <summary>
    /// Renders a list view as a native list.
    /// </summary>
    public class ListViewRenderer : ViewRenderer<ListView, AbsListView>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewRenderer"/> class with the context Forms was started with.
        /// </summary>
        public ListViewRenderer()
            : base(HeadlessPlatform.Context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewRenderer"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public ListViewRenderer(Context context)
            : base(context)
        {
        }

        /// <inheritdoc/>
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new AbsListView(Context));
            }

            base.OnElementChanged(e);
        }
    }

    /// <summary>
    /// The native side of a cell.
    /// </summary>
    public class CellRenderer : IRegisterable
    {
        /// <summary>
        /// Gets the cell.
        /// </summary>
        protected Cell Cell { get; private set; }

        /// <summary>
        /// Returns the native view of a cell and follows the cell's property changes.
        /// </summary>
        /// <param name="item">The cell.</param>
        /// <param name="convertView">A view to reuse, or null.</param>
        /// <param name="parent">The list's native view.</param>
        /// <param name="context">The context.</param>
        /// <returns>The view.</returns>
        public AView GetCell(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            if (Cell != null)
            {
                Cell.PropertyChanged -= OnCellPropertyChanged;
            }

            Cell = item;
            Cell.PropertyChanged += OnCellPropertyChanged;
            return GetCellCore(item, convertView, parent, context);
        }

        /// <summary>
        /// Creates the native view of a cell: a text view with the cell's text.
        /// </summary>
        /// <param name="item">The cell.</param>
        /// <param name="convertView">A view to reuse, or null.</param>
        /// <param name="parent">The list's native view.</param>
        /// <param name="context">The context.</param>
        /// <returns>The view.</returns>
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var view = new TextView(context);
            view.SetText((item as TextCell)?.Text, TextView.BufferType.Normal);
            return view;
        }

        /// <summary>
        /// Called when a property of the cell changes.
        /// </summary>
        /// <param name="sender">The cell.</param>
        /// <param name="args">The property.</param>
        protected virtual void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
        }
    }

    /// <summary>
    /// The native side of a view cell: a view group holding the renderer of the cell's view.
    /// </summary>
    public class ViewCellRenderer : CellRenderer
    {
        /// <inheritdoc/>
        protected override AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context)
        {
            var container = new AViewGroup(context);
            var view = ((ViewCell)item).View;
            if (view != null)
            {
                var renderer = Platform.GetRenderer(view);
                if (renderer == null)
                {
                    renderer = Platform.CreateRendererWithContext(view, context);
                    Platform.SetRenderer(view, renderer);
                }

                (renderer.View.Parent as AViewGroup)?.RemoveView(renderer.View);
                container.AddView(renderer.View);
            }

            return container;
        }
    }
}
