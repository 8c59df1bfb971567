/*
 * Adds to the CDTestingIssueAndroid page a mobile API client taken from the app's service
 * provider.
 */
using ApiSDK;
using NorveLix.Models;
using NorveLix.Services;
using Syncfusion.ListView.XForms;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        /// <summary>
        /// Static, so it is resolved once and shared by every instance of the page.
        /// </summary>
        private static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();
    }
}
