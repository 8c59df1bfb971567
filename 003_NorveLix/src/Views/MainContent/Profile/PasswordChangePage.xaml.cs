using System.CodeDom.Compiler;
using NorveLix.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordChangePage : ContentPage
    {
        public PasswordChangeViewModel ViewModel;

        public PasswordChangePage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which sets the view model declared in XAML; that
            // instance is the one the bindings use.
            ViewModel = (PasswordChangeViewModel)BindingContext;
        }

        /// <summary>
        /// All three password entries share this handler.
        /// </summary>
        private void CurrentPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.EnableSaveBtn();
        }
    }
}
