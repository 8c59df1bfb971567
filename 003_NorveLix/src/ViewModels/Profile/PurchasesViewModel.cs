/*
 * Fetches the member's products once, when the page model is built, and maps each one into a
 * Purchase row. The whole collection is replaced in one assignment, so the bound list refreshes
 * through a single change notification.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of the purchases list: the member's products, fetched from the server.
    /// </summary>
    public class PurchasesViewModel : BaseViewModel
    {
        private ObservableCollection<Purchase> _purchases = new ObservableCollection<Purchase>();

        /// <summary>
        /// The member's purchases.
        /// </summary>
        public ObservableCollection<Purchase> Purchases
        {
            get => _purchases;
            set { _purchases = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Starts loading the purchases.
        /// </summary>
        public PurchasesViewModel()
        {
            // The fetch is not awaited, so the constructor returns first. Purchases starts empty
            // and is swapped in when the reply arrives.
            LoadPurchases();
        }

        private async void LoadPurchases()
        {
            try
            {
                var response = await _mobileApi.GetSubscriptions(AppManager.Instance.AppName);
                // After a failed call or a missing product list, the collection keeps its current
                // contents (empty at first) and no message is shown. Exceptions are only logged.
                if (response.IsSuccessStatusCode && response.Content?.Products != null)
                {
                    Purchases = new ObservableCollection<Purchase>(response.Content.Products.Select(p => new Purchase
                    {
                        ProductName = p.ProductName,
                        ExpirationDate = p.ExpirationDate,
                        IsSubscription = p.IsSubscription,
                        OrderHeaderId = p.OrderHeaderId
                    }));
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorProductsPage);
            }
        }
    }
}
