/*
 * Flattened view of one customer's issue: the customer-issue link fields and the issue's own
 * details (specialty, volume, number, name, credits, dates) in a single object. StatusFriendly
 * maps Status to a label with the same table that CustomerIssue uses. IsEnabled turns the same
 * code into a flag.
 */
using System;

namespace ApiSDK.CDTesting
{
    public class CustomerIssueData
    {
        public int CustomerId { get; set; }

        public int IssueId { get; set; }

        public string Type { get; set; }

        public string MediaType { get; set; }

        public bool Purchased { get; set; }

        public int Status { get; set; }

        public bool ReviewStatus { get; set; }

        public System.DateTimeOffset ModifiedDate { get; set; }

        public bool IsExpired { get; set; }

        public string IssueJalneviaId { get; set; }

        public bool EvaluationPending { get; set; }

        public string Specialty { get; set; }

        public string SpecialtyAbreviation { get; set; }

        public string Volume { get; set; }

        public string IssueNumber { get; set; }

        public string Name { get; set; }

        public decimal Credits { get; set; }

        /// <summary>
        /// The CRNA credit and expiry values are nullable, so they can be absent, while Credits and
        /// ExpiresDate always hold some value.
        /// </summary>
        public Nullable<decimal> CreditsCRNA { get; set; }

        public System.DateTimeOffset CreationDate { get; set; }

        public System.DateTimeOffset ExpiresDate { get; set; }

        public Nullable<System.DateTimeOffset> ExpiresDateCRNA { get; set; }

        public string IssueItemId { get; set; }

        public bool? Acjwlive { get; set; }

        public string StatusFriendly
        {
            get
            {
                switch (this.Status)
                {
                    case 0:
                        return "Not Started";

                    case 1:
                        return "In Progress";

                    case 2:
                        return "Completed";

                    case 3:
                        return "Unavailable";

                    default:
                        return "Unavailable";
                }
            }
        }

        public bool IsEnabled
        {
            // Returns false only for status 3. Every other code counts as enabled, including codes
            // such as 4 that StatusFriendly also labels "Unavailable".
            get { return this.Status == 3 ? false : true; }
        }
    }
}
