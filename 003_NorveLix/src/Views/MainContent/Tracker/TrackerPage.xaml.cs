/*
 * A Xamarin.Forms page that asks its header view to refresh the credit score each time it appears,
 * and can build a bordered item view for credit entries in code. The item view lays three labels
 * side by side: the bound Title, a fixed ": " separator, and text made by a converter from Title
 * and Credit together. Colors switch between light and dark values with the app theme, and all
 * three labels get their styling from one helper.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using NorveLix.Models;
using NorveLix.Utils;
using Syncfusion.XForms.Border;

namespace NorveLix.Views.MainContent.Tracker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class TrackerPage : ContentPage
    {
        public TrackerPage()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Refreshes the header's credit badge each time the tab shows.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            HeaderView.updateCreditScore();
        }

        /// <summary>
        /// Each call builds a new border, stack and labels, so no view is shared between items; the
        /// values shown come from the binding context each item receives.
        /// </summary>
        private object LoadCreditItemTemplate()
        {
            var border = new SfBorder
            {
                CornerRadius = new Thickness(5)
            };
            // The first color applies in the light theme, the second in the dark theme.
            border.SetAppThemeColor(SfBorder.BackgroundColorProperty, Color.FromHex("#ffffff"), Color.FromHex("#121212"));
            border.SetAppThemeColor(SfBorder.BorderColorProperty, Color.FromHex("#005B92"), Color.FromHex("#ffffff"));

            var stack = new StackLayout
            {
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            var titleLabel = CreateItemLabel();
            titleLabel.SetBinding(Label.TextProperty, "Title");
            stack.Children.Add(titleLabel);

            var separatorLabel = CreateItemLabel();
            separatorLabel.Text = ": ";
            stack.Children.Add(separatorLabel);

            var creditLabel = CreateItemLabel();
            object converter;
            // Page resources are searched first; the app-level indexer is the fallback and throws
            // KeyNotFoundException if the key is in neither dictionary.
            if (!Resources.TryGetValue("chartAddStarConverter", out converter))
                converter = Application.Current.Resources["chartAddStarConverter"];
            var creditBinding = new MultiBinding
            {
                Converter = (IMultiValueConverter)converter,
                ConverterParameter = "BelneLio"
            };
            // The converter receives its values in this order: Title first, then Credit.
            creditBinding.Bindings.Add(new Binding("Title"));
            creditBinding.Bindings.Add(new Binding("Credit"));
            creditLabel.SetBinding(Label.TextProperty, creditBinding);
            stack.Children.Add(creditLabel);

            border.Content = stack;
            return border;
        }

        /// <summary>
        /// Gives the title, separator and credit labels the same font, size, centering and theme
        /// colors.
        /// </summary>
        private static Label CreateItemLabel()
        {
            var label = new Label
            {
                Margin = new Thickness(0),
                FontFamily = "Avenir Heavy",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 10
            };
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#005B92"), Color.FromHex("#F6F6F6"));
            return label;
        }
    }
}
