/*
 * Builds the push-notification settings page in code: a header with Cancel and Save, two toggle
 * switches, and a time-range picker. Every control binds to the BindingContext view model. The
 * schedule section shows only while IsScheduleEnabled is true.
 */
using System;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using NorveLix.ViewModels;
using NorveLix.Controls;
using NorveLix.Converters;
using NorveLix.Services;
using NorveLix.Views.MainContent.Views;
using MediaManager;
using MediaManager.Library;
using System.Security.Cryptography;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;

using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class PushNotificationsPage : ContentPage
    {
        /// <summary>
        /// Enabled and colored from IsSaveEnable; a tap runs Btn_Save_Preferences_Clicked.
        /// </summary>
        private SfButton SaveButton;
        private SfSwitch StateSwitch_newcontent;
        private SfSwitch StateSwitch_yearCredits;
        /// <summary>
        /// Lists the TimeRange items and writes the chosen one back to SelectedTimeRange through a
        /// two-way binding.
        /// </summary>
        private SfComboBox cbTimeRange;

        /// <summary>
        /// Builds the page in code, with each named part's StyleId as x:Name would set it. Every
        /// binding below reads from the view model the page sets as its BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("SaveButonTextColorConverter", new SaveButonTextColorConverter());

            Shell.SetNavBarIsVisible(this, false);
            Shell.SetNavBarHasShadow(this, false);
            this.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.IsNavigationBarTranslucentProperty, true);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var rootLayout = new StackLayout();
            rootLayout.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFF"), Color.FromHex("#121212"));

            // Header
            var headerGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = 45 },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 2,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 0)
            };

            var headerView = new CustomHeaderView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(headerView, 0);

            var headerStack = new StackLayout { Orientation = StackOrientation.Vertical };
            headerStack.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#FFF"), Color.FromHex("#232323"));

            var headerBar = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Padding = new Thickness(5, 5, 5, 2)
            };

            var cancelButton = new SfButton
            {
                Text = "Cancel",
                FontSize = 16,
                FontFamily = "AvenirHeavy",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetColumn(cancelButton, 0);
            cancelButton.SetAppThemeColor(SfButton.TextColorProperty, Color.FromHex("#105083"), Color.FromHex("#ffffff"));
            cancelButton.SetBinding(SfButton.CommandProperty, "GoBackCommand");
            headerBar.Children.Add(cancelButton);

            var titleLabel = new Label
            {
                Text = "Push Notifications",
                FontSize = 20,
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Avenir"
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#105083"), Color.FromHex("#ffffff"));
            headerBar.Children.Add(titleLabel);

            SaveButton = new SfButton
            {
                StyleId = "SaveButton",
                Text = "Save",
                FontSize = 16,
                FontFamily = "AvenirHeavy",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(SaveButton, 2);
            SaveButton.SetBinding(SfButton.TextColorProperty, new Binding("IsSaveEnable", converter: (IValueConverter)Resources["SaveButonTextColorConverter"]));
            SaveButton.SetBinding(IsEnabledProperty, "IsSaveEnable");
            SaveButton.Clicked += Btn_Save_Preferences_Clicked;
            headerBar.Children.Add(SaveButton);

            headerStack.Children.Add(headerBar);
            headerView.Content = headerStack;
            headerGrid.Children.Add(headerView);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(0)
            };
            Grid.SetRow(separator, 1);
            separator.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#D4DDE5"), Color.FromHex("#585858"));
            headerGrid.Children.Add(separator);

            rootLayout.Children.Add(headerGrid);

            // Notification type
            var notificationTypeLabel = new MyLabel
            {
                Text = "Notification Type",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 15,
                Margin = new Thickness(10, 15, 10, 15),
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Avenir",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            notificationTypeLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            rootLayout.Children.Add(notificationTypeLabel);

            var notificationTypeHint = new MyLabel
            {
                Text = "Customize the type of alerts you want to receive.",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                Margin = new Thickness(10, 15, 10, 15),
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            notificationTypeHint.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            rootLayout.Children.Add(notificationTypeHint);

            // New content
            var newContentGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Margin = new Thickness(10, 25, 10, 25),
                ColumnSpacing = 16,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 0
            };

            var newContentLabel = new MyLabel
            {
                Text = "Notify me whenever new content is available",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            newContentLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            newContentGrid.Children.Add(newContentLabel);

            StateSwitch_newcontent = new SfSwitch
            {
                StyleId = "StateSwitch_newcontent",
                VerticalOptions = LayoutOptions.FillAndExpand,
                VisualType = VisualType.Default,
                Style = (Application.Current.Resources.TryGetValue("ToggleSwitchStyle", out object toggleSwitchStyle) ? (Style)toggleSwitchStyle : null),
                HorizontalOptions = LayoutOptions.End
            };
            StateSwitch_newcontent.SetBinding(SfSwitch.IsOnProperty, "NotifyNewContent");
            StateSwitch_newcontent.StateChanged += SfSwitch_newContent;
            Grid.SetColumn(StateSwitch_newcontent, 1);
            newContentGrid.Children.Add(StateSwitch_newcontent);

            rootLayout.Children.Add(newContentGrid);

            // Yearly credits
            var yearCreditsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Margin = new Thickness(10, 15, 10, 15),
                ColumnSpacing = 16,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star }
                },
                RowSpacing = 0
            };

            var yearCreditsLabel = new MyLabel
            {
                Text = "Notify me once a month on how much credit I've earned this year",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            yearCreditsLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            yearCreditsGrid.Children.Add(yearCreditsLabel);

            StateSwitch_yearCredits = new SfSwitch
            {
                StyleId = "StateSwitch_yearCredits",
                VerticalOptions = LayoutOptions.FillAndExpand,
                VisualType = VisualType.Default,
                Style = (Application.Current.Resources.TryGetValue("ToggleSwitchStyle", out object yearCreditsSwitchStyle) ? (Style)yearCreditsSwitchStyle : null),
                HorizontalOptions = LayoutOptions.End
            };
            StateSwitch_yearCredits.SetBinding(SfSwitch.IsOnProperty, "NotifyYearCredits");
            StateSwitch_yearCredits.StateChanged += SfSwitch_yearCredits;
            Grid.SetColumn(StateSwitch_yearCredits, 1);
            yearCreditsGrid.Children.Add(StateSwitch_yearCredits);

            rootLayout.Children.Add(yearCreditsGrid);

            // Schedule
            var scheduleLayout = new StackLayout();
            scheduleLayout.SetBinding(IsVisibleProperty, "IsScheduleEnabled", BindingMode.TwoWay);

            var scheduleLabel = new MyLabel
            {
                Text = "Schedule Notifications",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 15,
                Margin = new Thickness(10, 15, 10, 15),
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Avenir",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            scheduleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            scheduleLayout.Children.Add(scheduleLabel);

            var scheduleHint = new MyLabel
            {
                Text = "Specify what time you would like to receive notifications.",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                Margin = new Thickness(10, 15, 10, 15),
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            scheduleHint.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            scheduleLayout.Children.Add(scheduleHint);

            var timeGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Margin = new Thickness(10, 15, 0, 5),
                ColumnSpacing = 0,
                RowSpacing = 0
            };

            var timeLabel = new MyLabel
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Avenir",
                Text = "Time",
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(timeLabel, 0);
            timeLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            timeGrid.Children.Add(timeLabel);

            var timeLayout = new StackLayout
            {
                Margin = new Thickness(1, 15, 10, 15),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(timeLayout, 1);

            var outerFrame = new Frame
            {
                CornerRadius = 5f,
                Padding = new Thickness(2),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            outerFrame.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#dddfdd"), Color.FromHex("#757575"));

            var innerFrame = new Frame
            {
                CornerRadius = 5f,
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            innerFrame.SetAppThemeColor(BackgroundColorProperty, Color.FromHex("#ffffff"), Color.FromHex("#121212"));

            cbTimeRange = new SfComboBox
            {
                StyleId = "cbTimeRange",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(3, 0, 0, 0),
                ShowBorder = false,
                ShowClearButton = false
            };
            cbTimeRange.SetAppThemeColor(SfComboBox.TextColorProperty, Color.FromHex("#005B92"), Color.FromHex("#ffffff"));
            cbTimeRange.SetAppThemeColor(SfComboBox.DropDownBackgroundColorProperty, Color.FromHex("#ffffff"), Color.FromHex("#121212"));
            cbTimeRange.SetAppThemeColor(SfComboBox.DropDownTextColorProperty, Color.FromHex("#005B92"), Color.FromHex("#F6F6F6"));
            cbTimeRange.SetAppThemeColor(SfComboBox.WatermarkColorProperty, Color.FromHex("#005B92"), Color.FromHex("#ffffff"));
            cbTimeRange.SetAppThemeColor(SfComboBox.BorderColorProperty, Color.FromHex("#4096CF"), Color.FromHex("#757575"));
            cbTimeRange.SetBinding(SfComboBox.DataSourceProperty, "TimeRange");
            cbTimeRange.SetBinding(SfComboBox.SelectedItemProperty, "SelectedTimeRange", BindingMode.TwoWay);
            cbTimeRange.SetAppThemeColor(SfComboBox.SelectedDropDownItemColorProperty, Color.FromHex("#CDD9E2"), Color.FromHex("#353535"));

            innerFrame.Content = cbTimeRange;
            outerFrame.Content = innerFrame;
            timeLayout.Children.Add(outerFrame);
            timeGrid.Children.Add(timeLayout);
            scheduleLayout.Children.Add(timeGrid);
            rootLayout.Children.Add(scheduleLayout);

            Content = rootLayout;
        }
    }
}
