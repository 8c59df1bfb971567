/*
 * Caches the signed-in user's profile and non-CME product access details from the mobile API on
 * one shared instance, each for up to three hours. Profile reads also refetch whenever _isupdated
 * is set. The flag starts true and is set again by saving the profile and by the opt-out and
 * membership calls, so the next GetProfileAsync goes back to the server. A "LogOut" message clears
 * both caches. Contact details and specialty are derived from the cached profile.
 */
using ApiSDK;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Utils
{
    public class ProfileManager
    {
        private static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();

        private static ProfileManager _instance = null;

        public Profile UserProfile
        {
            get
            {
                return _userprofile;
            }
            set
            {
                _userprofile = value;
            }
        }
        public NonCmeProductAccessDetails UserNonCmeProductAccessDetails
        {
            get
            {
                return _usernonCmeProductAccessDetails;
            }
            set
            {
                _usernonCmeProductAccessDetails = value;
            }
        }
        private readonly TimeSpan CacheTimeSpan = new TimeSpan(3, 0, 0);
        private Profile _userprofile;
        private NonCmeProductAccessDetails _usernonCmeProductAccessDetails;
        private bool _isupdated = true;
        private long _profileLastFetchedtimeStamp =  new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
        private long _nonCmeProductAccessLastFetchedtimeStamp =  new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
        private ProfileManager()
        {
            setupSubscribers();

        }
        private void setupSubscribers()
        {
            MessagingCenter.Subscribe<ContentPage>(this, "LogOut", (sender) =>
            {
                Instance._isupdated = true;
                Instance.UserProfile = null;
                Instance.UserNonCmeProductAccessDetails = null;
            });
        }
        public static ProfileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProfileManager();
                    return _instance;
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns an empty ContactInformation rather than null when no profile is available.
        /// </summary>
        public async Task<ContactInformation> GetContactInformationAsync()
        {
            var profile = await GetProfileAsync();
            if (profile == null)
            {
                return new ContactInformation();
            }
            return new ContactInformation
            {
                Firstname = profile.Firstname,
                Lastname = profile.Lastname,
                Address = profile.Address,
                Address2 = profile.Address2,
                City = profile.City,
                Country = profile.Country,
                County = profile.County,
                Credentials = profile.Credentials,
                Email = profile.Email,
                MiddleInitial = profile.MiddleInitial,
                Phone = profile.Phone,
                Salutation = profile.Salutation,
                State = profile.State,
                Zip = profile.Zip,
            };
        }
        public async Task<Profile> GetProfileAsync()
        {
            // Fetches when nothing is cached, when a save or membership call has flagged a change,
            // or when more than 10800 seconds have passed since the last profile fetch.
            if (UserProfile == null || _isupdated ||isCacheTimeElapsed(_profileLastFetchedtimeStamp))
            {
                UserProfile = await _mobileApi.GetProfile();
                _isupdated = false;
                _profileLastFetchedtimeStamp = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();
                return UserProfile;
            }
            else
            {
                _isupdated = false;
                return await Task.FromResult(UserProfile);
            }
        }

        public async Task<string> GetUserProfileSpecialty()
        {
            var profile = await GetProfileAsync();
            if (profile == null)
            {
                // With no profile this returns an empty string; otherwise the profile's Specialty
                // is returned as is.
                return string.Empty;
            }
            return profile.Specialty;
        }
        public async Task<HttpResponseMessage> SaveProfileDetails(UpdateProfileRequest ProfileInfo)
        {
            // Flagged before the request, so the next profile read refetches whether or not the
            // save succeeds.
            _isupdated = true;
            return await _mobileApi.SaveProfileInformation(ProfileInfo);
        }
        public async Task<NonCmeProductAccessDetails> GetNonCmeProductAccessDetailsAsync()
        {
            // Unlike the profile, these details ignore _isupdated. They are refetched only when
            // missing or older than three hours.
            if (UserNonCmeProductAccessDetails == null || isCacheTimeElapsed(_nonCmeProductAccessLastFetchedtimeStamp))
            {
                UserNonCmeProductAccessDetails = await _mobileApi.GetUserNonCMEAccessDetails();
                _nonCmeProductAccessLastFetchedtimeStamp = new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds();

                return UserNonCmeProductAccessDetails;
            }
            else
            {
                return await Task.FromResult(UserNonCmeProductAccessDetails);
            }
        }

        private bool isCacheTimeElapsed(long cachebeginTimeStamp)
        {
            try
            {
                // Example: a difference of exactly 10800 seconds still counts as fresh, and 10801
                // counts as elapsed.
                if (new DateTimeOffset(DateTime.UtcNow).ToUnixTimeSeconds() - cachebeginTimeStamp > CacheTimeSpan.TotalSeconds)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                UtilityExtension.AnalyticsLogError(ex, "Error evaluating if cache elapsed");
                // A failure in the check counts as not elapsed, so cached data keeps being served.
                return false;
            }
        }
        /// <summary>
        /// Tracks an analytics event, flags the profile for refetch, and returns the Content flag
        /// of the API response.
        /// </summary>
        public async Task<bool> UpdateCustomerCDOptOut(bool isCDOptOut)
        {
            Analytics.TrackEvent("Profile_CD_OptOut", new Dictionary<string, string>
            {
                { "UserId", UserAttributes.Instance.CustId },
                {"AppVersion", VersionTracking.CurrentVersion }
            });
            _isupdated = true;

            if ((await _mobileApi.CustomerCDOptout(isCDOptOut)).Content)
            {
                return true;
            }
            return false;
        }
        public async Task<bool> GetCustomerMembership()
        {
            Analytics.TrackEvent("Profile_CD_OptOut_Get", new Dictionary<string, string>
            {
                { "UserId", UserAttributes.Instance.CustId },
                {"AppVersion", VersionTracking.CurrentVersion }
            });
            _isupdated = true;

            var response = await _mobileApi.ISCustomerCDMember();
            // True only for a non-null, successful response whose Content is true; anything else
            // gives false.
            if (response != null && response.IsSuccessStatusCode && response.Content)
            {
                return true;
            }
            return false;
        }
    }
}
