/*
 * Code-behind for a Xamarin.Forms page that only builds its XAML-defined layout when constructed.
 */
using NorveLix.ViewModels.MainContent.Profile;
using NorveLix.Views.Navigation;
using ApiSDK;
using ApiSDK.Helpers;
using ApiSDK.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingIssuePage : ContentPage
    {
        #region Constructors

        public CDTestingIssuePage ()
		{
			// Creates the controls declared in the compiled XAML, so any code using them must run
			// after this call.
			InitializeComponent ();
        }

        #endregion
    }
}
