/*
 * Holds the message text carried by a failed PurchaseStatus.
 */
namespace NorveLix.Utils
{
    public class PurchaseError
    {
        public string message { get; set; }
    }
}
