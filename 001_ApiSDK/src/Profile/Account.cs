using System;
using System.Collections.Generic;

namespace ApiSDK
{
    /// <summary>
    /// The member's total credits earned, shown on the account page and in the header badge.
    /// </summary>
    public class CreditScore
    {
        public decimal Credits { get; set; }
    }

    /// <summary>
    /// The member's free-trial state: whether they are on the trial, whether it ran out, the days left
    /// and where to buy. Member names are the server's own.
    /// </summary>
    public class LCPTrialStatusResponse
    {
        public bool isFreeTrialUser { get; set; }
        public bool isExpired { get; set; }
        public int remainingDays { get; set; }
        public string purchaseUrl { get; set; }
    }

    /// <summary>
    /// What a member without a CME product may not use, and the text shown in its place.
    /// </summary>
    public class NonCmeProductAccessDetails
    {
        public bool IsCreditTrackerAndTranscriptDisabled { get; set; }
        public string MobileCreditTrackerNonCmeDisplaytext { get; set; }
        public string MobileTranscriptNonCmeDisplaytext { get; set; }
        public bool IsPosttestDisabled { get; set; }
        public string MobilePosttestNonCmeDisplaytext { get; set; }
    }

    /// <summary>
    /// One purchase of a single lecture, from its start to its completion or cancellation.
    /// </summary>
    public class IndividualLecturePurchaseHistory
    {
        public Guid ID { get; set; }
        public int LectureId { get; set; }
        public string TransactionId { get; set; }
        public string Status { get; set; }
        public DateTime StartedDate { get; set; }
    }

    /// <summary>
    /// Completes the started purchase <c>id</c> with its transaction id.
    /// </summary>
    public class PurchaseStatusCompleteRequest
    {
        public Guid id { get; set; }
        public string transactionId { get; set; }
    }

    /// <summary>
    /// A message of the member's inbox.
    /// </summary>
    public class CustomerMessageResult
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// The products the member holds.
    /// </summary>
    public class CustomerProducts
    {
        public List<CustomerProduct> Products { get; set; }
    }

    /// <summary>
    /// A product the member holds and until when.
    /// </summary>
    public class CustomerProduct
    {
        public string ProductName { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public bool IsSubscription { get; set; }
        public int OrderHeaderId { get; set; }
    }
}
