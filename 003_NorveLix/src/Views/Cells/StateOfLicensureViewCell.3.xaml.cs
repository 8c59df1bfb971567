using NorveLix.ViewModels;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    public partial class StateOfLicensureViewCell : Controls.MyViewCell, INotifyPropertyChanged
    {
        public delegate void OnSelectCardViewItem(object sender, MyCardEventArgs e);
        /// <summary>
        /// async void: runs only when BindingContext is non-null; the base call waits until
        /// Initialize finishes, so it lands after the background load, not right after the fields
        /// are set.
        /// </summary>
        protected async override void OnBindingContextChanged()
        {
            if (BindingContext != null)
            {
                var stateOfLic = LicenseObj;
                if(stateOfLic != null)
                {
                    StateLicenseId = stateOfLic.StateLicenceId;
                    StateReportingDueDate = stateOfLic.ReportingDueDate;
                    // The state can be chosen only on new records.
                    ComboBoxStateOfLicName.IsEnabled = (stateOfLic.IsNew ? true : false);
                    // Initialize runs on a thread-pool thread, off the UI thread.
                    await Task.Run(async () =>
                    {
                        await Initialize();
                    });
                }
                base.OnBindingContextChanged();
            }
        }
    }
}
