/*
 * Shows one inbox message's title, date and formatted content, hands its id to the app database
 * when the page is built, and goes back to the previous Shell page when the button is clicked.
 */
using System;
using NorveLix.Models;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace NorveLix.Views.MainContent.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InboxDetailPage : Xamarin.Forms.ContentPage
    {
        public InboxDetailPage(MessageResult messageResult)
        {
            InitializeComponent();

            lblMsgTitle.Text = messageResult.TruncatedTitle;
            lblMsgDate.Text = messageResult.MessageDate;
            lblMsgContent.FormattedText = messageResult.MessageContent;

            // OpenMessage is async void, so the constructor returns before the database call
            // finishes and cannot await or catch its errors.
            OpenMessage(messageResult);
        }

        public async void OpenMessage(MessageResult message)
        {
            await App.Database.SaveMessageAsync(message.Id);
        }

        async void SfButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // The ".." route pops one level off the Shell navigation stack, animated.
            await Xamarin.Forms.Shell.Current.GoToAsync("..", true);
        }
    }
}
