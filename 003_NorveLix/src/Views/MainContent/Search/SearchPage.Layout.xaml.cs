/*
 * Builds the search page's whole view tree in code rather than XAML. InitializeComponent stacks a
 * header, a one-pixel divider, the search content and a mini audio player in a four-row grid, then
 * sets it as the page content. The two helpers build the caption labels and the outlined buttons
 * that open each discovery list, with light and dark theme colours. Several bindings use the page
 * itself as their source.
 */
using System;
using NorveLix.Behaviors;
using NorveLix.Controls;
using NorveLix.Fonts;
using NorveLix.Utils;
using NorveLix.Views.Custom_Views;
using NorveLix.Views.MainContent.Views;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Search
{
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Set to this page as the first step of InitializeComponent.
        /// </summary>
        private SearchPage SearchMainPage;
        private Grid LayoutView;
        private HeaderView HeaderView;
        private Grid SearchGrid;
        private MySearchBar SearchKeyword;
        /// <summary>
        /// Attached to SearchKeyword with MinLength 2, which matches the text of the hidden
        /// MinError label.
        /// </summary>
        private EntryLengthValidatorBehavior MinLengthVal;
        private Label MinError;
        /// <summary>
        /// Starts with HeightRequest 0 in the auto-sized last row, so it takes no space until that
        /// height is changed.
        /// </summary>
        private MiniAudioPlayer miniplayersrch;

        /// <summary>
        /// The page is enabled only while InternetConnectivity.Instance reports IsConnected, so the
        /// whole page is disabled when offline.
        /// </summary>
        private void InitializeComponent()
        {
            SearchMainPage = this;
            SetBinding(IsEnabledProperty, new Binding("IsConnected", source: InternetConnectivity.Instance));
            NavigationPage.SetHasNavigationBar(this, true);
            this.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#ffffff"), Color.FromHex("#121212"));
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            LayoutView = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(90) },
                    new RowDefinition { Height = new GridLength(1) },
                    new RowDefinition { Height = new GridLength(9, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            HeaderView = new HeaderView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(HeaderView, 0);
            LayoutView.Children.Add(HeaderView);

            var headerLine = new Label { Margin = new Thickness(0, 0, 0, 0) };
            Grid.SetRow(headerLine, 1);
            headerLine.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#5A98CF"), Color.FromHex("#DBE8F3"));
            LayoutView.Children.Add(headerLine);

            var contentStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(contentStack, 2);
            contentStack.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFF"), Color.FromHex("#121212"));

            SearchGrid = new Grid
            {
                Padding = new Thickness(0, 5, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                HeightRequest = 60,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            SearchGrid.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#F1F1F1"), Color.FromHex("#353535"));

            var backButton = new SfButton
            {
                FontSize = 25,
                BackgroundColor = Color.Transparent,
                Text = WKIconCode.ArrowLeft,
                FontFamily = "ELDETEC-Icons",
                Margin = new Thickness(0, 0, 0, 0),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                ImageAlignment = Alignment.Start
            };
            Grid.SetColumn(backButton, 0);
            backButton.SetAppThemeColor(SfButton.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#ffffff"));
            backButton.Clicked += BackTapped;
            backButton.SetBinding(IsVisibleProperty, new Binding("IsSelectionImgBtnVisible", source: this));
            SearchGrid.Children.Add(backButton);

            SearchKeyword = new MySearchBar
            {
                StyleId = nameof(SearchKeyword),
                Placeholder = "Search by name, specialty, topic",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            SearchKeyword.SetBinding(Grid.ColumnProperty, new Binding("IsSearchViewGridColumnCell", source: this));
            SearchKeyword.SetBinding(Grid.ColumnSpanProperty, new Binding("IsSearchViewGridColumnSpanCell", source: this));
            SearchKeyword.SetAppThemeColor(SearchBar.PlaceholderColorProperty, Color.FromHex("#086193"), Color.FromHex("#A3A3A3"));
            SearchKeyword.SearchButtonPressed += searchKeyword_SearchButtonPressed;
            SearchKeyword.Focused += OnSearchFocused;
            SearchKeyword.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#F1F1F1"), Color.FromHex("#353535"));
            SearchKeyword.SetAppThemeColor(SearchBar.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            SearchKeyword.SetAppThemeColor(SearchBar.CancelButtonColorProperty, Color.FromHex("#146999"), Color.FromHex("#FFFFFF"));
            MinLengthVal = new EntryLengthValidatorBehavior { MinLength = 2 };
            SearchKeyword.Behaviors.Add(MinLengthVal);
            SearchGrid.Children.Add(SearchKeyword);
            contentStack.Children.Add(SearchGrid);

            MinError = new Label
            {
                Text = "Please enter min. 2 characters",
                IsVisible = false,
                Style = (Style)Application.Current.Resources["ErrorTextStyle"],
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Avenir-Book",
                FontSize = 14
            };
            contentStack.Children.Add(MinError);

            var separator = new Label
            {
                Margin = new Thickness(0, -5, 0, 0),
                HeightRequest = 0.25
            };
            separator.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#5A98CF"), Color.FromHex("#DBE8F3"));
            contentStack.Children.Add(separator);

            contentStack.Children.Add(CreateCaptionLabel("OR", 1));
            contentStack.Children.Add(CreateCaptionLabel("Discover", 2));

            contentStack.Children.Add(CreateSearchButton("Recommended for You", 3, Recommended_ButtonClicked));
            contentStack.Children.Add(CreateSearchButton("Most Popular ", 4, MostPopular_Clicked));
            contentStack.Children.Add(CreateSearchButton("Topics", 5, Topics_ButtonClicked));
            contentStack.Children.Add(CreateSearchButton("Ready for Testing ", 6, ReadyForTesting_Clicked));

            LayoutView.Children.Add(contentStack);

            miniplayersrch = new MiniAudioPlayer
            {
                HeightRequest = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(miniplayersrch, 3);
            LayoutView.Children.Add(miniplayersrch);

            Content = LayoutView;
        }

        private MyLabel CreateCaptionLabel(string text, int row)
        {
            var label = new MyLabel
            {
                FontSize = 18,
                Text = text,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontFamily = "AvenirBook",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Captions show only when AppManager reports IsBelneLioApp, so the "OR" and "Discover"
            // headings can be absent.
            label.SetBinding(IsVisibleProperty, new Binding("IsBelneLioApp", source: AppManager.Instance));
            Grid.SetRow(label, row);
            // With FontSize 18, auto-sizing may scale the caption between 14 and 21.
            label.SetValue(MyLabel.AutoSizeMaxTextSizeProperty, 21);
            label.SetValue(MyLabel.AutoSizeMinTextSizeProperty, 14);
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#386384"), Color.FromHex("#f6f6f6"));
            return label;
        }

        private SfButton CreateSearchButton(string text, int row, EventHandler<EventArgs> clicked)
        {
            var button = new SfButton
            {
                Text = text,
                BackgroundColor = new Color(1, 1, 1, 0),
                FontSize = 18,
                FontFamily = "AvenirHeavy",
                Margin = new Thickness(15, 6),
                BorderWidth = 1,
                Style = (Style)Application.Current.Resources["SearchButtonStyle"]
            };
            // The handler each caller passes in is the button's only Clicked handler set here.
            button.Clicked += clicked;
            Grid.SetRow(button, row);
            button.SetAppThemeColor(SfButton.BorderColorProperty, Color.FromHex("#5A98CF"), Color.FromHex("#DBE8F3"));
            button.SetAppThemeColor(SfButton.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            button.SetValue(SfBorder.CornerRadiusProperty, new Thickness(5));
            return button;
        }
    }
}
