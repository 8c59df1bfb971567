using NorveLix.Fonts;
using NorveLix.Views.MainContent.Views;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class SupportPage : ContentPage
    {
        private Grid QuickGuideGrid;
        private Grid FAQGrid;
        private Grid EmailUsGrid;
        private Grid CallUsGrid;

        private void InitializeComponent()
        {
            var rootGrid = new Grid();
            var menuStack = new StackLayout();

            QuickGuideGrid = CreateMenuGrid();
            FAQGrid = CreateMenuGrid();
            EmailUsGrid = CreateMenuGrid();
            CallUsGrid = CreateMenuGrid();

            var nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this)
                            ?? new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            RegisterGrid(nameScope, "QuickGuideGrid", QuickGuideGrid);
            RegisterGrid(nameScope, "FAQGrid", FAQGrid);
            RegisterGrid(nameScope, "EmailUsGrid", EmailUsGrid);
            RegisterGrid(nameScope, "CallUsGrid", CallUsGrid);

            Shell.SetNavBarHasShadow(this, false);
            Shell.SetNavBarIsVisible(this, false);
            SetValue(iOSSpecific.NavigationPage.IsNavigationBarTranslucentProperty, true);
            SetValue(iOSSpecific.Page.UseSafeAreaProperty, true);
            this.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));

            rootGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = 45 },
                new RowDefinition { Height = GridLength.Auto }
            };
            rootGrid.RowSpacing = 0;
            rootGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            rootGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            rootGrid.Padding = new Thickness(0);

            // Header
            var headerView = new CustomHeaderView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(headerView, 0);

            var headerStack = new StackLayout { Orientation = StackOrientation.Vertical };
            headerStack.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFF"), Color.FromHex("#232323"));

            var headerGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Padding = new Thickness(1, 0, 5, 0)
            };

            var backButton = new SfButton
            {
                Text = WKIconCode.ArrowLeft,
                FontFamily = "ELDETEC-Icons",
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetColumn(backButton, 0);
            backButton.SetValue(SfButton.BackgroundColorProperty, Color.Transparent);
            backButton.SetAppThemeColor(SfButton.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#ffffff"));
            backButton.SetBinding(SfButton.CommandProperty, "GoBackCommand");
            headerGrid.Children.Add(backButton);

            var titleLabel = new Label
            {
                Text = "Support",
                FontSize = 20,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = "AvenirHeavy"
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#105083"), Color.FromHex("#ffffff"));
            headerGrid.Children.Add(titleLabel);

            var balanceButton = new SfButton
            {
                Text = WKIconCode.ArrowLeft,
                FontFamily = "ELDETEC-Icons",
                FontSize = 25,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            Grid.SetColumn(balanceButton, 2);
            balanceButton.SetValue(SfButton.BackgroundColorProperty, Color.Transparent);
            balanceButton.SetAppThemeColor(SfButton.TextColorProperty, Color.FromHex("#fff"), Color.FromHex("#232323"));
            headerGrid.Children.Add(balanceButton);

            headerStack.Children.Add(headerGrid);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(0)
            };
            Grid.SetRow(separator, 1);
            separator.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#D4DDE5"), Color.FromHex("#585858"));
            headerStack.Children.Add(separator);

            headerView.Content = headerStack;
            rootGrid.Children.Add(headerView);

            // Menu
            menuStack.Orientation = StackOrientation.Vertical;
            menuStack.VerticalOptions = LayoutOptions.FillAndExpand;
            menuStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(menuStack, 1);

            QuickGuideGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            var quickGuideTap = new TapGestureRecognizer();
            quickGuideTap.SetBinding(TapGestureRecognizer.CommandProperty, "QuickGuideClickedCommand");
            QuickGuideGrid.GestureRecognizers.Add(quickGuideTap);
            QuickGuideGrid.Children.Add(CreateGlyphLabel(WKIconCode.ProcessList));
            QuickGuideGrid.Children.Add(CreateTitleLabel("Quick Guide"));
            QuickGuideGrid.Children.Add(CreateNextLabel());
            menuStack.Children.Add(QuickGuideGrid);

            var faqTap = new TapGestureRecognizer();
            faqTap.SetBinding(TapGestureRecognizer.CommandProperty, "FrequentlyAskedQueClickedCommand");
            FAQGrid.GestureRecognizers.Add(faqTap);
            FAQGrid.Children.Add(CreateGlyphLabel(WKIconCode.Articles));
            FAQGrid.Children.Add(CreateTitleLabel("Frequently Asked Questions (FAQs)"));
            FAQGrid.Children.Add(CreateNextLabel());
            menuStack.Children.Add(FAQGrid);

            var emailUsTap = new TapGestureRecognizer();
            emailUsTap.SetBinding(TapGestureRecognizer.CommandProperty, "EmailUsClickedCommand");
            EmailUsGrid.GestureRecognizers.Add(emailUsTap);
            EmailUsGrid.Children.Add(CreateResourceIconLabel("Mail"));
            EmailUsGrid.Children.Add(CreateTitleLabel("Email us"));
            EmailUsGrid.Children.Add(CreateNextLabel());
            menuStack.Children.Add(EmailUsGrid);

            var callUsTap = new TapGestureRecognizer();
            callUsTap.Tapped += Click_CallUs;
            CallUsGrid.GestureRecognizers.Add(callUsTap);
            CallUsGrid.Children.Add(CreateResourceIconLabel("Phone"));
            CallUsGrid.Children.Add(CreateTitleLabel("Call us"));
            CallUsGrid.Children.Add(CreateNextLabel());
            menuStack.Children.Add(CallUsGrid);

            rootGrid.Children.Add(menuStack);

            Content = rootGrid;
        }

        private static void RegisterGrid(global::Xamarin.Forms.Internals.INameScope nameScope, string name, Grid grid)
        {
            nameScope.RegisterName(name, grid);
            if (grid.StyleId == null)
            {
                grid.StyleId = name;
            }
        }

        private static Grid CreateMenuGrid()
        {
            return new Grid
            {
                Padding = new Thickness(12),
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 16
            };
        }

        private static object GetResource(string key)
        {
            // TryGetValue also searches the dictionaries merged into the app's themes.
            Application.Current.Resources.TryGetValue(key, out object value);
            return value;
        }

        private static Label CreateGlyphLabel(string glyph)
        {
            var label = new Label
            {
                Padding = new Thickness(0, 5, 0, 0),
                Text = glyph,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "ELDETEC-Icons",
                FontSize = 22,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.End,
                MinimumWidthRequest = 50,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetColumn(label, 0);
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#BFBFBF"));
            return label;
        }

        private static Label CreateResourceIconLabel(string textKey)
        {
            var label = new Label
            {
                Padding = new Thickness(0, 0, 0, 0),
                FontSize = 24
            };
            Grid.SetColumn(label, 0);
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            label.Style = (Style)GetResource("IconLabelStyle");
            label.Text = (string)GetResource(textKey);
            return label;
        }

        private static Label CreateTitleLabel(string text)
        {
            var label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 16,
                FontFamily = "AvenirMedium",
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(label, 1);
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            return label;
        }

        private static Label CreateNextLabel()
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
            };
            Grid.SetColumn(label, 2);
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#0C88CC"), Color.FromHex("#F6F6F6"));
            label.Style = (Style)GetResource("IconLabelStyle");
            label.Text = (string)GetResource("Next");
            return label;
        }
    }
}
