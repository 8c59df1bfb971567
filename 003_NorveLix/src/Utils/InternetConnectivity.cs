/*
 * Tracks whether the device has internet access. It turns platform connectivity changes into a
 * bindable IsConnected property, MessagingCenter back-online or offline messages, and short
 * alerts. Initialize must be called once to hook the platform event. After that, restored access
 * triggers SyncAPI, which pushes locally stored lecture bookmarks and statuses to the mobile API
 * on a background task. All state hangs off one lazily created object reached through Instance.
 */
using NorveLix.Resources;
using NorveLix.Services;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Utils
{
    public class InternetConnectivity : INotifyPropertyChanged
    {
        #region Private Fields
        /// <summary>
        /// Resolved from App.ServiceProvider when the type is first used, so the provider must
        /// already be built by then.
        /// </summary>
        private static readonly ApiSDK.IMobileApi _mobileApi = App.ServiceProvider.GetService<ApiSDK.IMobileApi>();
        private static InternetConnectivity _instance = null;
        /// <summary>
        /// Seeded from the network state at construction. The setter compares against this flag to
        /// decide whether to notify.
        /// </summary>
        private bool _isConnected = Connectivity.NetworkAccess == NetworkAccess.Internet;
        #endregion
        #region Constructors
        private InternetConnectivity()
        {
        }
        #endregion
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region EventHandlers
        /// <summary>
        /// On restore the alert is awaited before state changes, then what was stored offline is
        /// synced; on loss subscribers are told before the alert.
        /// </summary>
        static async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Only full internet access counts as connected. Every other NetworkAccess value, such
            // as Local or ConstrainedInternet, takes the offline branch.
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                await Utility.ShortAlert(AppResource.SystemInternetConnectionRestoredMessage);
                Instance.IsConnected = true;
                Instance.SyncAPI();
            }
            else
            {
                Instance.IsConnected = false;
                await Utility.ShortAlert(AppResource.SystemNoInternetMessage);
            }
        }
        #endregion
        #region Public Methods
        public static void Initialize()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        public static InternetConnectivity Instance
        {
            get
            {
                // Created on first access; every later call returns that same object.
                if (_instance == null)
                {
                    _instance = new InternetConnectivity();
                    return _instance;
                }
                else
                {
                    return _instance;
                }
            }
        }

        public bool IsConnected
        {
            // The getter reads the live platform state rather than _isConnected, so it can differ
            // from the last value assigned.
            get { return Connectivity.NetworkAccess == NetworkAccess.Internet; }
            set
            {
                // Messages and PropertyChanged fire only when the value differs from the stored
                // flag, so assigning the same value twice notifies once.
                if (_isConnected != value)
                {
                    _isConnected = value;
                    if (value)
                        MessagingCenter.Send<InternetConnectivity>(this, Constants.kSystemBackOnlineEvent);
                    else
                        MessagingCenter.Send<InternetConnectivity>(this, Constants.kSystemOfflineEvent);

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsConnected)));
                }
            }
        }

        public static void ResetAppNetworkStateOnResume()
        {
            // Rebroadcasts the current state taken from the live platform check, whatever the
            // stored flag holds. It raises no PropertyChanged.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                MessagingCenter.Send<InternetConnectivity>(_instance, Constants.kSystemBackOnlineEvent);
            else
                MessagingCenter.Send<InternetConnectivity>(_instance, Constants.kSystemOfflineEvent);
        }

        public void SyncAPI()
        {
            if (Instance.IsConnected)
            {
                // Runs on a thread-pool task that is not awaited, so SyncAPI returns before
                // syncing finishes.
                Task.Run(async () => {
                    try
                    {
                        var lecturesToSync = await App.Database.GetLectureAsyncToSync();
                        foreach (var lecture in lecturesToSync)
                        {

                            // For each lecture the bookmark is sent before the status. The local
                            // sync flag is reset only after both calls return.
                            await _mobileApi.SetBookmark(new ApiSDK.MyLibrary.BookmarkRequest()
                            {
                                Bookmark = lecture.Bookmark,
                                Lecture = lecture.LectureId
                            });
                            await _mobileApi.ChangeStatus(new ApiSDK.MyLibrary.ChangeStatusRequest()
                            {
                                Status = lecture.Status,
                                LectureId = lecture.LectureId
                            });
                            App.Database.ResetLectureSyncAsync(lecture.LectureId);

                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception ends the whole loop. Lectures already handled stay reset,
                        // and the rest wait for a later sync.
                        UtilityExtension.AnalyticsLogError(ex, "Error while syncing API Internet Connectivity.");
                    }
                });
            }
           
        }


        #endregion

    }

}
