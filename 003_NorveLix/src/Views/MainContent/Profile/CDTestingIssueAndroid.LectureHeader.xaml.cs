/*
 * Builds in code a lecture header for a page whose binding context holds a lectureDetail object
 * and a lectureAdfid value. Styles and the date converter come from FindResource, which checks the
 * page's resources before the application's. The result is a StackLayout wrapping a grid with the
 * title, a details line and a hidden separator.
 */
namespace NorveLix.Views.MainContent.Profile
{
    using global::System.Linq;
    using global::Xamarin.Forms;

    public partial class CDTestingIssueAndroid : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Builds one lecture row of the issue: its name, then specialty, speakers, date and ADF id.
        /// </summary>
        private object CreateLectureHeaderView()
        {
            var titleLabel = new Label
            {
                FontFamily = "AvenirMedium",
                FontSize = 16d,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("TitleLabelStyle")
            };
            Grid.SetRow(titleLabel, 0);
            // The first colour is used in the light theme and the second in the dark theme.
            titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            titleLabel.SetBinding(Label.TextProperty, "lectureDetail.lectureName");

            // With values "Cardiology", "Smith", a converted date D and 42, the text reads
            // "Cardiology | Smith | D | 42".
            var detailsBinding = new MultiBinding
            {
                StringFormat = "{0} | {1} | {2} | {3}"
            };
            detailsBinding.Bindings.Add(new Binding("lectureDetail.lectureSpecialty"));
            detailsBinding.Bindings.Add(new Binding("lectureDetail.lectureSpeakers"));
            detailsBinding.Bindings.Add(new Binding("lectureDetail.lecturePublicationDate", converter: (IValueConverter)FindResource("DateFormatConverter")));
            // This path is read from the binding context itself, not from lectureDetail.
            detailsBinding.Bindings.Add(new Binding("lectureAdfid"));

            var detailsLabel = new Label
            {
                FontFamily = "AvenirMedium",
                FontSize = 16d,
                LineHeight = 1d,
                VerticalTextAlignment = TextAlignment.Center
            };
            detailsLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            Grid.SetRow(detailsLabel, 1);
            detailsLabel.SetBinding(Label.TextProperty, detailsBinding);

            // The separator starts hidden, so row 2 stays empty until IsVisible is set.
            var separator = new BoxView
            {
                Style = (Style)FindResource("HorizontalSeparatorStyle"),
                IsVisible = false
            };
            Grid.SetRow(separator, 2);

            var grid = new Grid();
            grid.Children.Add(titleLabel);
            grid.Children.Add(detailsLabel);
            grid.Children.Add(separator);

            var stackLayout = new StackLayout();
            stackLayout.Children.Add(grid);
            return stackLayout;
        }

        /// <summary>
        /// Looks the key up in the page's resources, then in the application's.
        /// </summary>
        private object FindResource(string key)
        {
            // Page resources are checked first, so a page key hides an application key of the same
            // name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            return null;
        }
    }
}
