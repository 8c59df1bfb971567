/*
 * Plain customer record that combines an integer key, a string customer id and an optional
 * external user Guid with privacy and opt-in data. The consent and opt-in fields are nullable, so
 * each one can hold null as a third state besides true and false.
 */
using System;

namespace ApiSDK.CDTesting
{
    public class Customer
    {
        public Customer()
        {
        }

        public int Id { get; set; }
        public string CustomerId { get; set; }
        public int ProfesionalDesignationId { get; set; }
        public Nullable<System.Guid> SitecoreUserGuid { get; set; }
        public Nullable<System.DateTime> PrivacyPolicyAcceptanceDate { get; set; }
        public Nullable<bool> CustomerOpt1 { get; set; }
        public Nullable<bool> CustomerOpt2 { get; set; }
        public Nullable<bool> CustomerOpt3 { get; set; }
        public Nullable<bool> KeepMeUpdated { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

    }
}
