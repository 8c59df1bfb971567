/*
 * Builds, in code, a lecture header view: a stack layout holding a three-row grid with a themed
 * title label, a detail label that joins four bound values, and a hidden separator. All bindings
 * are relative paths, so text appears only after a binding context exposing lectureDetail and
 * lectureAdfid is set.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Services;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// Builds one lecture row of the issue: its name, then specialty, speakers, date and ADF id.
        /// </summary>
        private object CreateLectureHeaderView()
        {
            var layout = new StackLayout();
            var grid = new Grid();

            var titleLabel = new Label
            {
                FontFamily = "AvenirMedium",
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(titleLabel, 0);
            // The first color applies in the light theme and the second in the dark theme.
            titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            // The style is assigned after the explicit properties, but the values set directly on
            // the label still take precedence over any style setters.
            titleLabel.Style = FindStaticResource("TitleLabelStyle") as Style;
            titleLabel.SetBinding(Label.TextProperty, "lectureDetail.lectureName");
            grid.Children.Add(titleLabel);

            var detailLabel = new Label
            {
                FontFamily = "AvenirMedium",
                FontSize = 16d,
                LineHeight = 1d,
                VerticalTextAlignment = TextAlignment.Center
            };
            detailLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            Grid.SetRow(detailLabel, 1);

            // For example, the values Cardiology, Speaker, the formatted date and 123 render as
            // "Cardiology | Speaker | <date> | 123".
            var detailBinding = new MultiBinding
            {
                StringFormat = "{0} | {1} | {2} | {3}"
            };
            detailBinding.Bindings.Add(new Binding("lectureDetail.lectureSpecialty"));
            detailBinding.Bindings.Add(new Binding("lectureDetail.lectureSpeakers"));
            // The converter changes only the date before it is formatted into the pipe-separated
            // string.
            detailBinding.Bindings.Add(new Binding("lectureDetail.lecturePublicationDate")
            {
                Converter = FindStaticResource("DateFormatConverter") as IValueConverter
            });
            // This path starts at the root of the binding context, not under lectureDetail.
            detailBinding.Bindings.Add(new Binding("lectureAdfid"));
            detailLabel.SetBinding(Label.TextProperty, detailBinding);
            grid.Children.Add(detailLabel);

            // The separator starts hidden, so other code must set IsVisible to show it.
            var separator = new BoxView
            {
                Style = FindStaticResource("HorizontalSeparatorStyle") as Style,
                IsVisible = false
            };
            Grid.SetRow(separator, 2);
            grid.Children.Add(separator);

            layout.Children.Add(grid);
            // The return type is object, so callers must cast the result to use it as a View.
            return layout;
        }
    }
}
