/*
 * Shows a forgot-password page whose call-us text is built from two support phone numbers in
 * string resources, then uses Shell navigation to open the support page or return to login.
 */
using NorveLix.Services.Resource;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPassWordPage : ContentPage
    {
        public ForgotPassWordPage()
        {
            InitializeComponent();
            var NumberUSC = ResourceService.GetString("ContactSupportNumberUSAndCanadaSelection");
            var NumberInt = ResourceService.GetString("ContactSupportNumberInternationalSelection");
            // C# concatenation treats a null resource lookup as empty text, so a missing number
            // leaves a gap in the sentence.
            CallUsContent.Text = "Please call us at " + NumberUSC + " or " + NumberInt + " to speak to one of our customer representatives.";
        }

        /// <summary>
        /// Opens the login side's support page: email, call and feedback.
        /// </summary>
        private async void FurtherAssistance_Tapped(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(ContactSupportPage));
        }

        private async void SfButton_Clicked(object sender, EventArgs e)
        {
            // The leading "//" makes this an absolute Shell route, which resets navigation to
            // login instead of pushing onto the stack.
            await Shell.Current.GoToAsync("//login");
        }
    }
}
