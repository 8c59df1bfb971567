// Stand-in for Plugin.InAppBilling (CrossInAppBilling, IInAppBilling, ItemType, PurchaseState,
// PurchaseError, InAppBillingProduct, InAppBillingPurchase, InAppBillingPurchaseException): a
// store that takes no payment. It connects and lists the products of its shelf (products.json,
// store id and price), but a purchase of a listed product comes back unpaid (no purchase), one
// of any other fails as "item unavailable", and nothing is ever purchased or consumed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    /// <summary>
    /// Kind of store item.
    /// </summary>
    public enum ItemType
    {
        /// <summary>One-off purchase.</summary>
        InAppPurchase,

        /// <summary>Subscription.</summary>
        Subscription
    }

    /// <summary>
    /// State of a purchase.
    /// </summary>
    public enum PurchaseState
    {
        /// <summary>Paid.</summary>
        Purchased
    }

    /// <summary>
    /// Why a store call failed.
    /// </summary>
    public enum PurchaseError
    {
        /// <summary>The store is not connected.</summary>
        ServiceUnavailable,

        /// <summary>The store does not sell the item.</summary>
        ItemUnavailable
    }

    /// <summary>
    /// A product the store sells.
    /// </summary>
    public class InAppBillingProduct
    {
        /// <summary>Store id of the product.</summary>
        public string ProductId { get; set; }

        /// <summary>Price as shown to the user.</summary>
        public string LocalizedPrice { get; set; }
    }

    /// <summary>
    /// A purchase made in the store.
    /// </summary>
    public class InAppBillingPurchase
    {
        /// <summary>Store id of the product.</summary>
        public string ProductId { get; set; }

        /// <summary>State of the purchase.</summary>
        public PurchaseState State { get; set; }

        /// <summary>Token to consume the purchase with.</summary>
        public string PurchaseToken { get; set; }
    }

    /// <summary>
    /// A failed store call.
    /// </summary>
    public class InAppBillingPurchaseException : Exception
    {
        /// <summary>Creates the exception for <paramref name="error"/>.</summary>
        public InAppBillingPurchaseException(PurchaseError error, string message)
            : base(message)
        {
            PurchaseError = error;
        }

        /// <summary>Why the call failed.</summary>
        public PurchaseError PurchaseError { get; }
    }

    /// <summary>
    /// The store.
    /// </summary>
    public interface IInAppBilling
    {
        /// <summary>Connects to the store; true when connected.</summary>
        Task<bool> ConnectAsync();

        /// <summary>Disconnects; fine when not connected.</summary>
        Task DisconnectAsync();

        /// <summary>The products among <paramref name="productIds"/> that the store sells.</summary>
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);

        /// <summary>Buys <paramref name="productId"/>; null when no payment is made (the user cancels).</summary>
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);

        /// <summary>Consumes a purchase so it can be bought again; true when consumed.</summary>
        Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken);
    }

    /// <summary>
    /// Gives the store.
    /// </summary>
    public static class CrossInAppBilling
    {
        private static readonly Lazy<IInAppBilling> _current = new Lazy<IInAppBilling>(() => new InAppBillingImplementation());

        /// <summary>
        /// The store.
        /// </summary>
        public static IInAppBilling Current => _current.Value;
    }

    /// <summary>
    /// A store that takes no payment: it lists its shelf's products, and no purchase is ever paid.
    /// </summary>
    public class InAppBillingImplementation : IInAppBilling
    {
        private static readonly Lazy<List<InAppBillingProduct>> _shelf = new Lazy<List<InAppBillingProduct>>(() =>
        {
            using var stream = typeof(InAppBillingImplementation).Assembly.GetManifestResourceStream("Plugin.InAppBilling.products.json");
            using var json = System.Text.Json.JsonDocument.Parse(stream);
            return json.RootElement.GetProperty("products").EnumerateArray()
                .Select(p => new InAppBillingProduct { ProductId = p.GetProperty("productId").GetString(), LocalizedPrice = p.GetProperty("localizedPrice").GetString() }).ToList();
        });

        private volatile bool _connected;

        /// <inheritdoc/>
        public Task<bool> ConnectAsync()
        {
            _connected = true;
            return Task.FromResult(true);
        }

        /// <inheritdoc/>
        public Task DisconnectAsync()
        {
            _connected = false;
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            EnsureConnected();
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(_shelf.Value.Where(p => productIds.Contains(p.ProductId)).ToList());
        }

        /// <inheritdoc/>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            EnsureConnected();
            if (_shelf.Value.Any(p => p.ProductId == productId))
            {
                // Listed, but the store takes no payment: the purchase comes back unpaid.
                return Task.FromResult<InAppBillingPurchase>(null);
            }
            throw new InAppBillingPurchaseException(PurchaseError.ItemUnavailable, $"The store does not sell {productId}.");
        }

        /// <inheritdoc/>
        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            EnsureConnected();
            // No purchase was ever made, so no token can be consumed.
            return Task.FromResult(false);
        }

        private void EnsureConnected()
        {
            if (!_connected)
            {
                throw new InAppBillingPurchaseException(PurchaseError.ServiceUnavailable, "Not connected to the store.");
            }
        }
    }
}
