using NorveLix.Utils;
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
        /// Initialize finishes, so it lands after the load, not right after the fields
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
                    // Initialize runs on the UI thread.
                    try
                    {
                        await Initialize();
                    }
                    catch (Exception ex)
                    {
                        ex.AnalyticsLogError("Error while loading the states of licensure.");
                    }
                }
                base.OnBindingContextChanged();
            }
        }
    }
}
