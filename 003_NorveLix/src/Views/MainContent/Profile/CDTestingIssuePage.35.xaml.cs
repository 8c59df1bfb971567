using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Helpers;
using NorveLix.Services;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        public CDTestingIssuePage()
        {
            InitializeComponent();
        }

        private sealed partial class LectureHeaderTemplate
        {
            internal object LoadDataTemplate()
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
                titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
                // Applied after the explicit font settings, so setters in this style override
                // them.
                titleLabel.Style = FindResource("TitleLabelStyle") as Style;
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

                // The four values always come out joined by " | " in the order they are added
                // below, so reordering the Add calls reorders the summary line.
                var detailBinding = new MultiBinding
                {
                    StringFormat = "{0} | {1} | {2} | {3}"
                };
                detailBinding.Bindings.Add(new Binding("lectureDetail.lectureSpecialty"));
                detailBinding.Bindings.Add(new Binding("lectureDetail.lectureSpeakers"));
                // The date is passed through the converter before formatting; if the resource is
                // missing the converter is null and the raw value is shown.
                detailBinding.Bindings.Add(new Binding("lectureDetail.lecturePublicationDate")
                {
                    Converter = FindResource("DateFormatConverter") as IValueConverter
                });
                // Bound one level up from the other three paths, on the item itself rather than
                // lectureDetail.
                detailBinding.Bindings.Add(new Binding("lectureAdfid"));
                detailLabel.SetBinding(Label.TextProperty, detailBinding);
                grid.Children.Add(detailLabel);

                // Placed in row 2 but hidden, so it takes no visible space.
                var separator = new BoxView
                {
                    Style = FindResource("HorizontalSeparatorStyle") as Style,
                    IsVisible = false
                };
                Grid.SetRow(separator, 2);
                grid.Children.Add(separator);

                layout.Children.Add(grid);
                return layout;
            }

            /// <summary>
            /// Looks the key up in each entry of parentValues in order, and the first element whose
            /// own Resources holds it wins; only if none does is the application's dictionary
            /// tried. Returns null when neither has the key, so every caller's "as" cast yields
            /// null rather than throwing.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }

                if (Application.Current != null
                    && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return appValue;
                }

                return null;
            }
        }
    }
}
