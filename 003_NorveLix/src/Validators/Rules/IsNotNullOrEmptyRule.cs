/*
 * Validation rule that fails for null and for any value whose string form is empty or only
 * whitespace.
 */
using Xamarin.Forms.Internals;

namespace NorveLix.Validators.Rules
{
    [Preserve(AllMembers = true)]
    public class IsNotNullOrEmptyRule<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null) return false;

            return !string.IsNullOrWhiteSpace($"{value}");
        }
    }
}
