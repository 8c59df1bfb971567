/*
 * Request body pairing an issue id with a new integer status value.
 */
namespace ApiSDK.CDTesting
{
    public class ChangeIssueStatusRequest
    {
        public int IssueId { get; set; }

        public int Status { get; set; }        
    }
}
