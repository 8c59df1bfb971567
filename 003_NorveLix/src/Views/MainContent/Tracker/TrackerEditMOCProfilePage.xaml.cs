/*
 * Backs a page for editing a MOC profile whose BindingContext is the view model. The constructor
 * wires five Syncfusion combo boxes so that a selection differing from the matching value on
 * ViewModel.TrackerMoc enables the save button. dropDownOpened keeps only one of those combos open
 * at a time. The page sends a ShouldIShowMiniPlayer message and resizes its mini player row when
 * show or hide messages arrive, and it forwards appearing and disappearing to the view model.
 */
using ApiSDK;
using ApiSDK.Tracker;
using NorveLix.Models;
using NorveLix.ViewModels;
using NorveLix.ViewModels.Tracker;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Tracker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackerEditMOCProfilePage : ContentPage
    {
        public TrackerEditMOCProfileViewModel ViewModel = new TrackerEditMOCProfileViewModel();
        /// <summary>
        /// The combos that dropDownOpened closes; a combo left out of this list stays open when
        /// another one opens.
        /// </summary>
        List<Syncfusion.XForms.ComboBox.SfComboBox> comboBoxes = new List<Syncfusion.XForms.ComboBox.SfComboBox>();
        public TrackerEditMOCProfilePage()
        {
            InitializeComponent();
            ApplyBindings();
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Tracker_Edit_MOC");
            BindingContext = ViewModel;
            setUpSubscribers();
            setUpPublishers();
            comboBoxes.Add(SpecialityNameCombo);
            comboBoxes.Add(BoardCertifiedNameCombo);
            comboBoxes.Add(ABMSBoardCertfiedNameCombo);
            comboBoxes.Add(Speciality2NameCombo);
            comboBoxes.Add(BoardCertifiedName2Combo);
            SpecialityNameCombo.SelectionChanged += (s, e) =>
            {
                // The cast expects e.Value to be a RegistrationSpecialy, and the comparison is by
                // name. Reselecting the saved specialty does not enable save, but nothing here
                // disables it again once it is enabled.
                if(((RegistrationSpecialy)e.Value).SpecialtyName != ViewModel.TrackerMoc.Specialty)
                {
                    ViewModel.EnableSaveBtn();
                }
            };
            BoardCertifiedNameCombo.SelectionChanged += (s, e) =>
            {
                // "Yes" maps to true and any other value maps to false before the comparison with
                // the stored flag; for example, picking "No" while SpecialtyCertified is true
                // enables save.
                if (((string)e.Value == "Yes" ? true : false) != ViewModel.TrackerMoc.SpecialtyCertified)
                {
                    ViewModel.EnableSaveBtn();
                }
            };
            ABMSBoardCertfiedNameCombo.SelectionChanged += (s, e) =>
            {
                // Boards are compared by Name against the stored BoardCertified string.
                if (((BoardItem)e.Value).Name != ViewModel.TrackerMoc.BoardCertified)
                {
                    ViewModel.EnableSaveBtn();
                }
            };
            Speciality2NameCombo.SelectionChanged += (s, e) =>
            {
                if (((RegistrationSpecialy)e.Value).SpecialtyName != ViewModel.TrackerMoc.Specialty2)
                {
                    ViewModel.EnableSaveBtn();
                }
            };
            BoardCertifiedName2Combo.SelectionChanged += (s, e) =>
            {
                if (((string)e.Value == "Yes" ? true : false) != ViewModel.TrackerMoc.SpecialtyCertified2)
                {
                    ViewModel.EnableSaveBtn();
                }
            };
        }

        private void dropDownOpened(object sender, EventArgs e)
        {

            for (int i = 0; i < comboBoxes.Count; i++)
            {
                var temp = comboBoxes[i];
                // A reference comparison, so the combo that just opened stays open and every other
                // combo in the list closes.
                if (temp != sender)
                {
                    temp.IsDropDownOpen = false;
                }
            }
        }
        private void setUpPublishers()
        {
            // Sends true with this page as the sender, using the ContentPage type that listeners
            // subscribe with.
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }

        private void setUpSubscribers()
        {
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                showMiniPlayer();
            });
            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                hideMiniPlayer();
            });
        }

        private void hideMiniPlayer()
        {
            // A height of 0 collapses the row without removing it; showMiniPlayer restores it to
            // 44.
            miniplayertrcker.HeightRequest = 0;
        }

        private void showMiniPlayer()
        {
            miniplayertrcker.HeightRequest = 44;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.ViewAppearing();
        }
        protected override void OnDisappearing()
        {
            // The view model is notified before the base class runs its own disappearing logic.
            ViewModel.ViewDisappearing();
            base.OnDisappearing();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Clearing the reporting date always counts as a change, even when the date was
            // already empty.
            ViewModel.SelectSpecialtyBoardReportingDateString = string.Empty;
            ViewModel.EnableSaveBtn();
        }
    }
}
