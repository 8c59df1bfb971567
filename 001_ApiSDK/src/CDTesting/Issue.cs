/*
 * Issue entity holding catalogue data (specialty, volume, number, name, credits, dates) and three
 * child collections: its accreditation tests, its customer links and its evaluations.
 */
using System;
using System.Collections.Generic;

namespace ApiSDK.CDTesting
{
    public class Issue
    {
        public Issue()
        {
            // All three collections start as empty HashSets, so children can be added right after
            // construction. The public setters still allow replacing them, including with null.
            this.AccreditationTests = new HashSet<AccreditationTest>();
            this.CustomerIssues = new HashSet<CustomerIssue>();
            this.Evaluations = new HashSet<Evaluation>();
        }

        public int Id { get; set; }
        public string Specialty { get; set; }
        public string SpecialtyAbreviation { get; set; }
        public string Volume { get; set; }
        public string IssueNumber { get; set; }
        public string IssueJalneviaId { get; set; }
        public string Name { get; set; }
        public decimal Credits { get; set; }
        /// <summary>
        /// The Crna credits and expiry are nullable, unlike Credits and ExpiresDate, which always
        /// hold a value.
        /// </summary>
        public Nullable<decimal> CreditsCrna { get; set; }
        public System.DateTimeOffset CreationDate { get; set; }
        public System.DateTimeOffset ExpiresDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
        public Nullable<System.DateTimeOffset> ExpiresDateCrna { get; set; }
        public string IssueItemId { get; set; }
        public Nullable<bool> Acjwlive { get; set; }
       
        public ICollection<AccreditationTest> AccreditationTests { get; set; }
        public ICollection<CustomerIssue> CustomerIssues { get; set; }
        public ICollection<Evaluation> Evaluations { get; set; }
    }
}
