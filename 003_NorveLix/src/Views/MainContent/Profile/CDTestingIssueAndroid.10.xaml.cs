/*
 * Xamarin.Forms page whose code-behind only loads its XAML layout, which the XamlCompilation
 * attribute compiles at build time; it holds no state of its own.
 */
using System.Net.Http;
using ApiSDK.Sdk.Services;
using NorveLix.Constants;
using NorveLix.Models.MainContent.Profile;
using NorveLix.Report;
using NorveLix.Services.MainContent.Profile;
using NorveLix.ViewModel.MainContent;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssueAndroid : ContentPage
    {
        public CDTestingIssueAndroid()
        {
            // Builds the controls declared in the paired XAML; any element named there can be used
            // only after this call.
            InitializeComponent();
        }
    }
}
