/*
 * Backs a transcript screen. GetSpecialtiesAndUserName first checks whether credit tracker and
 * transcript access is disabled. If it is not, it fills the specialty list, the user's email and
 * the address flag, then reports the outcome through the TrackerCallBack passed in. GetProfile is
 * a lighter path that only refreshes the email. GetTranscripts downloads the transcript for a
 * specialty and date range and returns it as an in-memory stream. The page reads
 * SpecialtyCollection and UserName after the callback fires, because those two properties raise no
 * change notification.
 */
using ApiSDK;
using NorveLix.Enums;
using NorveLix.Resources;
using NorveLix.Utils;
using Refit;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static NorveLix.ViewModels.TrackerViewModel;

namespace NorveLix.ViewModels
{
    public class TranscriptViewModel : BaseViewModel
    {
        /// <summary>
        /// Only GetSpecialtiesAndUserName fills this. It becomes null when the API returns no
        /// specialties, and that makes the method report failure.
        /// </summary>
        ObservableCollection<SpecialtyDetail> specialtyCollection;

        string userName;
        bool hasAddress;
        bool _isTranscriptVisible;
        public ObservableCollection<SpecialtyDetail> SpecialtyCollection
        {
            get { return specialtyCollection; }
            set { specialtyCollection = value; }
        }
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        public bool HasAddress
        {
            get { return hasAddress; }
            set
            {
                hasAddress = value;
                OnPropertyChanged(nameof(HasAddress));
            }
        }

        public bool IsTranscriptVisible
        {
            get { return _isTranscriptVisible; }
            set
            {
                _isTranscriptVisible = value;
                OnPropertyChanged(nameof(IsTranscriptVisible));
            }
        }

        string _nonCMEAccessText = string.Empty;
        public string NonCMEAccessText
        {
            get { return _nonCMEAccessText; }
            set
            {
                _nonCMEAccessText = value;
                OnPropertyChanged(nameof(NonCMEAccessText));
            }
        }

        public ICommand GoBackCommand { get; protected set; }

        public TranscriptViewModel()
        {
            // The ".." route moves one level back in the Shell navigation stack with animation.
            // The command parameter is ignored.
            GoBackCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("..", true);
            });
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and the callback is the only completion
        /// signal. The callback gets false when access is disabled or when the specialties or
        /// profile are missing, and true only when both loaded. If an exception is thrown, the
        /// callback is never invoked and only an error alert appears.
        /// </summary>
        public async void GetSpecialtiesAndUserName(TrackerCallBack trackerCB)
        {
            try
            {
                NonCmeProductAccessDetails noncmeAccess = await ProfileManager.Instance.GetNonCmeProductAccessDetailsAsync();

                if (noncmeAccess.IsCreditTrackerAndTranscriptDisabled == true)
                {
                    IsTranscriptVisible = false;
                    NonCMEAccessText = noncmeAccess.MobileTranscriptNonCmeDisplaytext;
                    // This reports false even though the access check succeeded, so the page shows
                    // NonCMEAccessText instead of transcript data.
                    trackerCB.Invoke(this, false);
                }
                else
                {
                    IsTranscriptVisible = true;
                    NonCMEAccessText = string.Empty;
                    var specialties = await _mobileApi.GetAllSpecialties();
                    specialtyCollection = specialties != null ? specialties.ToObservableCollection() : null;
                    var profileData = await ProfileManager.Instance.GetProfileAsync();
                    // With no profile, userName and HasAddress keep whatever values they held
                    // before this call.
                    if (profileData != null)
                    {
                        userName = profileData.Email;
                        HasAddress = ValidateAddress(profileData);
                    }

                    if (specialtyCollection != null && profileData != null)
                    {
                        trackerCB.Invoke(this, true);
                    }
                    else
                    {
                        trackerCB.Invoke(this, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while getting the speciality and username info from transcript page.");
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
            }
        }

        /// <summary>
        /// Unlike GetSpecialtiesAndUserName, this calls the mobile API's Profile endpoint directly
        /// and leaves HasAddress and the specialties untouched. The callback is skipped when an
        /// exception occurs.
        /// </summary>
        public async void GetProfile(TrackerCallBack trackerCB)
        {
            try
            {
                var profile = await _mobileApi.Profile();
                if (profile != null)
                {
                    userName = profile.Email;
                    trackerCB.Invoke(this, true);
                }
                else
                    trackerCB.Invoke(this, false);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while getting Profile detils.");
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
            }
        }

        /// <summary>
        /// Returns null both for a non-OK status and for any exception, so callers cannot tell the
        /// two apart. A returned stream belongs to the caller, who must dispose it.
        /// </summary>
        public async Task<MemoryStream> GetTranscripts(Guid? specialtyGuid, DateTime startDate, DateTime endDate)
        {
            try
            {
                bool isPrisaNexClinicalPulseApp = AppManager.Instance.IsPrisaNexClinicalPulseApp;
                // The app name stays empty unless this is the PrisaNex clinical pulse app, in
                // which case the LCP enum name is sent.
                string appName = string.Empty;
                if (isPrisaNexClinicalPulseApp)
                {
                    appName = AppName.LCP.ToString();
                }
                ApiResponse<Stream> apiResponse = await _mobileApi.Transcript(specialtyGuid, startDate, endDate, appName);
                if (apiResponse != null && apiResponse.StatusCode == HttpStatusCode.OK)
                {
                    MemoryStream memoryStream = new MemoryStream();
                    // Buffering the body into a MemoryStream gives the caller a seekable stream,
                    // which is what allows the rewind below.
                    apiResponse.Content.CopyTo(memoryStream);
                    // Rewound so the viewer reads the document from its start.
                    memoryStream.Position = 0;
                    return memoryStream;
                }
                return null;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while downloading the  trasncript.");
                return null;
            }
        }

        public Command btn_Download_Transcript_Clicked { get; }

        private async Task ClickDownoadTranscript(object obj)
        {
            await Shell.Current.GoToAsync("TrackerAddOtherCreditsPage");

        }

        void SaveFileStream(string path, Stream stream)
        {
            FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
            stream.CopyTo(fs);
            fs.Dispose();
        }
        public delegate void TranscriptCallBack(object sender, bool success);

        /// <summary>
        /// True only when Address, City, Zip and State are all non-empty. For example, a profile
        /// with an empty Zip yields false even if the other three are set. A null profile is not
        /// handled here, so the caller checks for it first.
        /// </summary>
        private bool ValidateAddress(Profile profile)
        {
            if (string.IsNullOrEmpty(profile.Address) || string.IsNullOrEmpty(profile.City) ||
                string.IsNullOrEmpty(profile.Zip) || string.IsNullOrEmpty(profile.State))
            {
                return false;
            }

            return true;
        }


    }
}
