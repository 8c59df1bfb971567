/*
 * Code-behind for a purchases list: after InitializeComponent it reads its view model from the
 * BindingContext, returns one route level on the back button, and on a tapped row opens a detail
 * route with the Purchase's fields as query parameters, then logs an analytics event.
 */
using NorveLix.ViewModels;
using Microsoft.AppCenter.Analytics;
using System;
using Syncfusion.ListView.XForms;
using System.Collections.Generic;
using Xamarin.Essentials;
using NorveLix.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchasesPage : ContentPage
    {
        PurchasesViewModel purchasesViewModel;
        
        public PurchasesPage()
        {
            InitializeComponent();
            // A BindingContext of another type throws InvalidCastException here; a null one leaves
            // the field null.
            purchasesViewModel = (PurchasesViewModel)this.BindingContext;            
        }
        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("..", true);
        }

        private async void lstPurchases_SubscriptionItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Throws if the tapped row's data is not a Purchase.
            var selectedItem = (Purchase)e.ItemData;
            // The product name is escaped, so a name containing '&', '=' or '?' stays one value.
            // ExpirationDate is formatted with the current culture.
            await Shell.Current.GoToAsync($"PurchasesInfoPage?productName={Uri.EscapeDataString(selectedItem.ProductName ?? "")}&expirationDate={selectedItem.ExpirationDate}&isSubscription={selectedItem.IsSubscription.ToString()}&OrderHeaderId={selectedItem.OrderHeaderId}");
            // Runs only after the navigation task completes; a null name is sent as an empty
            // string.
            Analytics.TrackEvent("Profile_Purchases_Clicked", new Dictionary<string, string>() { { "Product", selectedItem.ProductName ?? "" } });

        }
    }
}
