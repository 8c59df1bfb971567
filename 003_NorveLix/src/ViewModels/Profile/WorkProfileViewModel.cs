using System.Windows.Input;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of the work profile menu: its rows open the personal profile and the states of
    /// licensure.
    /// </summary>
    public class WorkProfileViewModel : BaseViewModel
    {
        /// <summary>
        /// Goes back one page.
        /// </summary>
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// Opens the personal profile.
        /// </summary>
        public Command btn_PersonalProfile_Clicked { get; }

        /// <summary>
        /// Opens the states of licensure.
        /// </summary>
        public Command btn_StateLicense_Clicked { get; }

        /// <summary>
        /// Builds the commands.
        /// </summary>
        public WorkProfileViewModel()
        {
            GoBackCommand = new Command(async () => await Shell.Current.GoToAsync(".."));
            btn_PersonalProfile_Clicked = new Command(async () => await Shell.Current.GoToAsync("PersonalProfilePage"));
            btn_StateLicense_Clicked = new Command(async () => await Shell.Current.GoToAsync("StatesofLicensurePage"));
        }
    }
}
