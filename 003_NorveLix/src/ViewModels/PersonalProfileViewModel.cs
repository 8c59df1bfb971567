/*
 * Supports a personal-profile page. It loads the profile through the inherited _mobileApi client
 * and saves it through ProfileManager. It also exposes a SaveEnabled flag that notifies the view
 * and a back command that pops one level.
 */
using ApiSDK;
using NorveLix.Utils;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{

    public class PersonalProfileViewModel : BaseViewModel
    {
        bool _saveEnabled;
        public ICommand GoBackCommand { get; protected set; }
        public PersonalProfileViewModel()
        {
            GoBackCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("..", true);
            });

            // The footer names the organization for the two app variants checked here; for any
            // other app CertificationFooter stays null. It is set only in this constructor and
            // raises no change notification.
            if (AppManager.Instance.IsBelneLioApp)
                CertificationFooter = "By providing your Board ID and other identifying information (eg, DOB), you give your permission for " + "BelneLio" + " to share your completion data with ACCME.";
            else if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
                CertificationFooter = "By providing your Board ID and other identifying information (eg, DOB), you give your permission for " + "Prisanex" + " to share your completion data with ACCME.";
        }
        public bool SaveEnabled
        {
            get { return _saveEnabled; }
            set { _saveEnabled = value; OnPropertyChanged(nameof(SaveEnabled)); }
        }
        public string CertificationFooter { get; set; }
        public async Task<PersonalProfile> GetProfileDetails()
        {
            return await _mobileApi.GetPersonalProfile();
        }

        public async Task<HttpResponseMessage> SaveProfileDetails(UpdateProfileRequest ProfileInfo)
        {
            return await ProfileManager.Instance.SaveProfileDetails(ProfileInfo);
        }
    }
}
