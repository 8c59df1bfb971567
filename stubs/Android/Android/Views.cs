// Stand-in for Mono.Android (not usable on this platform): Android.Views, the view tree (parents, ids, measuring,
// background), windows and their flags.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    /// <summary>
    /// A parent of views.
    /// </summary>
    public interface IViewParent
    {
    }

    /// <summary>
    /// A rectangle of the screen that draws itself and takes input.
    /// </summary>
    public class View
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="View"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public View(Context context)
        {
            Context = context ?? App.Application.Context;
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Gets the resources.
        /// </summary>
        public Content.Res.Resources Resources => Context.Resources;

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets the token of the window the view is in.
        /// </summary>
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();

        /// <summary>
        /// Gets the parent, or null.
        /// </summary>
        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        public Drawable Background { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the vertical scrollbar is drawn.
        /// </summary>
        public bool VerticalScrollBarEnabled { get; set; } = true;

        /// <summary>
        /// Gets the width found by the last measure pass.
        /// </summary>
        public int MeasuredWidth { get; private set; }

        /// <summary>
        /// Gets the height found by the last measure pass.
        /// </summary>
        public int MeasuredHeight { get; private set; }

        /// <summary>
        /// Measures the view within the given specs.
        /// </summary>
        /// <param name="widthMeasureSpec">The width spec.</param>
        /// <param name="heightMeasureSpec">The height spec.</param>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        /// <summary>
        /// Finds this view or a descendant by id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The view, or null.</returns>
        public virtual View FindViewById(int id)
        {
            return id != 0 && Id == id ? this : null;
        }

        /// <summary>
        /// Measures the view; by default it takes the size the specs allow and nothing when unspecified.
        /// </summary>
        /// <param name="widthMeasureSpec">The width spec.</param>
        /// <param name="heightMeasureSpec">The height spec.</param>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(DefaultSize(widthMeasureSpec), DefaultSize(heightMeasureSpec));
        }

        /// <summary>
        /// Stores the measured size.
        /// </summary>
        /// <param name="measuredWidth">The width.</param>
        /// <param name="measuredHeight">The height.</param>
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        private static int DefaultSize(int spec)
        {
            return MeasureSpec.GetMode(spec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(spec);
        }

        /// <summary>
        /// Packs a size and a mode into one measure spec.
        /// </summary>
        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            /// <summary>
            /// Makes a measure spec.
            /// </summary>
            /// <param name="size">The size in pixels.</param>
            /// <param name="mode">The mode.</param>
            /// <returns>The spec.</returns>
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & ~ModeMask) | ((int)mode & ModeMask);
            }

            /// <summary>
            /// Returns the size of a spec.
            /// </summary>
            /// <param name="measureSpec">The spec.</param>
            /// <returns>The size.</returns>
            public static int GetSize(int measureSpec)
            {
                return measureSpec & ~ModeMask;
            }

            /// <summary>
            /// Returns the mode of a spec.
            /// </summary>
            /// <param name="measureSpec">The spec.</param>
            /// <returns>The mode.</returns>
            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ModeMask);
            }
        }
    }

    /// <summary>
    /// The mode of a measure spec.
    /// </summary>
    public enum MeasureSpecMode
    {
        /// <summary>No limit.</summary>
        Unspecified = 0,

        /// <summary>Exactly the size.</summary>
        Exactly = 0x40000000,

        /// <summary>At most the size.</summary>
        AtMost = unchecked((int)0x80000000),
    }

    /// <summary>
    /// A view that holds other views.
    /// </summary>
    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewGroup"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public ViewGroup(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Adds a child; a view can have only one parent.
        /// </summary>
        /// <param name="child">The child.</param>
        public void AddView(View child)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            _children.Add(child);
            child.Parent = this;
        }

        /// <summary>
        /// Removes a child.
        /// </summary>
        /// <param name="view">The child.</param>
        public void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.Parent = null;
            }
        }

        /// <summary>
        /// Removes all children.
        /// </summary>
        public void RemoveAllViews()
        {
            foreach (var child in _children)
            {
                child.Parent = null;
            }

            _children.Clear();
        }

        /// <inheritdoc/>
        public override View FindViewById(int id)
        {
            var found = base.FindViewById(id);
            for (var i = 0; found == null && i < _children.Count; i++)
            {
                found = _children[i].FindViewById(id);
            }

            return found;
        }

        /// <summary>
        /// How a child wants to be laid out.
        /// </summary>
        public class LayoutParams
        {
            /// <summary>
            /// As big as the parent.
            /// </summary>
            public const int MatchParent = -1;

            /// <summary>
            /// As big as the content.
            /// </summary>
            public const int WrapContent = -2;
        }
    }

    /// <summary>
    /// The top-level window of an activity or dialog.
    /// </summary>
    public class Window
    {
        /// <summary>
        /// Gets the root view of the window.
        /// </summary>
        public ViewGroup DecorView { get; } = new ViewGroup(null);

        /// <summary>
        /// Gets the window flags (a new window dims what is behind it).
        /// </summary>
        public WindowManagerFlags Flags { get; private set; } = WindowManagerFlags.DimBehind;

        /// <summary>
        /// Gets the layout width (a size or a ViewGroup.LayoutParams constant).
        /// </summary>
        public int Width { get; private set; } = ViewGroup.LayoutParams.WrapContent;

        /// <summary>
        /// Gets the layout height (a size or a ViewGroup.LayoutParams constant).
        /// </summary>
        public int Height { get; private set; } = ViewGroup.LayoutParams.WrapContent;

        /// <summary>
        /// Gets the background.
        /// </summary>
        public Drawable Background { get; private set; }

        /// <summary>
        /// Sets the layout size.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void SetLayout(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Clears flags.
        /// </summary>
        /// <param name="flags">The flags.</param>
        public void ClearFlags(WindowManagerFlags flags)
        {
            Flags &= ~flags;
        }

        /// <summary>
        /// Sets the background.
        /// </summary>
        /// <param name="drawable">The background.</param>
        public void SetBackgroundDrawable(Drawable drawable)
        {
            Background = drawable;
        }
    }

    /// <summary>
    /// Window features.
    /// </summary>
    public enum WindowFeatures
    {
        /// <summary>No title bar.</summary>
        NoTitle = 1,
    }

    /// <summary>
    /// Window flags.
    /// </summary>
    [Flags]
    public enum WindowManagerFlags
    {
        /// <summary>Dim everything behind the window.</summary>
        DimBehind = 0x00000002,
    }
}
