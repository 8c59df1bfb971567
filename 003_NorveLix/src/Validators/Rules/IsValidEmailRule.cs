/*
 * Validation rule that passes only when the value's string form parses as a mail address whose
 * bare address equals the whole trimmed input.
 */
using NorveLix.Utils;
using Xamarin.Forms.Internals;

namespace NorveLix.Validators.Rules
{
    [Preserve(AllMembers = true)]
    public class IsValidEmailRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            try
            {
                var val = $"{value}";

                if (val != null && val.Trim().Length > 0)
                {
                    var emailAddress = new System.Net.Mail.MailAddress(val);

                    // Comparing with the trimmed input rejects text that parses but holds more
                    // than the address, such as a display name with the address in angle brackets.
                    if (emailAddress != null && emailAddress.Address != null &&
                        emailAddress.Address.Trim().Length > 0)
                        return emailAddress.Address == $"{value}".Trim();
                }

                return false;
            }
            catch (System.Exception e)
            {
                e.AnalyticsLogError("Error while validating Email Rule.");
                return false;
            }
        }
    }
}
