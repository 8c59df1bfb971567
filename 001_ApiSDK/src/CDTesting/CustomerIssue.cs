/*
 * Links one customer to one issue and records purchase, status, review and expiry state.
 * StatusFriendly turns the integer Status into a text label.
 */
namespace ApiSDK.CDTesting
{
    public class CustomerIssue
    {
        public int CustomerId { get; set; }

        public int IssueId { get; set; }

        public string Type { get; set; }

        public string MediaType { get; set; }

        public bool Purchased { get; set; }

        public int Status { get; set; }

        public bool ReviewStatus { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset of the modification time along with the instant.
        /// </summary>
        public System.DateTimeOffset ModifiedDate { get; set; }

        public bool IsExpired { get; set; }

        public Customer Customer { get; set; }

        public Issue Issue { get; set; }

        public string StatusFriendly
        {
            get
            {
                // For example, Status 1 gives "In Progress". Status 3 gives "Unavailable", and so
                // does any code outside 0 to 3, such as -1 or 7.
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
    }
}
