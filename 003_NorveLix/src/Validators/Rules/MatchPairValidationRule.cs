/*
 * Validation rule that passes when both items of a pair hold equal values, compared with Item1's
 * Equals.
 */
namespace NorveLix.Validators.Rules
{
    public class MatchPairValidationRule<T> : IValidationRule<ValidatablePair<T>>
    {
        public string ValidationMessage { get; set; }
        
        public bool Check(ValidatablePair<T> value)
        {
            return value.Item1.Value.Equals(value.Item2.Value);
        }
    }
}
