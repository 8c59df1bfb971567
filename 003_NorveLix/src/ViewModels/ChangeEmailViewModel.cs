/*
 * Backs the change-email screen: a back command pops the Shell navigation stack, one command opens
 * the password retrieval page, and the other validates the entered addresses and submits the
 * change through the inherited mobile API client. Outcomes and validation messages are shown to
 * the user in action sheets on the main page.
 */
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views.MainContent.Profile;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ApiSDK;
using System.Text.RegularExpressions;

namespace NorveLix.ViewModels
{
    public class ChangeEmailViewModel : BaseViewModel
    {
        public ICommand GoBackCommand { protected set; get; }
        public string CurrentEmail { set; get; }
        public string Password { get; set; }
        public string NewEmail { get; set; }
        public string ConfirmEmail { get; set; }
        public bool IsValid { set; get; }
        private string popupMessage;
        /// <summary>
        /// Unlike the plain auto-properties above, this one raises a change notification on each
        /// set, so a bound view updates when code assigns it.
        /// </summary>
        public string PopupMessage
        {
            get { return popupMessage; }
            set
            {
                popupMessage = value;
                OnPropertyChanged(nameof(PopupMessage));
            }
        }

        public ChangeEmailViewModel()
        {
            // ".." pops one level back in the Shell navigation stack, with the transition
            // animated.
            GoBackCommand = new Command(async (parameter) =>
            await Shell.Current.GoToAsync("..", true));

            Password_Clicked = new Command(async (obj) => await ClickPassword());
            ExecuteForgotPassWord = new Command(async (obj) =>
            await ClickForgotPassWord());
        }
        public Command Password_Clicked { get; }

        public Command ExecuteForgotPassWord { get; }
        private async Task ClickPassword()
        {
            await Shell.Current.GoToAsync(nameof(PasswordRetrievalPage));

        }
        private async Task ClickForgotPassWord()
        {
        
            // Applied case-insensitively to each of the three addresses; the pattern is anchored
            // at both ends, so the whole string must match.
            string regex = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

            
            // Null and empty values are caught here first, since Regex.IsMatch throws on a null
            // input; Password is not checked.
            if ((CurrentEmail != null && CurrentEmail.Length > 0) && (NewEmail != null && NewEmail.Length > 0) && (ConfirmEmail != null && ConfirmEmail.Length > 0))
            {
                // Each field is mapped to a label string, and the request goes ahead only when all
                // three labels equal the valid one, so a single bad address, such as a NewEmail
                // with no @, blocks the call.
                string CurrentEmailValidity = Regex.IsMatch(CurrentEmail, regex, RegexOptions.IgnoreCase) ? "Email Format is valid" : "Email Format is Invalid";
                string NewEmailValidity = Regex.IsMatch(NewEmail, regex, RegexOptions.IgnoreCase) ? "Email Format is valid" : "Email Format is Invalid";
                string ConfirmEmailValidity = Regex.IsMatch(ConfirmEmail, regex, RegexOptions.IgnoreCase) ? "Email Format is valid" : "Email Format is Invalid";

                if (CurrentEmailValidity.Equals("Email Format is valid") && NewEmailValidity.Equals("Email Format is valid") && ConfirmEmailValidity.Equals("Email Format is valid"))
                {
                    // IsBusy is set for the call and cleared once it returns.
                    IsBusy = true;
                    // The request carries the password, the confirmation address and the new
                    // address; the current address is only format-checked and is not sent.
                    ChangeUsername mobile = new ChangeUsername(Password, ConfirmEmail, NewEmail);
                    var response = await _mobileApi.ChangeUserName(mobile);
                    IsBusy = false;
                    if (response.Success)
                    {
                        // Only the title carries the outcome; the empty string is passed as the
                        // cancel button and "Close" as the destructive button.
                        Application.Current.MainPage.DisplayActionSheet("Success ", "", "Close");
                    }
                    else
                    {
                        Application.Current.MainPage.DisplayActionSheet("Error", "", "Close");
                    }

                       
                }
                else
                {
                    Application.Current.MainPage.DisplayActionSheet("Please enter valid email address ", "", "Close");
                }
                
            }
            else
            {
                Application.Current.MainPage.DisplayActionSheet("Email can't be empty ", "", "Close");
            }      
            
        }
    }
}
