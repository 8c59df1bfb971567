/*
 * Wires this page's Syncfusion combo boxes and date picker to view model properties in code. Each
 * control reads the matching property on its binding context, and two-way bindings also write
 * changes back. Values flow only once that context has properties with these names.
 */
using NorveLix.Models;
using NorveLix.ViewModels.Tracker;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Tracker
{
    public partial class TrackerEditMOCProfilePage : ContentPage
    {
        /// <summary>
        /// The paths come from nameof, so renaming a view model property breaks the build rather
        /// than leaving a stale string. Each path is still resolved at run time against the
        /// BindingContext.
        /// </summary>
        private void ApplyBindings()
        {
            SpecialityNameCombo.SetBinding(SfComboBox.DataSourceProperty, nameof(TrackerEditMOCProfileViewModel.Speciality1ComboDataSource));
            SpecialityNameCombo.SetBinding(SfComboBox.SelectedItemProperty, nameof(TrackerEditMOCProfileViewModel.Speciality1ComboDataSourceSelectedItem), BindingMode.TwoWay);
            BoardCertifiedNameCombo.SetBinding(SfComboBox.SelectedItemProperty, nameof(TrackerEditMOCProfileViewModel.Speciality1BoardCertifiedSelectedItem), BindingMode.TwoWay);

            SelectDateDatepicker.SetBinding(SfDatePicker.DateProperty, nameof(TrackerEditMOCProfileViewModel.SelectSpecialtyBoardDateIsOpenSelectedDate), BindingMode.TwoWay);
            SelectDateDatepicker.SetBinding(SfDatePicker.OkCommandProperty, nameof(TrackerEditMOCProfileViewModel.SelectSpecialtyBoardDateOkCommand));
            // With a two-way binding on IsOpen, the view model can open the picker, and the picker
            // writes the closed state back. The OK command binding above hands confirmation to the
            // view model.
            SelectDateDatepicker.SetBinding(SfDatePicker.IsOpenProperty, nameof(TrackerEditMOCProfileViewModel.SelectSpecialtyBoardDateIsOpen), BindingMode.TwoWay);

            Speciality2NameCombo.SetBinding(SfComboBox.DataSourceProperty, nameof(TrackerEditMOCProfileViewModel.Speciality2ComboDataSource));
            Speciality2NameCombo.SetBinding(SfComboBox.SelectedItemProperty, nameof(TrackerEditMOCProfileViewModel.Speciality2ComboDataSourceSelectedItem), BindingMode.TwoWay);
            BoardCertifiedName2Combo.SetBinding(SfComboBox.SelectedItemProperty, nameof(TrackerEditMOCProfileViewModel.Speciality2BoardCertifiedSelectedItem), BindingMode.TwoWay);

            // This combo follows the speciality pattern: the list comes from the view model, and
            // the chosen item flows back to it.
            ABMSBoardCertfiedNameCombo.SetBinding(SfComboBox.DataSourceProperty, nameof(TrackerEditMOCProfileViewModel.AbmsBoardComboDataSource));
            ABMSBoardCertfiedNameCombo.SetBinding(SfComboBox.SelectedItemProperty, nameof(TrackerEditMOCProfileViewModel.AbmsBoardComboDataSourceSelectedItem), BindingMode.TwoWay);
        }
    }
}
