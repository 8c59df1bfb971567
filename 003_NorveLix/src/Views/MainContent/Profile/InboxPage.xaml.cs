/*
 * Code-behind for an inbox page that uses a single view model as its binding context and forwards
 * sort taps, pull-to-refresh and item taps to it, opening a detail page for tapped messages.
 */
using Xamarin.Forms;
using NorveLix.Views.MainContent.Views;

namespace NorveLix.Views.MainContent.Profile {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InboxPage : global::Xamarin.Forms.ContentPage {
        private global::NorveLix.ViewModels.InboxViewItemModel inboxViewModel = new global::NorveLix.ViewModels.InboxViewItemModel ();
        
        public InboxPage() {
            this.InitializeComponent ();
            BindingContext = inboxViewModel;
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            inboxViewModel.ExecuteSortAction.Execute(sender);           
        }

        void PullToRefresh_Refreshing(System.Object sender, System.EventArgs args)
        {
            // The indicator is switched off right after GenerateSource returns, because that call
            // is not awaited.
            pullToRefresh.IsRefreshing = true;
            inboxViewModel.GenerateSource();
            pullToRefresh.IsRefreshing = false;
        }

        async void InboxTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // A direct cast, so ItemData that is not a MessageResult throws, while null passes
            // through and is skipped below.
            var tappedItem = (NorveLix.Models.MessageResult)e.ItemData;

            if (tappedItem != null)
            {               
                InboxDetailPage page = new NorveLix.Views.MainContent.Views.InboxDetailPage(tappedItem);
                // The message is marked read before the detail page is pushed.
                inboxViewModel.UpdateRead(tappedItem.Id);
                await Shell.Current.Navigation.PushAsync(page);
            }          
        }
    }
}
