/*
 * Lets a user pick a specialty and a date range, then fetches a transcript PDF and opens it in a
 * modal viewer. The constructor binds a TranscriptViewModel and starts a background check of
 * non-CME product access, which sets the view model's visibility flag and message text. It also
 * wires the picker OK handlers and asks the view model for specialties and the user name; that
 * callback fills the combo box and the default date entries. Dates are kept as MM-dd-yyyy text,
 * which the download handler parses back before calling GetTranscripts. MessagingCenter messages
 * change the mini player's height.
 */
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Pickers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NorveLix.Resources;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Tracker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackerTranscriptPage : ContentPage
    {
        /// <summary>
        /// Sorted specialties with a leading "ALL" entry; SfButton_Clicked looks up the selected
        /// name here, and the field stays null until LoadTranscriptData runs with success.
        /// </summary>
        ObservableCollection<ApiSDK.SpecialtyDetail> datasource;

        ViewModels.TranscriptViewModel ViewModel = new ViewModels.TranscriptViewModel();

        public TrackerTranscriptPage()
        {
            // Assigned before InitializeComponent, so bindings built from the XAML already resolve
            // against ViewModel.
            BindingContext = ViewModel;
            InitializeComponent();

            // Not awaited, so construction continues while the access check runs. When access is
            // disabled, the transcript is hidden and the returned text is shown instead.
            // Exceptions are only logged, and the loading page is hidden on every path.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await NorveLix.Utils.Utility.ShowLoadingPage();
                try
                {
                    var result = await NorveLix.Utils.ProfileManager.Instance.GetNonCmeProductAccessDetailsAsync();
                    if (result.IsCreditTrackerAndTranscriptDisabled)
                    {
                        ViewModel.IsTranscriptVisible = false;
                        ViewModel.NonCMEAccessText = result.MobileTranscriptNonCmeDisplaytext;
                        await NorveLix.Utils.Utility.HideLoadingPage();
                        return;
                    }
                    ViewModel.IsTranscriptVisible = true;
                    ViewModel.NonCMEAccessText = string.Empty;
                }
                catch (Exception ex)
                {
                    NorveLix.Utils.UtilityExtension.AnalyticsLogError(ex, "Error initializing tracker transcript page");
                }
                await NorveLix.Utils.Utility.HideLoadingPage();
            });

            setUpSubscribers();
            setUpPublishers();

            var textInputLayout = new Syncfusion.XForms.TextInputLayout.SfTextInputLayout();
            textInputLayout.Hint = "Date";

            Entry entry = new Entry();
            textInputLayout.InputView = entry;

            startDateDatepicker.OkButtonClicked += StartDateDatePicker_Clicked;
            endDateDatepicker.OkButtonClicked += EndDateDatePicker_Clicked;

            // The callback's success flag decides whether the combo box, user name and dates are
            // filled; on failure they stay empty.
            ViewModel.GetSpecialtiesAndUserName((result, success) =>
            {
                LoadTranscriptData(success);
            });

            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                await NorveLix.Utils.Utility.HideLoadingPage();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void setUpPublishers()
        {
            // Sent after setUpSubscribers, so this page is already listening for ShowMiniPlayer
            // and HideMiniPlayer when the request goes out.
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }

        private void setUpSubscribers()
        {
            // A height of 44 shows the mini player strip; HideMiniPlayer collapses it to 0.
            MessagingCenter.Subscribe<ViewModels.AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                miniplayertrcker.HeightRequest = 44;
            });

            MessagingCenter.Subscribe<Models.MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                miniplayertrcker.HeightRequest = 0;
            });
        }

        private void LoadTranscriptData(bool isSuccess)
        {
            if (isSuccess)
            {
                lblUserName.Text = ViewModel.UserName;

                // Only the name is set, so choosing ALL sends whatever default SpecialtyGuid has.
                ApiSDK.SpecialtyDetail allItem = new ApiSDK.SpecialtyDetail { SpecialtyName = "ALL" };

                List<ApiSDK.SpecialtyDetail> sortSpecialties = ViewModel.SpecialtyCollection.OrderBy(o => o.SpecialtyName).ToList();
                // The list is sorted by name and ALL is then put first, e.g. [Neurology,
                // Cardiology] becomes [ALL, Cardiology, Neurology]; the watermark therefore reads
                // "ALL".
                sortSpecialties.Insert(0, allItem);

                datasource = new ObservableCollection<ApiSDK.SpecialtyDetail>(sortSpecialties);

                cbSpecialties.DataSource = datasource;
                cbSpecialties.SelectedItem = allItem;
                cbSpecialties.DisplayMemberPath = "SpecialtyName";
                cbSpecialties.Watermark = datasource.FirstOrDefault().SpecialtyName;

                // The default range runs from the same day one year back to today. The format must
                // match the ParseExact pattern in SfButton_Clicked.
                StartDateEntry.Text = string.Format("{0:MM-dd-yyyy}", DateTime.Today.AddYears(-1));
                EndDateEntry.Text = string.Format("{0:MM-dd-yyyy}", DateTime.Today);
            }
        }

        private void StartDateDatePicker_Clicked(object sender, System.EventArgs e)
        {
            startDateDatepicker.IsOpen = true;
        }

        private void EndDateDatePicker_Clicked(object sender, System.EventArgs e)
        {
            endDateDatepicker.IsOpen = true;
        }

        private void StartDateDatePicker_Clicked(object sender, Syncfusion.XForms.Pickers.DateChangedEventArgs e)
        {
            StartDateEntry.Text = string.Format("{0:MM-dd-yyyy}", e.NewValue);
        }
        private void EndDateDatePicker_Clicked(object sender, Syncfusion.XForms.Pickers.DateChangedEventArgs e)
        {
            EndDateEntry.Text = string.Format("{0:MM-dd-yyyy}", e.NewValue);
        }

        private async void SfButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Free-trial users without an address get a message and no request is made.
                if (NorveLix.Utils.FreeTrial.Instance.IsFreeTrial && !ViewModel.HasAddress)
                {
                    await NorveLix.Utils.Utility.ShortAlert(AppResource.TrackerTranscriptNoAddressMessage, 4);
                    return;
                }

                if (!string.IsNullOrEmpty(StartDateEntry.Text) && !string.IsNullOrEmpty(EndDateEntry.Text))
                {
                    // The selected value is matched back to datasource by SpecialtyName; with
                    // duplicate names the first match wins, and a null result throws into the
                    // catch below.
                    var selectedSpecialty = cbSpecialties.SelectedValue?.ToString();

                    Guid? selectedSpecialtyGuid;

                    if (!string.IsNullOrEmpty(selectedSpecialty))
                    {
                        var selectedSpecialityModel = datasource.FirstOrDefault(x => x.SpecialtyName == selectedSpecialty);

                        selectedSpecialtyGuid = selectedSpecialityModel.SpecialtyGuid;
                    }
                    else
                    {
                        // With nothing selected, the first entry of the view model's unsorted
                        // collection is used, not the ALL entry.
                        selectedSpecialtyGuid = ViewModel.SpecialtyCollection.FirstOrDefault().SpecialtyGuid;
                    }

                    // Text that does not fit MM-dd-yyyy exactly throws a FormatException, which
                    // the catch reports as a generic error.
                    DateTime startDateConverted = DateTime.ParseExact(StartDateEntry.Text, "MM-dd-yyyy", System.Globalization.CultureInfo.CurrentCulture);
                    DateTime endDateConverted = DateTime.ParseExact(EndDateEntry.Text, "MM-dd-yyyy", System.Globalization.CultureInfo.CurrentCulture);

                    var pdfStream = await ViewModel.GetTranscripts(selectedSpecialtyGuid, startDateConverted, endDateConverted);

                    // A null stream means there is nothing to show. Otherwise the PDF opens
                    // modally without animation and an analytics event records the specialty and
                    // customer id, with nulls sent as empty strings.
                    if (pdfStream != null)
                    {
                        await Shell.Current.Navigation.PushModalAsync(new MainContent.Profile.CDTesting.PDFViewer(pdfStream, "Transcript", false), false);

                        Analytics.TrackEvent("Profile_Transcript_Download", new System.Collections.Generic.Dictionary<string, string> { { "Speciality", selectedSpecialty ?? "" }, { "UserId", NorveLix.Utils.UserAttributes.Instance.CustId ?? "" } });
                    }
                    else
                    {
                        await NorveLix.Utils.Utility.ShortAlert("No data to show");
                    }                  
                }
                else
                {
                    await NorveLix.Utils.Utility.ShortAlert("Please select start date & end date.");
                }
            }
            catch (Exception ex)
            {
                // Every failure in this handler shows the same generic message and is then logged.
                await NorveLix.Utils.Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);

                NorveLix.Utils.UtilityExtension.AnalyticsLogError(ex, "Error while showing transcript data.");
            }
        }
    }
}
