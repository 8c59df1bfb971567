using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ApiSDK;
using ApiSDK.Tracker;
using Newtonsoft.Json;
using NorveLix.Utils;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of the contact information page (the member's address, filled from the
    /// "contactInformation" query) and of the login info menu (change email, change password).
    /// </summary>
    public class ContactInfoViewModel : BaseViewModel, IQueryAttributable
    {
        private bool _saveEnabled;
        private string _salutation;
        private string _address;
        private string _address2;
        private string _city;
        private string _stateName;
        private string _zip;
        private ObservableCollection<string> _stateList = new ObservableCollection<string>();
        private List<StateOfLicensure> _states = new List<StateOfLicensure>();

        /// <summary>
        /// Goes back one page.
        /// </summary>
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// Login info row labelled "Change Email": opens the change email page.
        /// </summary>
        public Command btn_Password_Clicked { get; }

        /// <summary>
        /// Login info row labelled "Change Password": opens the change password page.
        /// </summary>
        public Command btn_UserName_Clicked { get; }

        /// <summary>
        /// Whether the change email row is shown.
        /// </summary>
        public bool ChaneEmailVisible { get; set; } = true;

        /// <summary>
        /// The contact information the page opened with; edits are compared with it.
        /// </summary>
        public ContactInformation OriginalProfile { get; private set; }

        /// <summary>
        /// The salutations offered.
        /// </summary>
        public List<string> SalutationList { get; } = new List<string> { "Dr.", "Mr.", "Mrs.", "Ms.", "Miss", "Prof." };

        /// <summary>
        /// The names of the states offered.
        /// </summary>
        public ObservableCollection<string> StateList
        {
            get => _stateList;
            set { _stateList = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether Save is enabled.
        /// </summary>
        public bool SaveEnabled
        {
            get => _saveEnabled;
            set { _saveEnabled = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The salutation shown.
        /// </summary>
        public string Salutation
        {
            get => _salutation;
            set { _salutation = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The first address line shown.
        /// </summary>
        public string Address
        {
            get => _address;
            set { _address = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The second address line shown.
        /// </summary>
        public string Address2
        {
            get => _address2;
            set { _address2 = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The city shown.
        /// </summary>
        public string City
        {
            get => _city;
            set { _city = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The name of the state shown.
        /// </summary>
        public string StateName
        {
            get => _stateName;
            set { _stateName = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The zip code shown.
        /// </summary>
        public string Zip
        {
            get => _zip;
            set { _zip = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Builds the commands.
        /// </summary>
        public ContactInfoViewModel()
        {
            GoBackCommand = new Command(async () => await Shell.Current.GoToAsync(".."));
            btn_Password_Clicked = new Command(async () => await Shell.Current.GoToAsync("ChangeEmailPage"));
            btn_UserName_Clicked = new Command(async () => await Shell.Current.GoToAsync("PasswordChangePage"));
        }

        /// <summary>
        /// Reads the contact information passed as JSON and shows it.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                if (query == null || !query.ContainsKey("contactInformation"))
                {
                    return;
                }
                OriginalProfile = JsonConvert.DeserializeObject<ContactInformation>(Uri.UnescapeDataString(query["contactInformation"])) ?? new ContactInformation();
                Salutation = OriginalProfile.Salutation;
                Address = OriginalProfile.Address;
                Address2 = OriginalProfile.Address2;
                City = OriginalProfile.City;
                Zip = OriginalProfile.Zip;
                await LoadStates();
                StateName = _states.FirstOrDefault(s => s.StateAbrv == OriginalProfile.State)?.StateName ?? OriginalProfile.State;
                SaveEnabled = false;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while applying contact information query.");
            }
        }

        /// <summary>
        /// Returns the code of the state with the given name, or null when no state has it.
        /// </summary>
        public string SetSelectedState(string stateName)
        {
            return _states.FirstOrDefault(s => s.StateName == stateName)?.StateAbrv;
        }

        private async Task LoadStates()
        {
            _states = (await _mobileApi.GetAllStatesOfLicensure()).OrderBy(s => s.StateName).ToList();
            StateList = new ObservableCollection<string>(_states.Select(s => s.StateName));
        }
    }
}
