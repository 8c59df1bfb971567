/*
 * Code-behind for a page that edits a profile's salutation, address lines, city, state and zip.
 * The text handlers compare the new text with the view model's OriginalProfile and switch both
 * ViewModel.SaveEnabled and SaveButton on or off, so the most recent edit decides the button
 * state; the combo box handlers only switch them on. On save, the page fetches the stored profile
 * again, checks the required fields in a fixed order and copies only the differing values into an
 * UpdateProfileRequest, whose PropertyChangedList names them. It sends that request and goes back
 * a page on HTTP 200. Every handler casts BindingContext to ContactInfoViewModel, so the context
 * must be set before the controls raise events.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels;
using ApiSDK;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.ComboBox;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactInfoPage : ContentPage
    {
        public string Email { get; set; }
        
        /// <summary>
        /// Reassigned from BindingContext at the start of each handler rather than once, so it
        /// tracks whatever context the page currently has.
        /// </summary>
        public ContactInfoViewModel ViewModel;
        /// <summary>
        /// Profile fetched again on every save; it is the baseline for deciding which fields
        /// changed, not OriginalProfile on the view model.
        /// </summary>
        public ApiSDK.Profile GetProfileInfo;
        /// <summary>
        /// Lowercase keys of the changed fields, such as "address" or "zipcode"; cleared at the
        /// start of each save so keys from an earlier attempt are not sent again.
        /// </summary>
        public List<string> PropertyChangedList = new List<string>();

        /// <summary>
        /// Delay in seconds for the short alert shown after saving; on iOS the page waits this long before going back
        /// </summary>
        private int shortAlertDelay = 2;

        public ContactInfoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Click event to save button after updating profile info
        /// </summary>
        private async void btn_Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                ViewModel = (ContactInfoViewModel)BindingContext;
                // The fetch runs before the loading page is shown; if it throws, the catch block
                // still calls HideLoadingPage.
                GetProfileInfo = await ProfileManager.Instance.GetProfileAsync();
                await Utility.ShowLoadingPage();
                UpdateProfileRequest UpdatedProfileTypes = new UpdateProfileRequest();
                PropertyChangedList.Clear();

                // Required fields are checked in the order salutation, address, city, state, zip,
                // and the first one missing hides the loading page and stops the save; Address2 is
                // optional. Only the salutation check accepts whitespace-only text.
                if (string.IsNullOrEmpty(cmb_Salutation.Text))
                {
                    await Utility.HideLoadingPage();
                    await Application.Current.MainPage.DisplayAlert("", "Select an option", "Ok");
                    return;
                }

                if (GetProfileInfo.Salutation != cmb_Salutation.Text)
                {
                    UpdatedProfileTypes.Salutation = cmb_Salutation.Text;
                    PropertyChangedList.Add("salutation");
                }

                // IsNullOrWhiteSpace also covers empty text, so a value of "   " counts as
                // missing.
                if (string.IsNullOrEmpty(Address.Text) || string.IsNullOrWhiteSpace(Address.Text))
                {
                    await Utility.HideLoadingPage();
                    await Application.Current.MainPage.DisplayAlert("", "Please enter address", "Ok");
                    return;
                }

                if (GetProfileInfo.Address != Address.Text)
                {
                    UpdatedProfileTypes.Address = Address.Text;
                    PropertyChangedList.Add("address");
                }

                // A null stored Address2 against empty text still counts as a change, because the
                // values are compared by reference and content, not as blank strings.
                if (GetProfileInfo.Address2 != Address2.Text)
                {
                    UpdatedProfileTypes.Address2 = Address2.Text;
                    PropertyChangedList.Add("address2");
                }

                if (string.IsNullOrEmpty(City.Text) || string.IsNullOrWhiteSpace(City.Text))
                {
                    await Utility.HideLoadingPage();
                    await Application.Current.MainPage.DisplayAlert("", "Please enter city", "Ok");
                    return;
                }

                if (GetProfileInfo.City != City.Text)
                {
                    UpdatedProfileTypes.City = City.Text;
                    PropertyChangedList.Add("city");
                }

                if (string.IsNullOrEmpty(cmb_State.Text) || string.IsNullOrWhiteSpace(cmb_State.Text))
                {
                    await Utility.HideLoadingPage();
                    await Application.Current.MainPage.DisplayAlert("", "Please select state", "Ok");
                    return;
                }

                // SetSelectedState maps the combo box's display text to the stored state value.
                // The "state" key is added even when that mapping returns an empty code, in which
                // case the request lists state without setting State.
                if (GetProfileInfo.State != ViewModel.SetSelectedState(cmb_State.Text))
                {
                    var StateCode = ViewModel.SetSelectedState(cmb_State.Text);
                    if (!string.IsNullOrEmpty(StateCode))
                    {
                        UpdatedProfileTypes.State = StateCode;
                    }
                    PropertyChangedList.Add("state");
                }

                if (string.IsNullOrEmpty(Zip.Text) || string.IsNullOrWhiteSpace(Zip.Text))
                {
                    await Utility.HideLoadingPage();
                    await Application.Current.MainPage.DisplayAlert("", "Please enter zip", "Ok");
                    return;
                }

                if (GetProfileInfo.Zip != Zip.Text)
                {
                    UpdatedProfileTypes.Zipcode = Zip.Text;
                    PropertyChangedList.Add("zipcode");
                }

                // Assigning changes to PropertyChangedList
                String[] str = PropertyChangedList.ToArray();
                // An empty array here means every field matched the fetched profile, so no request
                // is sent.
                UpdatedProfileTypes.PropertyChangedList = str;

                // Checking for the changes saved by user
                if (UpdatedProfileTypes.PropertyChangedList.Length == 0)
                {
                    await Utility.HideLoadingPage();
                    await Application.Current.MainPage.DisplayAlert("", "No changes to save", "Ok");
                    return;
                }
                else
                {
                    // The loading page is hidden before the status check, so it is gone on both
                    // the success and failure paths.
                    HttpResponseMessage response = await ProfileManager.Instance.SaveProfileDetails(UpdatedProfileTypes);
                    await Utility.HideLoadingPage();
                    // Only status 200 counts as success; any other status, including other 2xx
                    // codes, shows the generic error alert and leaves the page open.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        UpdatedProfileTypes.PropertyChangedList = null;

                        Analytics.TrackEvent("Profile_Save_ContactInfo");
                        // With shortAlertDelay at 2, the alert is asked to last 2 seconds, and on
                        // iOS the page also waits 2 × 1000 = 2000 ms before leaving.
                        await Utility.ShortAlert(AppResource.ContactInfoSaved, shortAlertDelay);
                        if (DeviceInfo.Platform == DevicePlatform.iOS) { await Task.Delay(shortAlertDelay*1000); } // iOS devices need a delay before going back
                        // ".." is a relative Shell route that pops back one level to the page that
                        // opened this one.
                        await Shell.Current.GoToAsync("..");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, 
                            AppResource.SystemSomethingWrongMessage, AppResource.SystemOK);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed fetch or a null BindingContext, is logged and
                // then shown as the generic error alert.
                ex.AnalyticsLogError("Error saving contact information");
                await Utility.HideLoadingPage();
                await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert,
                    AppResource.SystemSomethingWrongMessage, AppResource.SystemOK);
            }
        }

        /// <summary>
        /// This event occurs when the salutation value was changed and enables the save button.
        /// </summary>
        private void cmb_Salutation_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            ViewModel = (ContactInfoViewModel) BindingContext;
            if (ViewModel == null) return;
            // This handler only enables saving and never disables it, so picking the original
            // salutation again leaves the button on. When OriginalProfile is null, the comparison
            // is against null and any selected value enables saving.
            if ((e.Value).ToString() != ViewModel.OriginalProfile?.Salutation)
            {
                ViewModel.SaveEnabled = true;
                SaveButton.IsEnabled = true;
            }
        }


        /// <summary>
        /// This event occurs when the address value was changed and enables the save button.
        /// </summary>
        private void Address_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                ViewModel = (ContactInfoViewModel) BindingContext;
                if (ViewModel == null) return;
                // If OriginalProfile is null, the right side is null and any non-null text enables
                // saving. Restoring the original text disables saving even if another field still
                // differs.
                if (e.NewTextValue != ViewModel.OriginalProfile?.Address)
                {
                    ViewModel.SaveEnabled = true;
                    SaveButton.IsEnabled = true;
                }
                else
                {
                    ViewModel.SaveEnabled = false;
                    SaveButton.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, so a typing event never shows an alert.
                ex.AnalyticsLogError("Error on Address Changed binding in ContactInfo form");
            }
        }

        /// <summary>
        /// This event occurs when the second address line was changed and enables the save button.
        /// </summary>
        private void Address2_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel = (ContactInfoViewModel)BindingContext;
            if (ViewModel == null) return;
            // Same rule as Address_TextChanged: a match with the original value switches saving
            // off, regardless of the other fields.
            if (e.NewTextValue != ViewModel.OriginalProfile?.Address2)
            {
                ViewModel.SaveEnabled = true;
                SaveButton.IsEnabled = true;
            }
            else
            {
                ViewModel.SaveEnabled = false;
                SaveButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// This event occurs when the CityCard value was changed and enables the save button.
        /// </summary>
        private void City_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel = (ContactInfoViewModel) BindingContext;
            if (ViewModel == null) return;
            // An exact, case-sensitive string match with the original city disables saving, so
            // "Boston " with a trailing space counts as a change.
            if (e.NewTextValue != ViewModel.OriginalProfile?.City)
            {
                ViewModel.SaveEnabled = true;
                SaveButton.IsEnabled = true;
            }
            else
            {
                ViewModel.SaveEnabled = false;
                SaveButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// This event occurs when the StateCard value was changed and enables the save button.
        /// </summary>
        private void cmb_State_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            ViewModel = (ContactInfoViewModel)BindingContext;
            // Enables saving on any selection without comparing to the original state and without
            // a null check on ViewModel, so a null BindingContext throws here.
            ViewModel.SaveEnabled = true;
            SaveButton.IsEnabled = true;
        }

        /// <summary>
        /// When one combo box opens its drop down, the other combo box's drop down is closed
        /// </summary>
        private void dropDownOpened(object sender, EventArgs e)
        {
            // Keeps at most one drop-down open; any sender other than cmb_State, such as
            // cmb_Salutation, closes the state list.
            if (sender == cmb_State)
            {
                cmb_Salutation.IsDropDownOpen = false;
            }
            else
            {
                cmb_State.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// This event occurs when the ZipCard value was changed and enables the save button.
        /// </summary>
        private void Zip_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel = (ContactInfoViewModel) BindingContext;
            if (ViewModel == null) return;
            // Zip is compared as text, so "02134" and "2134" are treated as different values.
            if (e.NewTextValue != ViewModel.OriginalProfile?.Zip)
            {
                ViewModel.SaveEnabled = true;
                SaveButton.IsEnabled = true;
            }
            else
            {
                ViewModel.SaveEnabled = false;
                SaveButton.IsEnabled = false;
            }
        }
    }
}
