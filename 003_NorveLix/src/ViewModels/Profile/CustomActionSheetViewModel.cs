using System.Windows.Input;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of the sort sheet: the option picked, and Cancel closing the sheet.
    /// </summary>
    public class CustomActionSheetViewModel : BaseViewModel
    {
        /// <summary>
        /// The option picked last.
        /// </summary>
        public string SelectedOption { get; private set; }

        /// <summary>
        /// Closes the sheet without a choice.
        /// </summary>
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Builds the Cancel command.
        /// </summary>
        public CustomActionSheetViewModel()
        {
            CancelCommand = new Command(async () => await Shell.Current.Navigation.PopModalAsync());
        }

        /// <summary>
        /// Records the picked option and closes the sheet.
        /// </summary>
        public async void SetOption(string option)
        {
            SelectedOption = option;
            await Shell.Current.Navigation.PopModalAsync();
        }
    }
}
