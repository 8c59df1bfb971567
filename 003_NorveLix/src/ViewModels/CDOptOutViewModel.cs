/*
 * Shows two resource messages and a tappable opt-out option. Each tap flips IsSelected and
 * SaveEnabled together. The save command acts only when SaveEnabled is true. It then calls the
 * profile manager's opt-out update and navigates back with a refresh flag in the query string.
 */
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using ApiSDK;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NorveLix.Views;
using System.Net.Http;
using Xamarin.Essentials;

namespace NorveLix.ViewModels
{
    public class CDOptOutViewModel : BaseViewModel
    {
        private bool _saveEnabled;
        public String CDOputoutMain { get; set; }
        public String CDOputoutSub { get; set; }
        private bool _isSelected;

        public bool SaveEnabled
        {
            get
            {
                return _saveEnabled;
            }
            set
            {
                _saveEnabled = value;
                OnPropertyChanged("SaveEnabled");
            }
        }
        public bool IsSelected 
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
         public ICommand GoBackCommand { get; protected set; }

        public CDOptOutViewModel()
        {
            LoadDefaultValues();

            GoBackCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("..", true);
            });

            SaveButton_Clicked = new Command(async (obj) =>
            {
                await CustomerUpdateCDOpout();
            });

            TapGestureRecognizer_Tapped = new Command((obj) =>
            {
                CheckboxChanged();
            });
        }

        private void LoadDefaultValues()
        {
            CDOputoutMain = AppResource.CDOptOutMainMessage;
            CDOputoutSub = AppResource.CDOptOutSubMessage;
        }

        public Command SaveButton_Clicked { get; }
        public Command TapGestureRecognizer_Tapped { get; }

       
    /// <summary>
    /// Keeps SaveEnabled and IsSelected equal: a tap that selects the option enables Save, and a
    /// tap that clears it disables Save.
    /// </summary>
    private void CheckboxChanged()
        {
            
        if (_isSelected)
        {
            SaveEnabled = false;
            IsSelected = false;
            } else
            {
            SaveEnabled = true;
            IsSelected = true;
       }
}


        /// <summary>
        /// Does nothing while SaveEnabled is false. The update always passes true. bool.ToString
        /// yields "True", so the previous page receives IsRefreshNeeded=True.
        /// </summary>
        private async Task CustomerUpdateCDOpout()
        {
            try
            {

                if (SaveEnabled)
                {

                    bool isApiRefreshNeeded = true;
                    await ProfileManager.Instance.UpdateCustomerCDOptOut(true);
                    await Shell.Current.GoToAsync($"..?IsRefreshNeeded={isApiRefreshNeeded.ToString()}", true);
                }


            }
            catch (Exception ex)
            {
                // Failures are only logged. No alert is shown and the page stays open.
                UtilityExtension.AnalyticsLogError(ex, "Error while getting Profile detils.");
            }

        }

    }
}
