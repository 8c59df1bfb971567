/*
 * Backs the support screen with four commands: go back, compose a support email, and open the FAQ
 * or quick-guide pages through Shell routes named after their page classes. Each successful action
 * except going back records an analytics event. Only the email command catches errors; it shows a
 * short alert and logs them.
 */
using NorveLix.Resources;
using NorveLix.Services.Resource;
using NorveLix.Utils;
using NorveLix.Views.MainContent.Profile;
using NorveLix.Views.MainContent.QuickGuide;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Account
{
	public class SupportPageViewModel : BaseViewModel
	{
        public ICommand GoBackCommand { get; protected set; }
        public ICommand EmailUsClickedCommand { get; protected set; }
        public ICommand FrequentlyAskedQueClickedCommand { get; protected set; }
        public ICommand QuickGuideClickedCommand { get; protected set; }


        public SupportPageViewModel()
		{
            GoBackCommand = new Command(async parameter => await Shell.Current.GoToAsync(".."));

            EmailUsClickedCommand = new Command(async parameter =>
            {
                try
                {
                    // The subject and recipient come from string resources, so the address is
                    // changed there rather than in code. The body is left empty for the user to
                    // fill in.
                    var subject = ResourceService.GetString("SupportEmailSubject");
                    var receipients = new List<string>();
                    receipients.Add(ResourceService.GetString("ContactSupportEmail"));
                    await Email.ComposeAsync(new EmailMessage
                    {
                        Subject = subject,
                        Body = "",
                        To = receipients
                    });
                    // This event is tracked only after ComposeAsync returns without throwing, so a
                    // failure handled in the catch is not counted.
                    Analytics.TrackEvent("Profile_Support_Email Us");
                }
                catch(Exception ex)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    ex.AnalyticsLogError("Error when Email Us clicked.");
                }
                
            });

            FrequentlyAskedQueClickedCommand = new Command(async parameter =>
               {

                   // The route is the page class name, and Shell can navigate to it only if that
                   // name is registered as a route.
                   await Shell.Current.GoToAsync($"{nameof(FrequentyAskedQuePage)}");
                   Analytics.TrackEvent("Profile_Support_FAQs");


               });
            QuickGuideClickedCommand = new Command(async parameter =>
               {

                   await Shell.Current.GoToAsync($"{nameof(QuickGuidePage)}");
                   Analytics.TrackEvent("Profile_Support_QuickGuide");

               });
		}



		public void ViewAppearing()
		{

		}
		public void ViewDisappearing()
		{

		}

	}

}
