using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ApiSDK;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.Services;
using NorveLix.Utils;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Base of the view models: property-change notification, the busy flag and the server client.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        bool _isBusy;

        /// <summary>
        /// The app's client of the server.
        /// </summary>
        public IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True while the view model waits for work started through RunIsBusyTaskAsync.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs the work with IsBusy set, clearing it afterwards even when the work fails.
        /// </summary>
        public async Task RunIsBusyTaskAsync(Func<Task> awaitableTask)
        {
            try
            {
                IsBusy = true;
                await awaitableTask();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorUtilsRunIsBusy);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
