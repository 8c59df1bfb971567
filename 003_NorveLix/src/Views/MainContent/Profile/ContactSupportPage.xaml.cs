/*
 * Shows a support contact page with three actions: go back, compose an email to a support address,
 * or dial one of two support numbers picked from an action sheet. Addresses, subjects, numbers and
 * menu labels are read from ResourceService by key. Completed actions are recorded as analytics
 * events. Email failures are logged, while an unsupported dialer is ignored.
 */
using NorveLix.Services.Resource;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class ContactSupportPage : ContentPage
    {
        public ContactSupportPage()
        {
            InitializeComponent();
        }

        async void GobackButton_Clicked(object sender, EventArgs e)
        {
            // The ".." route makes Shell pop one level back in its navigation stack.
            await Shell.Current.GoToAsync("..");
        }

        async void Click_EmailUs(System.Object sender, System.EventArgs e)
        {
            var contactSupportEmail = ResourceService.GetString("ContactSupportEmail");
            var supportEmailSubject = ResourceService.GetString("SupportEmailSubject");
            List<string> recipients = new List<string>();
            recipients.Add(contactSupportEmail);
            // The body is left empty and the recipient list holds only the single configured
            // support address.
            await SendEmail(supportEmailSubject, "", recipients);
        }

        public async Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients
                };
                await Email.ComposeAsync(message);
                // This event is recorded only when ComposeAsync returns without throwing.
                Analytics.TrackEvent("Login_Support_Email Us");
            }
            catch (FeatureNotSupportedException ex)
            {
                // This catch must stay ahead of the general Exception catch, or it would never be
                // reached.
                ex.AnalyticsLogError("Error while sending mail. Seems sending email not supported.");
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while sending mail.");
            }
        }

        async void Click_CallUs(System.Object sender, System.EventArgs e)
        {
            var contactSupportNumberUSAndCananda = ResourceService.GetString("ContactSupportNumberUSAndCanada");
            var contactSupportNumberInternational = ResourceService.GetString("ContactSupportNumberInternational");
            var contactSupportNumberUSAndCanandaSelection = ResourceService.GetString("ContactSupportNumberUSAndCanadaSelection");
            var contactSupportNumberInternationalSelection = ResourceService.GetString("ContactSupportNumberInternationalSelection");

            // The result is the label of the tapped button. Cancel or dismissal yields a value
            // that matches neither selection label, so nothing is dialed or tracked.
            string action = await DisplayActionSheet("CUSTOMER SERVICE", "Cancel", null, contactSupportNumberUSAndCanandaSelection, contactSupportNumberInternationalSelection);

            try
            {
                if (action == contactSupportNumberUSAndCanandaSelection)
                {
                    // Only parentheses, hyphens and spaces are removed, so "(800) 555-1234"
                    // becomes "8005551234". Other characters such as "+" are kept.
                    PhoneDialer.Open(contactSupportNumberUSAndCananda.
                        Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", ""));
                    Analytics.TrackEvent("Login_Support_Call Us US & Canada");
                }
                else if (action == contactSupportNumberInternationalSelection)
                {
                    PhoneDialer.Open(contactSupportNumberInternational.
                        Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", ""));
                    Analytics.TrackEvent("Login_Support_Call Us International");
                }
            }
            catch (FeatureNotSupportedException)
            {
                // The device cannot place calls, so nothing is dialed or tracked.
            }
        }

    }
}
