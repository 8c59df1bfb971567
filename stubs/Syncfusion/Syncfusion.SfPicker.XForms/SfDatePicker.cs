// Stand-in for Syncfusion.XForms.Pickers.SfDatePicker and DateChangedEventArgs (Syncfusion.SfPicker.XForms,
// licensed): a date dialog. While open it shows a Xamarin.Forms DatePicker holding the date being chosen and
// OK/Cancel buttons; OK makes that date the Date, raises OkButtonClicked and runs OkCommand.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.Pickers
{
    /// <summary>
    /// Order of the day, month and year columns.
    /// </summary>
    public enum DateFormat
    {
        /// <summary>
        /// Month, day, year.
        /// </summary>
        MM_dd_yyyy
    }

    /// <summary>
    /// How the picker is shown.
    /// </summary>
    public enum PickerMode
    {
        /// <summary>
        /// As a dialog while IsOpen.
        /// </summary>
        Dialog
    }

    /// <summary>
    /// Tells the date before and after a button of the dialog was pressed.
    /// </summary>
    public class DateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for a change from <paramref name="oldValue"/> to <paramref name="newValue"/>.
        /// </summary>
        public DateChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// The date before (a DateTime).
        /// </summary>
        public object OldValue { get; }

        /// <summary>
        /// The date after (a DateTime).
        /// </summary>
        public object NewValue { get; }
    }

    /// <summary>
    /// A date picker dialog. A phone sets the date being chosen with <see cref="ChooseDate"/> (or through the
    /// inner DatePicker) and presses OK or Cancel (the buttons, or <see cref="PressOk"/> / <see cref="PressCancel"/>).
    /// </summary>
    public class SfDatePicker : ContentView
    {
        /// <summary>
        /// Backs <see cref="Date"/>.
        /// </summary>
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(SfDatePicker), DateTime.Today, BindingMode.TwoWay);

        /// <summary>
        /// Backs <see cref="IsOpen"/>.
        /// </summary>
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfDatePicker), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfDatePicker)b).OnIsOpenChanged());

        /// <summary>
        /// Backs <see cref="OkCommand"/>.
        /// </summary>
        public static readonly BindableProperty OkCommandProperty =
            BindableProperty.Create(nameof(OkCommand), typeof(ICommand), typeof(SfDatePicker), null);

        /// <summary>
        /// Backs <see cref="HeaderBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty HeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(SfDatePicker), Color.Default);

        /// <summary>
        /// Backs <see cref="ColumnHeaderBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty ColumnHeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(ColumnHeaderBackgroundColor), typeof(Color), typeof(SfDatePicker), Color.Default);

        /// <summary>
        /// Backs <see cref="ColumnHeaderTextColor"/>.
        /// </summary>
        public static readonly BindableProperty ColumnHeaderTextColorProperty =
            BindableProperty.Create(nameof(ColumnHeaderTextColor), typeof(Color), typeof(SfDatePicker), Color.Default);

        /// <summary>
        /// Backs <see cref="OKButtonBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty OKButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(OKButtonBackgroundColor), typeof(Color), typeof(SfDatePicker), Color.Default,
                propertyChanged: (b, o, n) => ((SfDatePicker)b)._okButton.BackgroundColor = (Color)n);

        /// <summary>
        /// Backs <see cref="OKButtonTextColor"/>.
        /// </summary>
        public static readonly BindableProperty OKButtonTextColorProperty =
            BindableProperty.Create(nameof(OKButtonTextColor), typeof(Color), typeof(SfDatePicker), Color.Default,
                propertyChanged: (b, o, n) => ((SfDatePicker)b)._okButton.TextColor = (Color)n);

        /// <summary>
        /// Backs <see cref="CancelButtonBackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty CancelButtonBackgroundColorProperty =
            BindableProperty.Create(nameof(CancelButtonBackgroundColor), typeof(Color), typeof(SfDatePicker), Color.Default,
                propertyChanged: (b, o, n) => ((SfDatePicker)b)._cancelButton.BackgroundColor = (Color)n);

        /// <summary>
        /// Backs <see cref="CancelButtonTextColor"/>.
        /// </summary>
        public static readonly BindableProperty CancelButtonTextColorProperty =
            BindableProperty.Create(nameof(CancelButtonTextColor), typeof(Color), typeof(SfDatePicker), Color.Default,
                propertyChanged: (b, o, n) => ((SfDatePicker)b)._cancelButton.TextColor = (Color)n);

        /// <summary>
        /// Backs <see cref="SelectedItemTextColor"/>.
        /// </summary>
        public static readonly BindableProperty SelectedItemTextColorProperty =
            BindableProperty.Create(nameof(SelectedItemTextColor), typeof(Color), typeof(SfDatePicker), Color.Default,
                propertyChanged: (b, o, n) => ((SfDatePicker)b)._datePicker.TextColor = (Color)n);

        /// <summary>
        /// Backs <see cref="UnselectedItemTextColor"/>.
        /// </summary>
        public static readonly BindableProperty UnselectedItemTextColorProperty =
            BindableProperty.Create(nameof(UnselectedItemTextColor), typeof(Color), typeof(SfDatePicker), Color.Default);

        private readonly DatePicker _datePicker = new DatePicker { Format = "MM/dd/yyyy" };
        private readonly Button _okButton = new Button { Text = "OK" };
        private readonly Button _cancelButton = new Button { Text = "Cancel" };
        private readonly StackLayout _dialog;

        /// <summary>
        /// Creates a closed picker set to today.
        /// </summary>
        public SfDatePicker()
        {
            _okButton.Clicked += (sender, e) => PressOk();
            _cancelButton.Clicked += (sender, e) => PressCancel();
            _dialog = new StackLayout
            {
                IsVisible = false,
                Children =
                {
                    _datePicker,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { _cancelButton, _okButton }
                    }
                }
            };
            Content = _dialog;
        }

        /// <summary>
        /// Raised when OK is pressed, after <see cref="Date"/> took the chosen date.
        /// </summary>
        public event EventHandler<DateChangedEventArgs> OkButtonClicked;

        /// <summary>
        /// Raised when Cancel is pressed; <see cref="Date"/> is unchanged.
        /// </summary>
        public event EventHandler<DateChangedEventArgs> CancelButtonClicked;

        /// <summary>
        /// The picked date.
        /// </summary>
        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        /// <summary>
        /// Whether the dialog is shown.
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        /// <summary>
        /// Runs with the picked date when OK is pressed.
        /// </summary>
        public ICommand OkCommand
        {
            get => (ICommand)GetValue(OkCommandProperty);
            set => SetValue(OkCommandProperty, value);
        }

        /// <summary>
        /// Order of the date columns.
        /// </summary>
        public DateFormat Format { get; set; }

        /// <summary>
        /// How the picker is shown.
        /// </summary>
        public PickerMode PickerMode { get; set; }

        /// <summary>
        /// Height of the dialog.
        /// </summary>
        public double PickerHeight { get; set; }

        /// <summary>
        /// Width of the dialog.
        /// </summary>
        public double PickerWidth { get; set; }

        /// <summary>
        /// Whether the OK/Cancel footer is shown.
        /// </summary>
        public bool ShowFooter { get; set; } = true;

        /// <summary>
        /// Font of the selected row.
        /// </summary>
        public string SelectedItemFontFamily { get; set; }

        /// <summary>
        /// Text size of the selected row.
        /// </summary>
        public double SelectedItemFontSize { get; set; }

        /// <summary>
        /// Font of the other rows.
        /// </summary>
        public string UnselectedItemFontFamily { get; set; }

        /// <summary>
        /// Text size of the other rows.
        /// </summary>
        public double UnselectedItemFontSize { get; set; }

        /// <summary>
        /// Colour of the day numbers.
        /// </summary>
        public Color DayForegroundColor { get; set; }

        /// <summary>
        /// Colour of today's number.
        /// </summary>
        public Color TodayTextColor { get; set; }

        /// <summary>
        /// Colour of the year numbers.
        /// </summary>
        public Color YearForegroundColor { get; set; }

        /// <summary>
        /// Style of the month strip.
        /// </summary>
        public Style MonthCarouselViewStyle { get; set; }

        /// <summary>
        /// Background of the dialog's header.
        /// </summary>
        public Color HeaderBackgroundColor
        {
            get => (Color)GetValue(HeaderBackgroundColorProperty);
            set => SetValue(HeaderBackgroundColorProperty, value);
        }

        /// <summary>
        /// Background of the column titles.
        /// </summary>
        public Color ColumnHeaderBackgroundColor
        {
            get => (Color)GetValue(ColumnHeaderBackgroundColorProperty);
            set => SetValue(ColumnHeaderBackgroundColorProperty, value);
        }

        /// <summary>
        /// Colour of the column titles.
        /// </summary>
        public Color ColumnHeaderTextColor
        {
            get => (Color)GetValue(ColumnHeaderTextColorProperty);
            set => SetValue(ColumnHeaderTextColorProperty, value);
        }

        /// <summary>
        /// Background of the OK button.
        /// </summary>
        public Color OKButtonBackgroundColor
        {
            get => (Color)GetValue(OKButtonBackgroundColorProperty);
            set => SetValue(OKButtonBackgroundColorProperty, value);
        }

        /// <summary>
        /// Colour of the OK button's text.
        /// </summary>
        public Color OKButtonTextColor
        {
            get => (Color)GetValue(OKButtonTextColorProperty);
            set => SetValue(OKButtonTextColorProperty, value);
        }

        /// <summary>
        /// Background of the Cancel button.
        /// </summary>
        public Color CancelButtonBackgroundColor
        {
            get => (Color)GetValue(CancelButtonBackgroundColorProperty);
            set => SetValue(CancelButtonBackgroundColorProperty, value);
        }

        /// <summary>
        /// Colour of the Cancel button's text.
        /// </summary>
        public Color CancelButtonTextColor
        {
            get => (Color)GetValue(CancelButtonTextColorProperty);
            set => SetValue(CancelButtonTextColorProperty, value);
        }

        /// <summary>
        /// Colour of the selected row's text.
        /// </summary>
        public Color SelectedItemTextColor
        {
            get => (Color)GetValue(SelectedItemTextColorProperty);
            set => SetValue(SelectedItemTextColorProperty, value);
        }

        /// <summary>
        /// Colour of the other rows' text.
        /// </summary>
        public Color UnselectedItemTextColor
        {
            get => (Color)GetValue(UnselectedItemTextColorProperty);
            set => SetValue(UnselectedItemTextColorProperty, value);
        }

        /// <summary>
        /// Turns the dialog's wheels to <paramref name="date"/> (the date OK will pick).
        /// </summary>
        public void ChooseDate(DateTime date)
        {
            _datePicker.Date = date;
        }

        /// <summary>
        /// Presses OK: <see cref="Date"/> takes the chosen date, the dialog closes, <see cref="OkButtonClicked"/>
        /// is raised and <see cref="OkCommand"/> runs.
        /// </summary>
        public void PressOk()
        {
            var oldDate = Date;
            Date = _datePicker.Date;
            IsOpen = false;
            OkButtonClicked?.Invoke(this, new DateChangedEventArgs(oldDate, Date));
            var command = OkCommand;
            if (command != null && command.CanExecute(Date))
            {
                command.Execute(Date);
            }
        }

        /// <summary>
        /// Presses Cancel: the dialog closes, <see cref="Date"/> stays and <see cref="CancelButtonClicked"/> is
        /// raised.
        /// </summary>
        public void PressCancel()
        {
            IsOpen = false;
            CancelButtonClicked?.Invoke(this, new DateChangedEventArgs(Date, Date));
        }

        private void OnIsOpenChanged()
        {
            if (IsOpen)
            {
                _datePicker.Date = Date;
            }

            _dialog.IsVisible = IsOpen;
        }
    }
}
