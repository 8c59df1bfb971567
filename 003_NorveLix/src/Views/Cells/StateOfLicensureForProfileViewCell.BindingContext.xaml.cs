/*
 * Fills the cell from LicenseObj once a non-null binding context arrives: it copies the state
 * licence id and reporting due date, enables the state combo box only for new licences, awaits
 * Initialize, then runs the base binding-context handler.
 */
using ApiSDK;
using NorveLix.Controls;
using NorveLix.Resources;
using NorveLix.Utils;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    public partial class StateOfLicensureForProfileViewCell : MyViewCell, INotifyPropertyChanged
    {
        public delegate void OnSelectCardViewItem(object sender, MyCardEventArgs e);

        protected override async void OnBindingContextChanged()
        {
            if (BindingContext != null)
            {
                var dto = LicenseObj;
                if (dto != null)
                {
                    StateLicenseId = dto.StateLicenceId;
                    StateReportingDueDate = dto.ReportingDueDate;
                    // A saved licence keeps its state fixed, and only a new licence leaves the
                    // combo box usable.
                    ComboBoxStateOfLicName.IsEnabled = dto.IsNew ? true : false;
                    // Initialize runs on the calling UI thread, and the base handler below is
                    // called only after it finishes.
                    try
                    {
                        await Initialize();
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged and swallowed so that the base handler below still
                        // runs.
                        ex.AnalyticsLogError("Error while loading the states of licensure.");
                    }
                }
                // This is skipped when BindingContext is null, and reached without Initialize when
                // LicenseObj is null.
                base.OnBindingContextChanged();
            }
        }
    }
}
