/*
 * Loads a personal profile through the view model and fills the page: a designation text field and
 * six Syncfusion combo boxes for specialty, secondary specialty, ABMS board, a Yes/No
 * certification flag, birth month and birth day. Editing a field enables saving through both
 * ViewModel.SaveEnabled and SaveButton.IsEnabled. On save, each field is compared with the loaded
 * PersonalProfileInfo, and only the changed values and their property names go into an
 * UpdateProfileRequest. Birth dates are handled as month and day only, placed in the fixed year
 * 1904. The constructor starts the load without awaiting it, so PersonalProfileInfo stays null
 * until that load completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ApiSDK;
using NorveLix.Models;
using Xamarin.Essentials;
using System.Globalization;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalProfilePage : ContentPage
    {
        /// <summary>
        /// Provides the load and save calls, and the SaveEnabled flag that every handler sets
        /// together with SaveButton.IsEnabled.
        /// </summary>
        private PersonalProfileViewModel ViewModel;
        /// <summary>
        /// Profile as loaded; btn_Save_Clicked compares every field with it to decide what changed.
        /// It is null until GetPersonalProfileDetails finishes.
        /// </summary>
        public PersonalProfile PersonalProfileInfo;
        /// <summary>
        /// Set by the Yes/No combo box's selection handler, and set again from the box's text at
        /// the start of each save.
        /// </summary>
        public bool IsBoardCertified;
        /// <summary>
        /// Request property names changed since load. It is cleared at the start of each save and
        /// copied into the request as an array.
        /// </summary>
        public List<string> PropertyChangedList = new List<string>();

        /// <summary>
        /// Seconds passed to Utility.ShortAlert after a successful save; on iOS the page also waits
        /// this long, multiplied by 1000 ms, before navigating back.
        /// </summary>
        private int shortAlertDelay = 2;
        /// <summary>
        /// List of all drop down in page
        /// </summary>
		private List<Syncfusion.XForms.ComboBox.SfComboBox> comboBoxes = new List<Syncfusion.XForms.ComboBox.SfComboBox>();

        public PersonalProfilePage()
        {
            InitializeComponent();
            var txt_ProfileDesignation = new Syncfusion.XForms.TextInputLayout.SfTextInputLayout();
            // The view model is the one the XAML declares as the page's binding context. If that
            // context is not a PersonalProfileViewModel, ViewModel becomes null.
            ViewModel = BindingContext as PersonalProfileViewModel;
            txt_ProfileDesignation.Hint = "Date";
            txt_ProfileDesignation.InputView = new Entry();
            // Not awaited, so the constructor returns before the profile arrives and the combo
            // boxes are filled once the service call completes.
            GetPersonalProfileDetails();
            // Registers the drop-downs that dropDownOpened closes when another of them opens.
            comboBoxes.Add(cbSpecialties);
            comboBoxes.Add(cmb_BoardCertified);
            comboBoxes.Add(cbSecondarySpecialties);
            comboBoxes.Add(cbABMSCertificate);
            comboBoxes.Add(cbBirthMonth);
            comboBoxes.Add(cbBirthDay);
        }

        /// <summary>
        /// drop down opened
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        void dropDownOpened(object sender, EventArgs e)
        {
            // Closes every registered drop-down except the sender, so among these six only the one
            // just opened stays open.
            for (var i = 0; i < comboBoxes.Count; i++)
            {

                var comboBox = comboBoxes[i];

                if (comboBox != sender)
                {
                    comboBox.IsDropDownOpen = false;
                }

            }

        }

        private async void GetPersonalProfileDetails()
        {
            try
            {
                // Any exception from the fetch or from the binding below shows a generic alert and
                // is logged, and the remaining fields stay unfilled.
                PersonalProfileInfo = await ViewModel.GetProfileDetails();
                ProfileDesignation.Text = PersonalProfileInfo.profesionalDesignation;

                // Both specialty boxes use the same AllSpecialities list and display each item's
                // Name; setting Text shows the saved choice.
                cbSpecialties.DataSource = PersonalProfileInfo.AllSpecialities;
                cbSpecialties.DisplayMemberPath = "Name";
                cbSpecialties.Text = PersonalProfileInfo.Speciality;
                // The bool is shown as the string "Yes" or "No", and btn_Save_Clicked turns that
                // text back into a bool.
                cmb_BoardCertified.Text = PersonalProfileInfo.SpecialtyCertified ? "Yes" : "No";

                cbSecondarySpecialties.DataSource = PersonalProfileInfo.AllSpecialities;
                cbSecondarySpecialties.DisplayMemberPath = "Name";
                cbSecondarySpecialties.Text = PersonalProfileInfo.SecodarySpeciality;

                cbABMSCertificate.DataSource = PersonalProfileInfo.Boards;
                cbABMSCertificate.DisplayMemberPath = "Name";
                cbABMSCertificate.Text = PersonalProfileInfo.AmbsBoardCertification;

                // With no stored date (DateTime.MinValue, which is month 1, day 1), the month box
                // stays blank but the day list is built for January and shows day 1.
                BindMonths(PersonalProfileInfo.BirthDate);
                BindDays(PersonalProfileInfo.BirthDate.Month.ToString(), PersonalProfileInfo.BirthDate.Day.ToString());
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error in method GetPersonalProfileDetails");
            }
        }

        private void BindMonths(DateTime birthDate)
        {
            var listItems = GetMonthList();
            cbBirthMonth.DataSource = listItems;
            cbBirthMonth.DisplayMemberPath = "Text";
            // DateTime.MinValue marks an unset birth date, so the month box is left empty rather
            // than showing January.
            if (!birthDate.Equals(DateTime.MinValue))
            {
                // Matches on the month number as a string; for example, a March birth date matches
                // Value "3" and shows the localized name of month 3.
                cbBirthMonth.Text = listItems.FirstOrDefault(x => x.Value == birthDate.Month.ToString())?.Text;
            }
        }

        public List<ListItem> GetMonthList()
        {
            // Text is the month name in the current UI culture and Value is the number 1 to 12;
            // the save path maps a displayed name back to its number through this same list.
            var dtfi = CultureInfo.CurrentUICulture.DateTimeFormat;
            var listItems = new List<ListItem>();
            for (int i = 1; i < 13; i++)
            {
                var month = dtfi.GetMonthName(i);
                var listItem = new ListItem { Text = month, Value = i.ToString() };
                listItems.Add(listItem);
            }
            return listItems;
        }

        private void BindDays(string selectedMonth, string selectedDate)
        {
            var days = 0;
            // February allows 29 days, and GetBirthDate uses 1904, a leap year, so 29 February is
            // a valid date. Any other string, including null or empty, falls to 31 days.
            switch (selectedMonth)
            {
                case "2":
                    days = 29;
                    break;

                case "4":
                    days = 30;
                    break;

                case "6":
                    days = 30;
                    break;

                case "9":
                    days = 30;
                    break;

                case "11":
                    days = 30;
                    break;

                default:
                    days = 31;
                    break;
            }

            var daysList = new List<ListItem>();
            for (int i = 1; i <= days; i++)
            {
                var listItem = new ListItem { Text = i.ToString(), Value = i.ToString() };
                daysList.Add(listItem);
            }

            cbBirthDay.DataSource = daysList;
            cbBirthDay.DisplayMemberPath = "Text";
            // An empty selectedDate, which is passed after a month change, clears the day box so a
            // day must be chosen again for the new month.
            if (!string.IsNullOrEmpty(selectedDate))
            {
                cbBirthDay.Text = selectedDate;
            }
            else
            {
                cbBirthDay.Text = "";
            }
        }
        /// <summary>
        /// Event triggered by clicking Save Button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private async void btn_Save_Clicked(object sender, EventArgs e)
        {

            // The loading page is shown first, so each early return below hides it before showing
            // its alert.
            await Utility.ShowLoadingPage();
            var ProfileInfo = new UpdateProfileRequest();
            PropertyChangedList.Clear();

            IsBoardCertified = cmb_BoardCertified.Text == "Yes" ? true : false;

            // Required fields are checked in this order: specialty, ABMS certificate, then Yes/No.
            // A failed check ends the save before any request is sent.
            if (string.IsNullOrEmpty(cbSpecialties.Text))
            {
                await Utility.HideLoadingPage();
                await Application.Current.MainPage.DisplayAlert("", "Please select Speciality", "Ok");
                return;
            }

            // A changed field sets its request property and appends its name; unchanged fields
            // stay unset in the request.
            if (PersonalProfileInfo.profesionalDesignation != ProfileDesignation.Text)
            {
                ProfileInfo.ProfesionalDesignation = ProfileDesignation.Text;
                PropertyChangedList.Add("ProfesionalDesignation");
            }

            if (PersonalProfileInfo.Speciality != cbSpecialties.Text)
            {
                ProfileInfo.Specialty = cbSpecialties.Text;
                PropertyChangedList.Add("Specialty");
            }

            if (string.IsNullOrEmpty(cbABMSCertificate.Text))
            {
                await Utility.HideLoadingPage();
                await Application.Current.MainPage.DisplayAlert("", "Select ABMS certificate", "Ok");
                return;
            }
            if (PersonalProfileInfo.AmbsBoardCertification != cbABMSCertificate.Text)
            {
                ProfileInfo.BoardCertified = cbABMSCertificate.Text;
                PropertyChangedList.Add("BoardCertified");
            }

            if (string.IsNullOrEmpty(cmb_BoardCertified.Text))
            {
                await Utility.HideLoadingPage();
                await Application.Current.MainPage.DisplayAlert("", "Select Yes or No", "Ok");
                return;
            }

            if (PersonalProfileInfo.SpecialtyCertified != IsBoardCertified)
            {
                ProfileInfo.SpecialtyCertified = IsBoardCertified;
                PropertyChangedList.Add("SpecialtyCertified");
            }

            if (PersonalProfileInfo.SecodarySpeciality != cbSecondarySpecialties.Text)
            {
                ProfileInfo.Specialty2 = cbSecondarySpecialties.Text;
                PropertyChangedList.Add("Specialty2");
            }

            // Maps the displayed month name back to its number through the localized list. A blank
            // or unmatched name gives null, and GetBirthDate then returns null.
            var month = GetMonthList().FirstOrDefault(x => x.Text == cbBirthMonth.Text)?.Value;
            // Formatted with the invariant culture; for example, day 5 of month 3 becomes
            // "03/05/1904 12:00 AM".
            string dateOfBirth = GetBirthDate(month, cbBirthDay.Text)?.ToString("MM/dd/yyyy h:mm tt", CultureInfo.InvariantCulture);

            // The loaded date is rebuilt the same way, with year 1904 at midnight, so the
            // comparison depends only on month and day. An unset loaded date counts as null, so
            // clearing nothing on an empty profile is not a change.
            string loadedDateOfBirth = PersonalProfileInfo.BirthDate.Equals(DateTime.MinValue) ? null : GetBirthDate(PersonalProfileInfo.BirthDate.Month.ToString(), PersonalProfileInfo.BirthDate.Day.ToString())?.ToString("MM/dd/yyyy h:mm tt", CultureInfo.InvariantCulture);
            if (loadedDateOfBirth != dateOfBirth)
            {

                ProfileInfo.BirthDateString = dateOfBirth;
                PropertyChangedList.Add("BirthDateString");
            }

            ProfileInfo.PropertyChangedList = PropertyChangedList.ToArray();
            ProfileInfo.ValidatePersonalInformation = false;

            // If no field changed, no request is sent.
            if (ProfileInfo.PropertyChangedList.Length == 0)
            {
                await Utility.HideLoadingPage();
                await Application.Current.MainPage.DisplayAlert("", "No changes to save", "Ok");
                return;
            }

            // Only HTTP 200 counts as success. Any other status shows a generic error and leaves
            // the page open with the edits in place.
            var response = await ViewModel.SaveProfileDetails(ProfileInfo);
            await Utility.HideLoadingPage();

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                ProfileInfo.PropertyChangedList = null;
                ViewModel.SaveEnabled = false;
                SaveButton.IsEnabled = false;

                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Profile_Save_PersonalProfile");
                await Utility.ShortAlert(AppResource.PersonalProfileSaved, shortAlertDelay);
                // On iOS the page waits as long as the alert lasts before it navigates away.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await Task.Delay(shortAlertDelay * 1000);
                }
                // Notifies subscribers of kRefreshTrackerPage, then goes back one level in the
                // Shell.
                MessagingCenter.Send(this, Constants.kRefreshTrackerPage);

                await Shell.Current.GoToAsync("..", true);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.SystemSomethingWrongMessage, AppResource.SystemOK);
            }
        }


        /// <summary>
        /// Builds a date in year 1904 from month and day strings and returns null when either fails
        /// to parse. For example, ("2","29") gives 29 February 1904 and (null,"5") gives null;
        /// numbers that parse but are out of range make the DateTime constructor throw.
        /// </summary>
        public DateTime? GetBirthDate(string month, string day)
        {
            var monthNumber = 1;
            var dayNumber = 1;
            var monthParsed = int.TryParse(month, out monthNumber);
            var dayParsed = int.TryParse(day, out dayNumber);
            var year = 1904;

            if (!monthParsed || !dayParsed)
            {
                return null;
            }

            return new DateTime(year, monthNumber, dayNumber);
        }

        /// <summary>
        /// Board certified selection changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void cmb_BoardCertified_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            var text = cmb_BoardCertified.Text;
            // Any selection change enables saving; btn_Save_Clicked still decides from the field
            // comparisons whether anything is sent.
            ViewModel.SaveEnabled = true;
            SaveButton.IsEnabled = true;

            if (e.Value == (object)"Yes")
            {
                IsBoardCertified = true;
            }
            else
            {
                IsBoardCertified = false;
            }
        }


        /// <summary>
        /// Text entered in Professional designation field
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void ProfileDesignation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only text that differs from the loaded designation enables saving; typing the
            // original value back does not disable saving again.
            if (e.NewTextValue != PersonalProfileInfo.profesionalDesignation)
            {
                ViewModel.SaveEnabled = true;
                SaveButton.IsEnabled = true;
            }
        }

        private void cbSpecialties_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // Enables saving on any selection. Whether the value really changed is decided at save
            // time.
            ViewModel.SaveEnabled = true;
            SaveButton.IsEnabled = true;
        }

        private void cbSecondarySpecialties_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            ViewModel.SaveEnabled = true;
            SaveButton.IsEnabled = true;
        }

        private void cbABMSCertificate_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            ViewModel.SaveEnabled = true;
            SaveButton.IsEnabled = true;
        }

        private void datePicker_CancelButtonClicked(object sender, Syncfusion.XForms.Pickers.DateChangedEventArgs e)
        {
            // Cancelling the date picker disables saving, even if other fields were edited before.
            ViewModel.SaveEnabled = false;
            SaveButton.IsEnabled = false;
        }

        private void cbBirthMonth_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            try
            {
                ViewModel.SaveEnabled = true;
                SaveButton.IsEnabled = true;
                // The month number is taken from the selected list item, or matched back from the
                // displayed month name through GetMonthList.
                var selectedMonth = (cbBirthMonth.SelectedItem as ListItem)?.Value
                    ?? GetMonthList().FirstOrDefault(x => x.Text == cbBirthMonth.Text)?.Value;
                // Rebuilds the day list for the new month and clears the chosen day, so a change
                // from March to February cannot keep day 31. Any exception here is swallowed.
                BindDays(selectedMonth, string.Empty);
            }
            catch (Exception)
            {

            }
        }

        private void cbBirthDay_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // Enables saving; the chosen day is read from cbBirthDay.Text when saving.
            ViewModel.SaveEnabled = true;
            SaveButton.IsEnabled = true;
        }
    }
}
