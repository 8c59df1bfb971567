/*
 * Record of a decimal credit amount for a customer, requirement and state. It carries its source
 * text, new and edited flags, and the customer and requirement names as strings.
 */
namespace ApiSDK.Tracker
{
    public class ExternalCredit
    {
        public ExternalCredit()
        {
        }

        public int Id { get; set; }
        public int CustomerId { get; set; }
        public int RequirementId { get; set; }
        public int StateId { get; set; }
        public decimal Credits { get; set; }
        public string Source { get; set; }
        public bool IsEdited { get; set; }
        public bool IsNew { get; set; }
        public string Customer { get; set; }
        public string Requirement { get; set; }
    }
}
