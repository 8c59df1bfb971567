using System;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.ViewModels;
using MediaManager;
using MediaManager.Library;
using Syncfusion.XForms.Accordion;
using Syncfusion.XForms.Expander;
using Xamarin.Essentials;
using Xamarin.Forms;
using Thickness = Xamarin.Forms.Thickness;
using Xamarin.Forms.Xaml;
using NorveLix.Utils;

namespace NorveLix.Views.Player
{
#pragma warning disable CS0618 // Suppress 'MediaManager.CrossMediaManager' is obsolete. Use MediaManager instead.

    public partial class AudioPlayerPage : ContentPage
    {
        /// <summary>
        /// Each read of this property creates a new DataTemplate.
        /// </summary>
        private DataTemplate PostTestTemplate => new DataTemplate(CreatePostTestView);

        private View CreatePostTestView()
        {
            var postTestTitle = new Label
            {
                Padding = new Thickness(10),
                FontFamily = "Avenir-Heavy",
                FontSize = 16,
                Text = "Posttest"
            };
            postTestTitle.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

            var postTestHeader = new Label
            {
                Padding = new Thickness(10),
                FontFamily = "Avenir-Heavy",
                FontSize = 16,
                LineBreakMode = LineBreakMode.WordWrap,
                TextType = TextType.Html
            };
            // The header and the upgrade message share the ShowUpgradeMessage flag; the header's
            // copy goes through InverseBoolConverter, so only one of them shows. If the converter
            // is not found, the binding passes the flag unchanged.
            postTestHeader.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("ShowUpgradeMessage", converter: FindResource<IValueConverter>("InverseBoolConverter"), source: PlayerPageViewModel));
            // These bindings name PlayerPageViewModel as their source, so they ignore the
            // template's BindingContext.
            postTestHeader.SetBinding(Label.TextProperty, new Binding("PostTestHeaderText", source: PlayerPageViewModel));
            postTestHeader.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

            var upgradeLink = new Span
            {
                Text = "here",
                TextColor = Color.Blue,
                TextDecorations = TextDecorations.Underline
            };
            var upgradeTap = new TapGestureRecognizer();
            // No source is given here, so LinkClickCommand resolves against the BindingContext the
            // span inherits.
            upgradeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("LinkClickCommand"));
            upgradeLink.GestureRecognizers.Add(upgradeTap);

            var upgradeText = new FormattedString();
            // The spans read "Upgrade here to access more post test", and only "here" is tappable.
            upgradeText.Spans.Add(new Span { Text = "Upgrade " });
            upgradeText.Spans.Add(upgradeLink);
            upgradeText.Spans.Add(new Span { Text = " to access more post test" });

            var upgradeMessage = new Label
            {
                Padding = new Thickness(10),
                FontFamily = "Avenir-Heavy",
                FontSize = 16,
                LineBreakMode = LineBreakMode.WordWrap,
                FormattedText = upgradeText
            };
            upgradeMessage.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowUpgradeMessage", source: PlayerPageViewModel));
            upgradeMessage.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));

            var postTestStack = new StackLayout();
            postTestStack.Children.Add(postTestTitle);
            postTestStack.Children.Add(postTestHeader);
            postTestStack.Children.Add(upgradeMessage);

            var postTestGrid = new Grid
            {
                MinimumHeightRequest = 100
            };
            postTestGrid.Children.Add(postTestStack);
            return postTestGrid;
        }

        /// <summary>
        /// Looks up the page resources first, then the application resources. The result is null
        /// when the key is missing everywhere.
        /// </summary>
        private T FindResource<T>(string key) where T : class
        {
            // A key found here but holding another type gives null; the lookup does not fall
            // through to the application.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as T;
            // The ?. covers the case where Application.Current is null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as T;
            return null;
        }
    }
#pragma warning restore CS0618 // Suppress 'MediaManager.CrossMediaManager' is obsolete. Use MediaManager instead.
}
