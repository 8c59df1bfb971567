using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views.MainContent.Profile.CDTesting;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of a purchase's information: its name and expiry from the query, and its receipt
    /// downloaded from the server and shown in the PDF viewer.
    /// </summary>
    public class PurchaseInfoPageViewModel : BaseViewModel, IQueryAttributable
    {
        private string _productName;
        private string _expirationText;
        private long _orderHeaderId;

        /// <summary>
        /// The product's name.
        /// </summary>
        public string ProductName
        {
            get => _productName;
            set { _productName = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The expiry line shown (HTML).
        /// </summary>
        public string ExpirationText
        {
            get => _expirationText;
            set { _expirationText = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Renew button (hidden on the page): opens the purchases list again.
        /// </summary>
        public ICommand RenewNowClicked { get; }

        /// <summary>
        /// Downloads the purchase's receipt and shows it.
        /// </summary>
        public ICommand DownloadReceiptClicked { get; }

        /// <summary>
        /// Builds the commands.
        /// </summary>
        public PurchaseInfoPageViewModel()
        {
            RenewNowClicked = new Command(async () => await Shell.Current.GoToAsync(".."));
            DownloadReceiptClicked = new Command(async () => await DownloadReceipt());
        }

        /// <summary>
        /// Reads productName, expirationDate, isSubscription and OrderHeaderId.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                ProductName = Get(query, "productName");
                string expirationDate = Get(query, "expirationDate");
                bool.TryParse(Get(query, "isSubscription"), out bool isSubscription);
                long.TryParse(Get(query, "OrderHeaderId"), out _orderHeaderId);
                string label = isSubscription ? "Renews" : "Expires";
                ExpirationText = string.IsNullOrEmpty(expirationDate)
                    ? $"<b>{label}:</b> Never"
                    : $"<b>{label}:</b> {expirationDate}";
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorProductsDetails);
            }
        }

        private static string Get(IDictionary<string, string> query, string key)
        {
            return query != null && query.TryGetValue(key, out string value) ? Uri.UnescapeDataString(value ?? "") : null;
        }

        private async System.Threading.Tasks.Task DownloadReceipt()
        {
            try
            {
                await Utility.ShowLoadingPage();
                var response = await _mobileApi.GetDownloadPurchaseDetails(_orderHeaderId, AppManager.Instance.AppName);
                await Utility.HideLoadingPage();
                if (response.IsSuccessStatusCode && response.Content != null)
                {
                    var stream = new MemoryStream();
                    await response.Content.CopyToAsync(stream);
                    stream.Position = 0;
                    await Shell.Current.Navigation.PushModalAsync(new PDFViewer(stream, "Receipt", false));
                }
                else
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                }
            }
            catch (Exception ex)
            {
                await Utility.HideLoadingPage();
                ex.AnalyticsLogError(Constants.kErrorPurchaseDownloadDetails);
            }
        }
    }
}
