/*
 * Backs the profile screen: on construction it loads the profile, builds a display name and
 * decides whether the CD opt-out row is shown. The row commands navigate to sub-pages. The
 * contact-info command first fetches contact details and passes them as escaped JSON in the route
 * query. When Shell navigates back with an IsRefreshNeeded query, ApplyQueryAttributes hides the
 * opt-out row again.
 */
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views;
using ApiSDK;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.ViewModels
{
    public class ProfileViewModel : BaseViewModel, IQueryAttributable
    {
        public Command btn_ContactInfo_Clicked { get; }
        public Command btn_WorkProfile_Clicked { get; }
        public Command btn_LoginInfo_Clicked { get; }
        public Command btn_Purchases_Clicked { get; }
        public Command btn_CDOptOut_Clicked { get; }
        private string _profileName;
        public string ProfileName
        {
            get => _profileName;
            set
            {
                _profileName = value;
                OnPropertyChanged(nameof(ProfileName));
            }
        }
        /// <summary>
        /// Nullable, but this class only sets true or false; it starts false so the row stays
        /// hidden until the load decides otherwise.
        /// </summary>
        private bool? _isCDOptOutEnabled = false;
        public bool? isCDOptOutEnabled
        {
            get => _isCDOptOutEnabled;
            set
            {
                _isCDOptOutEnabled = value;
                this.OnPropertyChanged(nameof(isCDOptOutEnabled));
            }
        }

        public ICommand GoBackCommand { get; protected set; }

        public ProfileViewModel()
        {
            // Fire-and-forget: ProfileName and isCDOptOutEnabled are filled in after construction
            // and reach the view through property change notifications.
            LoadProfileDetails();
            GoBackCommand = new Command(async (object parameter) => await Shell.Current.GoToAsync("..", true));
            btn_ContactInfo_Clicked = new Command<object>(async (obj) => await ClickContactInfo());
            btn_WorkProfile_Clicked = new Command<object>(async (obj) => await ClickWorkProfile());
            btn_LoginInfo_Clicked = new Command<object>(async (obj) => await ClickLoginInfo());
            btn_Purchases_Clicked = new Command<object>(async (obj) => await ClickPurchases());
            btn_CDOptOut_Clicked = new Command<object>(async (obj) => await ClickCDOptOut());
        }

        private async Task ClickContactInfo()
        {
            // Starts as an empty instance so navigation still happens, with default fields, when
            // the fetch throws.
            ContactInformation contactInfo = new ContactInformation();
            try
            {
                contactInfo = await ProfileManager.Instance.GetContactInformationAsync();
            }
            catch (Exception ex)
            {
                UtilityExtension.AnalyticsLogError(ex, "Error while fetching profile for Contact Information page");
            }
            // EscapeDataString keeps characters such as & or = inside the JSON from splitting the
            // query string.
            await Shell.Current.GoToAsync($"ContactInfoPage?contactInformation={Uri.EscapeDataString(JsonConvert.SerializeObject(contactInfo))}");
        }
        private async Task ClickWorkProfile()
        {
            await Shell.Current.GoToAsync("WorkProfilePage");
        }
        private async Task ClickLoginInfo()
        {
            await Shell.Current.GoToAsync("LoginInfoPage");
        }
        private async Task ClickPurchases()
        {
            await Shell.Current.GoToAsync("PurchasesPage");
        }
        private async Task ClickCDOptOut()
        {
            await Shell.Current.GoToAsync("CDOptoutPage");
        }
        private async void LoadProfileDetails()
        {
            try
            {
                Profile profiledetail = new Profile();
                profiledetail = await ProfileManager.Instance.GetProfileAsync(); 
                // Null name parts concatenate as empty strings, so a profile with no salutation
                // gives " Ann Lee" with a leading space.
                ProfileName = profiledetail.Salutation + " " + profiledetail.Firstname + " " + profiledetail.Lastname;
                // For this app variant or for MP3 media the row stays hidden, and membership is
                // never queried.
                if(AppManager.Instance.IsPrisaNexClinicalPulseApp || profiledetail.media_type == "MP3")
                {
                    isCDOptOutEnabled = false;
                    return;
                }
                bool? IsCDOptOut = profiledetail.CDoptOut;
                // Only members can see the row; for non-members it keeps its initial false.
                if (await ProfileManager.Instance.GetCustomerMembership())
                {
                    // Null counts the same as false here; a stored true leaves the row hidden.
                    if (IsCDOptOut == null || IsCDOptOut.Value.Equals(false))
                    {
                        isCDOptOutEnabled = true;
                    }
                }
            }
            catch(Exception ex)
            {
               // Any exception from the profile or membership calls lands here; a name already set
               // before the throw is kept.
               await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
               UtilityExtension.AnalyticsLogError(ex, "Error in Get ProfileDetails Page load");
            }
        }
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                // Only the key's presence with a non-empty value matters, so any value, even
                // "false", hides the opt-out row.
                if (query != null && query.ContainsKey("IsRefreshNeeded") && !string.IsNullOrEmpty(query["IsRefreshNeeded"]))
                {
                    isCDOptOutEnabled = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the page still appears after navigation.
                ex.AnalyticsLogError("Error while applying Filter Attributes Tracker.");
            }
        }
    }
}
