using ApiSDK;
using ApiSDK.Models.Integration.Identity.Tablet;
using NorveLix.ViewModels.Profile;
using HtmlLabel.Forms.Plugin;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
    }
}
