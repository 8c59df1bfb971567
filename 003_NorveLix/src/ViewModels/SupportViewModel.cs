/*
 * Exposes one command, Feedback_Clicked, that navigates the shell to the SendFeedbackPage route;
 * the command parameter reaches SendFeedback but is not used.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace NorveLix.ViewModels
{
    public class SupportViewModel : BaseViewModel
    {
        public SupportViewModel()
        {
            // Feedback
            Feedback_Clicked = new Command(async (obj) => { await SendFeedback(obj);  });
        }

        async Task SendFeedback(object obj)
        {
            await Shell.Current.GoToAsync($"SendFeedbackPage");
        }

        public Command Feedback_Clicked { get; }
 
    }
}
