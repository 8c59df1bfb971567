/*
 * Wraps three playlist calls on _mobileApi for the discoverability feature: adding a playlist,
 * listing existing names, and removing one by name. Each method catches its own exceptions and
 * reports the outcome through a short alert, so callers get a PlaylistResult, a list or a bool
 * rather than an exception. The two write methods share shortAlertDelay and
 * activityIndicatorDelay, and on iOS they wait for the product of the two after the alert.
 */
using ApiSDK.Playlists.Requests;
using NorveLix.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using NorveLix.Utils;
using NorveLix.Resources;
using Xamarin.Forms;
using System.Collections.Generic;
using ApiSDK.Playlists.Responses;
using Newtonsoft.Json;
using Microsoft.AppCenter.Analytics;
using System.Net;
using ApiSDK;
using Refit;

namespace NorveLix.ViewModels.Discoverability
{
    public class DiscoverabilityPlaylistViewModel : BaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Passed to Utility.ShortAlert and also multiplied by activityIndicatorDelay, so changing
        /// it changes both the alert call and the iOS wait.
        /// </summary>
        private int shortAlertDelay = 2;
        /// <summary>
        /// With shortAlertDelay at 2, the iOS wait is 2 × 1200 = 2400 ms.
        /// </summary>
        private int activityIndicatorDelay = 1200;
        public DiscoverabilityPlaylistViewModel()
        {
        }

        #endregion

        #region Discoverability Playlist Methods

        /// <summary>
        /// Success means any 2xx status, and only then does the result carry a message with Success
        /// true. Every failure path returns Success false with an empty Message, so the reason
        /// reaches the user only through the alert.
        /// </summary>
        public async Task<PlaylistResult> AddDiscoverabilityPlaylist(DiscoverabilityRequest discreq)
        {

            try
            {
                var response = await _mobileApi.AddDiscoverabilityPlaylist(discreq);
                if (response.IsSuccessStatusCode)
                {
                    await Utility.ShortAlert("Added playlist successful.", shortAlertDelay);

                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        // The wait comes after the alert is awaited and before the refresh message
                        // is sent, so on iOS subscribers are notified 2400 ms later than on other
                        // platforms.
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }

                    // Sent only on the success path, with this view model as the sender.
                    MessagingCenter.Send(this, Constants.kRefreshPlaylist);

                    Analytics.TrackEvent("Search_Discoverability_Playlist_Added");
                    return new PlaylistResult() { Message = "Added playlist successful.", Success = true };
                }

                else
                {
                    await Utility.ShortAlert("Unable to add discoverablity playlist.");
                    return new PlaylistResult() { Message = "", Success = false };
                }

            }
            catch (ApiException ex1)
            {
                // Refit's ApiException carries the server's error body, and its Message is shown
                // to the user. If the body is empty or not JSON, a generic message is shown
                // instead.
                PlaylistResult errorResult = null;
                try
                {
                    if (!string.IsNullOrWhiteSpace(ex1.Content))
                        errorResult = JsonConvert.DeserializeObject<PlaylistResult>(ex1.Content);
                }
                catch (JsonException)
                {
                }
                await Utility.ShortAlert(errorResult?.Message ?? "Unable to add discoverablity playlist.");
                return new PlaylistResult() { Message = "", Success = false };
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert("Unable to add discoverablity playlist.");
                ex.AnalyticsLogError("Error while archiving Playlist");
                return new PlaylistResult() { Message = "", Success = false };
            }
        }

        /// <summary>
        /// Names are lowercased, so a caller checking for a duplicate must lowercase its own
        /// candidate too. On any exception the error is logged and the list is returned as built so
        /// far. When the request itself fails, that list is empty, so an empty result looks the
        /// same as having no playlists.
        /// </summary>
        public async Task<List<string>> GetDiscoverabilityPlaylists()
        {
            List<string> lst = new List<string>();
            try
            {
                var responses = await _mobileApi.GetDiscoverabilityPlaylists();
                foreach (var res in responses)
                {
#pragma warning disable CA1308 // Normalize strings to uppercase
                    lst.Add(res.Name.ToLower());
#pragma warning restore CA1308 // Normalize strings to uppercase
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while editing Playlist");
            }


            return lst;
        }

        /// <summary>
        /// Only HTTP 200 counts as success; any other status, including 204, takes the false branch
        /// and shows the generic alert. Both status branches wait on iOS after the alert, but the
        /// exception path does not.
        /// </summary>
        public async Task<bool> RemoveDiscoverablityPlaylist(string playlistname)
        {

            try
            {
                var response = await _mobileApi.RemoveDiscoverablityPlaylist(playlistname);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Analytics.TrackEvent("Search_Discoverability_Playlist_Removed");
                    await Utility.ShortAlert(AppResource.SystemDeletedSuccessfully, shortAlertDelay);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }

                    return true;
                }

                else
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage, shortAlertDelay);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {

                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while editing Playlist");
                return false;
            }
        }




        #endregion
    }
}
