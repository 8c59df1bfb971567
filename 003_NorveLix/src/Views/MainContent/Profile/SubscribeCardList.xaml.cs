using NorveLix.Models;
using NorveLix.Models.Response;
using NorveLix.Services;
using NorveLix.Views.Subscribe;
using DigestMembership.SharedProject.Models;
using DigestMembership.SharedProject.Tools;
using DigestMembership.SharedProject.ViewModels.Profile;
using DigestMembership.SharedProject.ViewModels.Subscribe;
using DigestMembership.SharedProject.Views.Shared;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssueAndroid : ContentPage
    {
    }
}
