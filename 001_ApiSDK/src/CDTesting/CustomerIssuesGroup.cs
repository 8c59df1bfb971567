/*
 * Groups CustomerIssue items under a specialty-volume key, with separate description, specialty
 * description and volume strings.
 */
using System.Collections.Generic;

namespace ApiSDK.CDTesting
{
    public class CustomerIssuesGroup
    {
        public string SpecialtyVolume { get; set; }

        public string Description { get; set; }

        public string SpecialtyDescription { get; set; }

        public string Volume { get; set; }

        public List<CustomerIssue> CustomerIssues { get; set; }
    }
}
