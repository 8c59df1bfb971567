/*
 * Groups CustomerIssueData items under one specialty-volume key string.
 */
using System.Collections.Generic;

namespace ApiSDK.CDTesting
{
    public class CustomerIssuesBySpecialtyVolume
    {
        public string SpecialtyVolume { get; set; }

        public List<CustomerIssueData> CustomerIssues { get; set; }
    }
}
