/*
 * Posts the page's feedback text as JSON to a server endpoint and reports the outcome in an alert.
 * The click handler hands the text to an async method, which builds the URL, sends a POST through
 * RestSharp, saves the client's cookie container into the static ADFcookie.Rescookie, then clears
 * IsBusy and shows a success or error alert.
 */
using System;
using NorveLix.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SendFeedbackPage : ContentPage
    {
        public SendFeedbackPage()
        {
            InitializeComponent();
        }
        void postfeedback_clicked(object sender, System.EventArgs e)
        {

            // Postfeedback is async void and not awaited, so the handler returns before the
            // request finishes.
            Postfeedback(Sendfeddbackcontent.Text);

        }
        private async void Postfeedback(string content)
        {
            IsBusy = true;
            // A set NORVELIX_API_URL overrides Constants.EnvironmentUrl; a base "X" yields
            // "X/services/feedback".
            var path = (Environment.GetEnvironmentVariable("NORVELIX_API_URL") ?? Constants.EnvironmentUrl) + "/services/feedback";
            var client = new RestSharp.RestClient(path) { Timeout = 10000, CookieContainer = new System.Net.CookieContainer() };

            var request = new RestSharp.RestRequest(RestSharp.Method.POST);

            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("ApiVersion", "v1.3");
            request.AddHeader("Cookie", "YOUR_SESSION_COOKIE");
            // Body is one object with a "value" property, e.g. {"value":"Great app"}.
            request.AddParameter("application/json; charset=utf-8", JsonConvert.SerializeObject(new { value = content }), RestSharp.ParameterType.RequestBody);

            RestSharp.IRestResponse response = await client.ExecuteAsync(request);
            // Runs before the success check, so cookies are stored after failed responses too.
            ADFcookie.Rescookie = client.CookieContainer;
            if (response.IsSuccessful)
            {
                IsBusy = false;
                DisplayAlert("Success", "Feedback sent successfully to the support team", "Ok");

            }
            else
            {
                IsBusy = false;
                DisplayAlert("Error", "Something went wrong", "Ok");
            }

        }
    }
}
