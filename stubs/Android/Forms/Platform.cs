// Stand-in for Xamarin.Forms.Platform.Android (not usable on this platform): the renderer registry
// (Platform.GetRenderer/SetRenderer/CreateRendererWithContext honouring [assembly: ExportRenderer]), colour
// conversion and the element-changed arguments of renderers.
using System;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Finds, creates and remembers the renderers of elements.
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// The attached property that holds an element's renderer.
        /// </summary>
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        /// <summary>
        /// Returns the renderer of an element.
        /// </summary>
        /// <param name="bindable">The element.</param>
        /// <returns>The renderer, or null when it has none.</returns>
        public static IVisualElementRenderer GetRenderer(VisualElement bindable)
        {
            return (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        }

        /// <summary>
        /// Stores the renderer of an element.
        /// </summary>
        /// <param name="bindable">The element.</param>
        /// <param name="value">The renderer.</param>
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value)
        {
            bindable.SetValue(RendererProperty, value);
        }

        /// <summary>
        /// Creates the renderer of an element: the one exported for its type (or a base type) by an
        /// [assembly: ExportRenderer], else a plain renderer whose view is an Android view.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="context">The context.</param>
        /// <returns>The renderer, with the element set.</returns>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = CreateExported(element.GetType(), context) as IVisualElementRenderer ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }

        /// <summary>
        /// Creates the exported handler (renderer) of a type, if any.
        /// </summary>
        /// <param name="type">The element or cell type.</param>
        /// <param name="context">The context.</param>
        /// <returns>The handler, or null.</returns>
        internal static object CreateExported(Type type, Context context)
        {
            var handlerType = Registrar.Registered.GetHandlerType(type);
            if (handlerType == null || handlerType.IsAbstract
                || !(typeof(IVisualElementRenderer).IsAssignableFrom(handlerType) || typeof(CellRenderer).IsAssignableFrom(handlerType)))
            {
                return null;
            }

            var withContext = handlerType.GetConstructor(new[] { typeof(Context) });
            if (withContext != null)
            {
                return withContext.Invoke(new object[] { context });
            }

            return handlerType.GetConstructor(Type.EmptyTypes)?.Invoke(null);
        }

        /// <summary>
        /// The renderer of elements that have no exported renderer.
        /// </summary>
        private sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="DefaultRenderer"/> class.
            /// </summary>
            /// <param name="context">The context.</param>
            public DefaultRenderer(Context context)
                : base(context)
            {
            }
        }
    }

    /// <summary>
    /// Converts Xamarin.Forms colours to Android colours.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// Converts a colour.
        /// </summary>
        /// <param name="self">The Xamarin.Forms colour.</param>
        /// <returns>The Android colour.</returns>
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            return new global::Android.Graphics.Color((int)Math.Round(self.R * 255), (int)Math.Round(self.G * 255), (int)Math.Round(self.B * 255), (int)Math.Round(self.A * 255));
        }
    }

    /// <summary>
    /// The old and new element of a renderer.
    /// </summary>
    /// <typeparam name="TElement">The element type.</typeparam>
    public class ElementChangedEventArgs<TElement> : EventArgs
        where TElement : Element
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElementChangedEventArgs{TElement}"/> class.
        /// </summary>
        /// <param name="oldElement">The old element.</param>
        /// <param name="newElement">The new element.</param>
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        /// <summary>
        /// Gets the old element.
        /// </summary>
        public TElement OldElement { get; }

        /// <summary>
        /// Gets the new element.
        /// </summary>
        public TElement NewElement { get; }
    }
}
