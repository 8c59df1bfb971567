/*
 * Edits flow in one direction: a new value of CmeCeStateList fills the three views through
 * ShowCredit, and later typing flows back through Edit into the same ExternalCredit instance. The
 * _showing flag is shared by these two paths. Text changes that ShowCredit itself causes raise
 * TextChanged too, and the flag keeps them from counting as edits. Only the source and credits
 * entries can mark a credit edited. The requirement label is display only.
 */
using System;
using System.Globalization;
using ApiSDK.Tracker;
using NorveLix.Controls;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace NorveLix.Views.Cells
{
    /// <summary>
    /// One external ("other") credit of the add-other-credits list: its requirement, its source and
    /// its credits, editable, and a Remove button. Edits are written to the credit and reported as
    /// MoreInformation; Remove is reported as StatesRemove, the page does the removing.
    /// </summary>
    public class AddOtherCreditsViewCell : MyViewCell
    {
        /// <summary>
        /// The handler signature of <see cref="OnSelectCardItem"/>.
        /// </summary>
        public delegate void OnSelectCardViewItem(object sender, MyCardEventArgs e);

        /// <summary>
        /// Backs <see cref="CmeCeStateList"/>.
        /// </summary>
        public static readonly BindableProperty CmeCeStateListProperty = BindableProperty.Create(
            nameof(CmeCeStateList), typeof(ExternalCredit), typeof(AddOtherCreditsViewCell), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((AddOtherCreditsViewCell)b).ShowCredit());

        private readonly Label _requirementLabel;
        private readonly MyEntry _sourceEntry;
        private readonly MyEntry _creditsEntry;
        /// <summary>
        /// True only while ShowCredit writes into the entries. Edit drops every TextChanged event
        /// raised during that time.
        /// </summary>
        private bool _showing;

        /// <summary>
        /// Raised when the credit is edited or its Remove button is tapped.
        /// </summary>
        public event OnSelectCardViewItem OnSelectCardItem;

        /// <summary>
        /// The credit this cell shows.
        /// </summary>
        public ExternalCredit CmeCeStateList
        {
            get => (ExternalCredit)GetValue(CmeCeStateListProperty);
            set => SetValue(CmeCeStateListProperty, value);
        }

        /// <summary>
        /// Builds the cell's views.
        /// </summary>
        public AddOtherCreditsViewCell()
        {
            _requirementLabel = new Label { FontFamily = "AvenirHeavy", FontSize = 16 };
            _requirementLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            _sourceEntry = new MyEntry { StyleId = "SourceEntry", FontFamily = "AvenirBook", FontSize = 16, Placeholder = "Enter source" };
            // The source is copied as typed on every keystroke, including an empty string when the
            // box is cleared.
            _sourceEntry.TextChanged += (s, e) => Edit(credit => credit.Source = e.NewTextValue);
            _creditsEntry = new MyEntry { StyleId = "CreditsEntry", FontFamily = "AvenirBook", FontSize = 16, Placeholder = "Enter credits", Keyboard = Keyboard.Numeric };
            _creditsEntry.TextChanged += (s, e) =>
            {
                // Text that does not parse, such as an empty box or "abc", leaves Credits and
                // IsEdited untouched and raises no event. Typing "2.5" sets Credits to 2.5.
                if (decimal.TryParse(e.NewTextValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal credits))
                {
                    Edit(credit => credit.Credits = credits);
                }
            };
            var removeButton = new SfButton
            {
                Text = "Remove",
                FontFamily = "AvenirHeavy",
                FontSize = 16,
                BackgroundColor = Color.Transparent,
                BorderThickness = new Thickness(2),
                CornerRadius = new Thickness(5)
            };
            removeButton.SetAppThemeColor(SfButton.BorderColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            removeButton.SetAppThemeColor(SfButton.TextColorProperty, Color.FromHex("#0083CA"), Color.FromHex("#DBE8F3"));
            removeButton.Clicked += (s, e) =>
            {
                // With no credit bound, tapping Remove raises nothing.
                if (CmeCeStateList != null)
                {
                    OnSelectCardItem?.Invoke(this, new MyCardEventArgs(CmeCeStateList, CardSelectionType.StatesRemove));
                }
            };
            View = new StackLayout
            {
                Padding = new Thickness(10, 20),
                Spacing = 10,
                Children =
                {
                    Header("REQUIREMENT"), _requirementLabel,
                    Header("SOURCE"), _sourceEntry,
                    Header("CREDITS"), _creditsEntry,
                    removeButton
                }
            };
        }

        /// <summary>
        /// Builds one fixed caption. The first colour is used in the light theme and the second in
        /// the dark theme.
        /// </summary>
        private static Label Header(string text)
        {
            var label = new Label { Text = text, FontFamily = "Avenir", FontSize = 16 };
            label.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#386384"), Color.FromHex("#F6F6F6"));
            return label;
        }

        /// <summary>
        /// A new credit shows an empty credits box. A saved credit shows its value written in the
        /// invariant culture, so 2.5 appears as "2.5" and the invariant parse above reads it back
        /// unchanged.
        /// </summary>
        private void ShowCredit()
        {
            var credit = CmeCeStateList;
            // Set before any Text assignment, because each assignment can raise TextChanged
            // synchronously.
            _showing = true;
            _requirementLabel.Text = credit?.Requirement;
            _sourceEntry.Text = credit?.Source;
            _creditsEntry.Text = credit == null || credit.IsNew ? string.Empty : credit.Credits.ToString(CultureInfo.InvariantCulture);
            _showing = false;
        }

        /// <summary>
        /// Skips the change while the cell is being filled or has no credit. Otherwise it applies
        /// the change, sets IsEdited, and tells the page with a MoreInformation event.
        /// </summary>
        private void Edit(Action<ExternalCredit> change)
        {
            var credit = CmeCeStateList;
            if (_showing || credit == null)
            {
                return;
            }
            change(credit);
            // IsEdited is set even on a new credit, which already carries IsNew.
            credit.IsEdited = true;
            OnSelectCardItem?.Invoke(this, new MyCardEventArgs(credit, CardSelectionType.MoreInformation));
        }
    }
}
