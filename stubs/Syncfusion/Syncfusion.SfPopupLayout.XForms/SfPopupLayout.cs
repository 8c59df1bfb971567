// Stand-in for Syncfusion.XForms.PopupLayout.SfPopupLayout, PopupView and PopupStyle
// (Syncfusion.SfPopupLayout.XForms, licensed): a popup whose view is made from a template when shown and laid
// over the layout's content until dismissed.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    /// <summary>
    /// Look of a popup's frame.
    /// </summary>
    public class PopupStyle : BindableObject
    {
        /// <summary>
        /// Backs <see cref="BorderColor"/>.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(PopupStyle), Color.Default);

        /// <summary>
        /// Backs <see cref="BorderThickness"/>.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(double), typeof(PopupStyle), 1d);

        /// <summary>
        /// Backs <see cref="HasShadow"/>.
        /// </summary>
        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(PopupStyle), true);

        /// <summary>
        /// Colour of the frame.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        /// <summary>
        /// Width of the frame.
        /// </summary>
        public double BorderThickness
        {
            get => (double)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// Whether the popup casts a shadow.
        /// </summary>
        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }
    }

    /// <summary>
    /// The popup itself: its content is made from <see cref="ContentTemplate"/> each time the popup is shown.
    /// </summary>
    public class PopupView : ContentView
    {
        /// <summary>
        /// Backs <see cref="ContentTemplate"/>.
        /// </summary>
        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(PopupView), null);

        /// <summary>
        /// Backs <see cref="ShowHeader"/>.
        /// </summary>
        public static readonly BindableProperty ShowHeaderProperty =
            BindableProperty.Create(nameof(ShowHeader), typeof(bool), typeof(PopupView), true);

        /// <summary>
        /// Backs <see cref="ShowFooter"/>.
        /// </summary>
        public static readonly BindableProperty ShowFooterProperty =
            BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(PopupView), true);

        /// <summary>
        /// Backs <see cref="ShowCloseButton"/>.
        /// </summary>
        public static readonly BindableProperty ShowCloseButtonProperty =
            BindableProperty.Create(nameof(ShowCloseButton), typeof(bool), typeof(PopupView), true);

        /// <summary>
        /// Makes the popup's content.
        /// </summary>
        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        /// <summary>
        /// Look of the popup's frame.
        /// </summary>
        public PopupStyle PopupStyle { get; } = new PopupStyle();

        /// <summary>
        /// Whether a header is shown above the content.
        /// </summary>
        public bool ShowHeader
        {
            get => (bool)GetValue(ShowHeaderProperty);
            set => SetValue(ShowHeaderProperty, value);
        }

        /// <summary>
        /// Whether a footer is shown below the content.
        /// </summary>
        public bool ShowFooter
        {
            get => (bool)GetValue(ShowFooterProperty);
            set => SetValue(ShowFooterProperty, value);
        }

        /// <summary>
        /// Whether the header has a close button.
        /// </summary>
        public bool ShowCloseButton
        {
            get => (bool)GetValue(ShowCloseButtonProperty);
            set => SetValue(ShowCloseButtonProperty, value);
        }

        internal void Realise()
        {
            var content = ContentTemplate?.CreateContent();
            Content = content is ViewCell cell ? cell.View : content as View;
        }
    }

    /// <summary>
    /// A layout holding <see cref="Content"/> and a <see cref="PopupView"/> laid over it while open. A popup
    /// that is not inside any page is still open on the screen: <see cref="OpenPopups"/> lists every open popup
    /// so a phone can draw and dismiss them.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class SfPopupLayout : Grid
    {
        /// <summary>
        /// Backs <see cref="Content"/>.
        /// </summary>
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfPopupLayout), null,
                propertyChanged: (b, o, n) => ((SfPopupLayout)b).OnContentChanged((View)o, (View)n));

        /// <summary>
        /// Backs <see cref="IsOpen"/>.
        /// </summary>
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfPopupLayout)b).OnIsOpenChanged());

        private static readonly List<SfPopupLayout> _openPopups = new List<SfPopupLayout>();

        /// <summary>
        /// Creates a closed popup layout.
        /// </summary>
        public SfPopupLayout()
        {
            PopupView = new PopupView { IsVisible = false };
            Children.Add(PopupView);
        }

        /// <summary>
        /// Raised when the set of open popups changes.
        /// </summary>
        public static event EventHandler OpenPopupsChanged;

        /// <summary>
        /// Every popup now open, oldest first.
        /// </summary>
        public static IReadOnlyList<SfPopupLayout> OpenPopups
        {
            get
            {
                lock (_openPopups)
                {
                    return _openPopups.ToArray();
                }
            }
        }

        /// <summary>
        /// The popup shown over the content.
        /// </summary>
        public PopupView PopupView { get; }

        /// <summary>
        /// The view under the popup.
        /// </summary>
        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        /// <summary>
        /// Whether the popup is shown.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Makes the popup's content from its template and shows it, centred or, with
        /// <paramref name="isFullScreen"/>, filling the layout.
        /// </summary>
        public void Show(bool isFullScreen = false)
        {
            var options = isFullScreen ? LayoutOptions.Fill : LayoutOptions.Center;
            PopupView.HorizontalOptions = options;
            PopupView.VerticalOptions = options;
            IsOpen = true;
        }

        /// <summary>
        /// Hides the popup.
        /// </summary>
        public void Dismiss()
        {
            IsOpen = false;
        }

        private void OnContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
            {
                Children.Remove(oldContent);
            }

            if (newContent != null)
            {
                Children.Insert(0, newContent);
            }
        }

        private void OnIsOpenChanged()
        {
            if (IsOpen)
            {
                PopupView.Realise();
            }

            PopupView.IsVisible = IsOpen;
            lock (_openPopups)
            {
                if (IsOpen)
                {
                    _openPopups.Add(this);
                }
                else
                {
                    _openPopups.Remove(this);
                }
            }

            OpenPopupsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
