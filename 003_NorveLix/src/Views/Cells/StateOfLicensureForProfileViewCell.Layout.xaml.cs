/*
 * Builds, in code, the layout of a list cell for one state licensure entry. A four-row grid holds
 * a state combo box, a license ID entry, a read-only due-date entry with a calendar icon, and a
 * Remove button. A dialog date picker is added to the same grid. Most controls bind to properties
 * of the cell itself. Small static helpers build the repeated label, field and underline pieces
 * and apply light and dark colors.
 */
using NorveLix.Models;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Controls;
using MediaManager.Library;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;

namespace NorveLix.Views.Cells
{
    public partial class StateOfLicensureForProfileViewCell : MyViewCell, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds this cell, so the bindings read the cell's own properties rather than its
        /// BindingContext.
        /// </summary>
        private StateOfLicensureForProfileViewCell StateOfLicName;
        private Grid MainGridView;
        private SfComboBox ComboBoxStateOfLicName;
        private MyEntry StateLicenseIDEntryName;
        private SfDatePicker SelectDateDatepicker;

        /// <summary>
        /// Must run before the cell is shown, since it ends by setting View; the main grid's rows
        /// split height 1:1:1:0.8, giving the Remove button the shortest row.
        /// </summary>
        private void InitializeComponent()
        {
            StateOfLicName = this;

            MainGridView = new Grid
            {
                Padding = new Thickness(10, 20),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(0.8, GridUnitType.Star) }
                },
                RowSpacing = 20,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // State
            var stateSection = CreateSection(0);
            stateSection.Children.Add(CreateSectionLabel("STATE"));

            var stateFieldGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(1) }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(1) }
                },
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(stateFieldGrid, 1);

            var comboHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(comboHolder, 0);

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
            ComboBoxStateOfLicName.SetBinding(SfComboBox.DataSourceProperty, new Binding("StateNameComboDataSource", source: StateOfLicName));
            SetThemeColor(ComboBoxStateOfLicName, VisualElement.BackgroundColorProperty, "#ffffff", "#121212");
            SetThemeColor(ComboBoxStateOfLicName, SfComboBox.DropDownBackgroundColorProperty, "#ffffff", "#121212");
            SetThemeColor(ComboBoxStateOfLicName, SfComboBox.DropDownTextColorProperty, "#005B92", "#F6F6F6");
            SetThemeColor(ComboBoxStateOfLicName, SfComboBox.SelectedDropDownItemColorProperty, "#CDD9E2", "#353535");
            SetThemeColor(ComboBoxStateOfLicName, SfComboBox.IndicatorTextColorProperty, "#146999", "#BFBFBF");
            ComboBoxStateOfLicName.SetBinding(SfComboBox.SelectedItemProperty, new Binding("StateNameComboDataSourceSelectedItem", source: StateOfLicName));
            SetThemeColor(ComboBoxStateOfLicName, SfComboBox.TextColorProperty, "#086193", "#ffffff");
            SetThemeColor(ComboBoxStateOfLicName, SfComboBox.WatermarkColorProperty, "#086193", "#ffffff");

            comboHolder.Children.Add(ComboBoxStateOfLicName);
            stateFieldGrid.Children.Add(comboHolder);
            stateFieldGrid.Children.Add(CreateUnderline());
            stateSection.Children.Add(stateFieldGrid);
            MainGridView.Children.Add(stateSection);

            // State license ID
            var licenseSection = CreateSection(1);
            licenseSection.Children.Add(CreateSectionLabel("STATE LICENSE ID"));

            var licenseFieldGrid = CreateFieldGrid();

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
            SetThemeColor(StateLicenseIDEntryName, Entry.PlaceholderColorProperty, "#086193", "#FFFFFF");
            StateLicenseIDEntryName.SetBinding(Entry.TextProperty, new Binding("StateLicenseId", source: StateOfLicName));
            SetThemeColor(StateLicenseIDEntryName, Entry.TextColorProperty, "#086193", "#FFFFFF");

            licenseFieldGrid.Children.Add(StateLicenseIDEntryName);
            licenseFieldGrid.Children.Add(CreateUnderline());
            licenseSection.Children.Add(licenseFieldGrid);
            MainGridView.Children.Add(licenseSection);

            // Reporting due date
            var dueDateSection = CreateSection(2);
            dueDateSection.Children.Add(CreateSectionLabel("REPORTING DUE DATE"));

            var dueDateFieldGrid = CreateFieldGrid();

            var dueDateRow = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(25) }
                },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(dueDateRow, 0);

            var dueDateEntry = new MyEntry
            {
                FontFamily = "AvenirBook",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsReadOnly = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Enter Date"
            };
            Grid.SetColumn(dueDateEntry, 0);
            dueDateEntry.SetValue(MyEntry.BottomColorProperty, Color.Transparent);
            dueDateEntry.SetBinding(Entry.TextProperty, new Binding("StateReportingDueDate", stringFormat: "{0:MM/dd/yyyy}", source: StateOfLicName));
            SetThemeColor(dueDateEntry, Entry.TextColorProperty, "#086193", "#FFFFFF");
            SetThemeColor(dueDateEntry, Entry.PlaceholderColorProperty, "#086193", "#FFFFFF");
            dueDateRow.Children.Add(dueDateEntry);

            var calendarIcon = new Label
            {
                Style = (Application.Current.Resources.TryGetValue("IconLabelStyle", out object iconLabelStyle) ? (Style)iconLabelStyle : null),
                Text = (Application.Current.Resources.TryGetValue("Calendar", out object calendar) ? (string)calendar : null),
                FontSize = 26,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(calendarIcon, 1);
            SetThemeColor(calendarIcon, Label.TextColorProperty, "#126898", "#ffffff");
            var calendarTap = new TapGestureRecognizer();
            calendarTap.Tapped += TapGestureRecognizer_Tapped;
            calendarIcon.GestureRecognizers.Add(calendarTap);
            dueDateRow.Children.Add(calendarIcon);

            dueDateFieldGrid.Children.Add(dueDateRow);
            dueDateFieldGrid.Children.Add(CreateUnderline());
            dueDateSection.Children.Add(dueDateFieldGrid);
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
            SetThemeColor(removeButton, SfButton.BorderColorProperty, "#0083CA", "#DBE8F3");
            removeButton.SetBinding(SfButton.CommandProperty, new Binding("RemoveStatesCommand", source: StateOfLicName));
            SetThemeColor(removeButton, SfButton.TextColorProperty, "#0083CA", "#DBE8F3");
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

        /// <summary>
        /// The label in row 0 gets one third of the section's height and the field in row 1 gets
        /// two thirds; the section itself goes into the given row of the main grid.
        /// </summary>
        private static Grid CreateSection(int row)
        {
            var section = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(2, GridUnitType.Star) }
                },
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(section, row);
            return section;
        }

        /// <summary>
        /// RowSpacing is 0 so the 1-unit underline row sits flush against the control above it.
        /// </summary>
        private static Grid CreateFieldGrid()
        {
            var fieldGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1) }
                },
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(fieldGrid, 1);
            return fieldGrid;
        }

        private static Label CreateSectionLabel(string text)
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
            Grid.SetRow(label, 0);
            SetThemeColor(label, Label.TextColorProperty, "#386384", "#F6F6F6");
            return label;
        }

        /// <summary>
        /// Only draws a line when placed in a grid whose row 1 is 1 unit high, as in
        /// CreateFieldGrid.
        /// </summary>
        private static BoxView CreateUnderline()
        {
            var underline = new BoxView
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(underline, 1);
            SetThemeColor(underline, VisualElement.BackgroundColorProperty, "#4096CF", "#757575");
            return underline;
        }

        /// <summary>
        /// The light color is used in the light theme and the dark color in the dark theme, and the
        /// value follows the app theme when it changes.
        /// </summary>
        private static void SetThemeColor(BindableObject target, BindableProperty property, string light, string dark)
        {
            target.SetAppThemeColor(property, Color.FromHex(light), Color.FromHex(dark));
        }
    }
}
