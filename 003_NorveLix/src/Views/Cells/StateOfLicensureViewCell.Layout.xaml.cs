/*
 * Builds this cell's view tree in code. A four-row grid holds three titled sections (a state combo
 * box, a license ID entry, and a read-only due-date entry with clear and calendar icons), then a
 * Remove button and a dialog-mode date picker. Most bindings use the cell itself as source. The
 * picker's date binds to "SelectedDate" on the binding context instead.
 */
using System;
using System.ComponentModel;
using NorveLix.Controls;
using NorveLix.Fonts;
using NorveLix.ViewModels;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    public partial class StateOfLicensureViewCell : MyViewCell, INotifyPropertyChanged
    {
        private StateOfLicensureViewCell StateOfLicName;
        private Grid MainGridView;
        private SfComboBox ComboBoxStateOfLicName;
        private MyEntry StateLicenseIDEntryName;
        private MyEntry ReportingDateEntry;
        private SfDatePicker SelectDateDatepicker;

        /// <summary>
        /// View is assigned only after every child is added, so the cell shows the finished grid.
        /// </summary>
        private void InitializeComponent()
        {
            StateOfLicName = this;

            MainGridView = new Grid
            {
                Padding = new Thickness(10, 20),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 20,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.8, GridUnitType.Star) }
                }
            };

            // State of licensure
            var stateSection = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }
                }
            };
            Grid.SetRow(stateSection, 0);
            stateSection.Children.Add(CreateHeaderLabel("STATE OF LICENSURE"));

            var stateInputGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Absolute) }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) }
                }
            };
            Grid.SetRow(stateInputGrid, 1);

            var comboBoxContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(comboBoxContainer, 0);

            ComboBoxStateOfLicName = new SfComboBox
            {
                Margin = new Thickness(0, 0, 0, 0),
                DisplayMemberPath = "StateName",
                FontAttributes = FontAttributes.None,
                TextSize = 16,
                FontFamily = "AvenirBook",
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsEditableMode = false,
                MaximumDropDownHeight = 200,
                ShowBorder = false,
                ShowClearButton = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Watermark = "Choose"
            };
            ComboBoxStateOfLicName.SetBinding(SfComboBox.DataSourceProperty, new Binding("StateNameComboDataSource", source: this));
            ComboBoxStateOfLicName.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#ffffff"), Color.FromHex("#121212"));
            ComboBoxStateOfLicName.SetAppThemeColor(SfComboBox.DropDownBackgroundColorProperty, Color.FromHex("#ffffff"), Color.FromHex("#121212"));
            ComboBoxStateOfLicName.SetAppThemeColor(SfComboBox.DropDownTextColorProperty, Color.FromHex("#005B92"), Color.FromHex("#F6F6F6"));
            ComboBoxStateOfLicName.SetAppThemeColor(SfComboBox.SelectedDropDownItemColorProperty, Color.FromHex("#CDD9E2"), Color.FromHex("#353535"));
            ComboBoxStateOfLicName.SetAppThemeColor(SfComboBox.IndicatorTextColorProperty, Color.FromHex("#146999"), Color.FromHex("#BFBFBF"));
            ComboBoxStateOfLicName.SetBinding(SfComboBox.SelectedItemProperty, new Binding("StateNameComboDataSourceSelectedItem", source: this));
            ComboBoxStateOfLicName.SetAppThemeColor(SfComboBox.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#ffffff"));
            ComboBoxStateOfLicName.SetAppThemeColor(SfComboBox.WatermarkColorProperty, Color.FromHex("#086193"), Color.FromHex("#ffffff"));

            comboBoxContainer.Children.Add(ComboBoxStateOfLicName);
            stateInputGrid.Children.Add(comboBoxContainer);
            stateInputGrid.Children.Add(CreateSeparator());
            stateSection.Children.Add(stateInputGrid);
            MainGridView.Children.Add(stateSection);

            // State license ID
            var licenseSection = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }
                }
            };
            Grid.SetRow(licenseSection, 1);
            licenseSection.Children.Add(CreateHeaderLabel("STATE LICENSE ID"));

            var licenseInputGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) }
                }
            };
            Grid.SetRow(licenseInputGrid, 1);

            StateLicenseIDEntryName = new MyEntry
            {
                FontFamily = "Avenir",
                FontSize = 16,
                Placeholder = "Enter state license ID",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(StateLicenseIDEntryName, 0);
            StateLicenseIDEntryName.SetValue(MyEntry.BottomColorProperty, Color.Transparent);
            StateLicenseIDEntryName.SetAppThemeColor(Entry.PlaceholderColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            StateLicenseIDEntryName.SetBinding(Entry.TextProperty, new Binding("StateLicenseId", source: this));
            StateLicenseIDEntryName.SetAppThemeColor(Entry.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));

            licenseInputGrid.Children.Add(StateLicenseIDEntryName);
            licenseInputGrid.Children.Add(CreateSeparator());
            licenseSection.Children.Add(licenseInputGrid);
            MainGridView.Children.Add(licenseSection);

            // State board reporting due date
            var dueDateSection = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }
                }
            };
            Grid.SetRow(dueDateSection, 2);
            dueDateSection.Children.Add(CreateHeaderLabel("STATE BOARD REPORTING DUE DATE"));

            var dueDateInputGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) }
                }
            };
            Grid.SetRow(dueDateInputGrid, 1);

            var dueDateRow = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Absolute) }
                }
            };
            Grid.SetRow(dueDateRow, 0);

            ReportingDateEntry = new MyEntry
            {
                FontFamily = "AvenirBook",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Enter Date"
            };
            Grid.SetColumn(ReportingDateEntry, 0);
            ReportingDateEntry.SetValue(MyEntry.BottomColorProperty, Color.Transparent);
            ReportingDateEntry.SetBinding(Entry.TextProperty, new Binding("StateReportingDueDate", stringFormat: "{0:MM/dd/yyyy}", source: this));
            ReportingDateEntry.SetAppThemeColor(Entry.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            ReportingDateEntry.SetAppThemeColor(Entry.PlaceholderColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            dueDateRow.Children.Add(ReportingDateEntry);

            var closeIconLabel = new Label
            {
                BackgroundColor = Color.Transparent,
                FontFamily = "ELDETEC-Icons",
                FontSize = 17,
                HorizontalOptions = LayoutOptions.Center,
                Text = WKIconCode.Close,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(closeIconLabel, 1);
            closeIconLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#ffffff"));
            var closeIconTap = new TapGestureRecognizer();
            closeIconTap.Tapped += TapGestureRecognizer_Tapped_1;
            closeIconLabel.GestureRecognizers.Add(closeIconTap);
            dueDateRow.Children.Add(closeIconLabel);

            var calendarIconLabel = new Label
            {
                Style = (Application.Current.Resources.TryGetValue("IconLabelStyle", out object iconLabelStyle) ? (Style)iconLabelStyle : null),
                Text = (Application.Current.Resources.TryGetValue("Calendar", out object calendar) ? (string)calendar : null),
                FontSize = 26,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(calendarIconLabel, 2);
            calendarIconLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#126898"), Color.FromHex("#ffffff"));
            var calendarIconTap = new TapGestureRecognizer();
            calendarIconTap.Tapped += TapGestureRecognizer_Tapped;
            calendarIconLabel.GestureRecognizers.Add(calendarIconTap);
            dueDateRow.Children.Add(calendarIconLabel);

            dueDateInputGrid.Children.Add(dueDateRow);
            dueDateInputGrid.Children.Add(CreateSeparator());
            dueDateSection.Children.Add(dueDateInputGrid);
            MainGridView.Children.Add(dueDateSection);

            // Remove button
            var removeButton = new SfButton
            {
                BackgroundColor = Color.Transparent,
                FontSize = 16,
                BorderThickness = new Thickness(2),
                CornerRadius = new Thickness(5),
                CommandParameter = MainGridView,
                FontFamily = "AvenirHeavy",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Remove"
            };
            Grid.SetRow(removeButton, 3);
            removeButton.SetAppThemeColor(SfButton.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            removeButton.SetBinding(SfButton.CommandProperty, new Binding("RemoveStatesCommand", source: this));
            removeButton.SetAppThemeColor(SfButton.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            MainGridView.Children.Add(removeButton);

            // Date picker dialog
            SelectDateDatepicker = new SfDatePicker
            {
                Format = DateFormat.MM_dd_yyyy,
                HorizontalOptions = LayoutOptions.Center,
                PickerHeight = 360,
                PickerMode = PickerMode.Dialog,
                PickerWidth = 310,
                SelectedItemFontFamily = "Montserrat-Regular",
                SelectedItemFontSize = 16,
                ShowFooter = true,
                UnselectedItemFontFamily = "Montserrat-Regular",
                UnselectedItemFontSize = 16,
                VerticalOptions = LayoutOptions.Center
            };
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.BackgroundColorProperty, "Gray-Bg");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.CancelButtonBackgroundColorProperty, "Gray-Bg");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.CancelButtonTextColorProperty, "PrimaryColor");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.ColumnHeaderBackgroundColorProperty, "Gray-Bg");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.ColumnHeaderTextColorProperty, "Gray-900");
            SelectDateDatepicker.SetBinding(SfDatePicker.DateProperty, "SelectedDate");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.HeaderBackgroundColorProperty, "PrimaryColor");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.OKButtonBackgroundColorProperty, "Gray-Bg");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.OKButtonTextColorProperty, "PrimaryColor");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.SelectedItemTextColorProperty, "PrimaryColor");
            SelectDateDatepicker.SetDynamicResource(SfDatePicker.UnselectedItemTextColorProperty, "Gray-900");
            MainGridView.Children.Add(SelectDateDatepicker);

            View = MainGridView;
        }

        private static Label CreateHeaderLabel(string text)
        {
            var label = new Label
            {
                FontSize = 16,
                FontFamily = "Avenir",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MaxLines = 1,
                Text = text,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Row 0 is the header row of each section grid, which splits its height 1:2 with the
            // input row.
            Grid.SetRow(label, 0);
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#386384"), Color.FromHex("#F6F6F6"));
            return label;
        }

        private static BoxView CreateSeparator()
        {
            var separator = new BoxView
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Row 1 of each input grid is one absolute unit tall, so this box draws as a thin
            // underline beneath the input.
            Grid.SetRow(separator, 1);
            separator.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#4096CF"), Color.FromHex("#757575"));
            return separator;
        }
    }
}
