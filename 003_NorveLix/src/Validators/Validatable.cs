using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace NorveLix.Validators
{
    /// <summary>
    /// A rule a value must pass, with the message shown when it does not.
    /// </summary>
    public interface IValidationRule<T>
    {
        string ValidationMessage { get; set; }

        bool Check(T value);
    }

    /// <summary>
    /// A bindable value with its validation rules; Validate() fills Errors with the messages of the
    /// rules it fails.
    /// </summary>
    public class ValidatableObject<T> : INotifyPropertyChanged
    {
        T _value;
        bool _isValid = true;
        List<string> _errors = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get => _value;
            set { _value = value; OnPropertyChanged(); }
        }

        public bool IsValid
        {
            get => _isValid;
            set { _isValid = value; OnPropertyChanged(); }
        }

        public List<string> Errors
        {
            get => _errors;
            set { _errors = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Checks every rule against Value; valid when none fails.
        /// </summary>
        public bool Validate()
        {
            Errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage).ToList();
            IsValid = !Errors.Any();
            return IsValid;
        }

        void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Two validatable values checked one by one and, through its own rules, together.
    /// </summary>
    public class ValidatablePair<T> : INotifyPropertyChanged
    {
        bool _isValid = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public ValidatableObject<T> Item1 { get; } = new ValidatableObject<T>();

        public ValidatableObject<T> Item2 { get; } = new ValidatableObject<T>();

        public List<IValidationRule<ValidatablePair<T>>> Validations { get; } = new List<IValidationRule<ValidatablePair<T>>>();

        public bool IsValid
        {
            get => _isValid;
            set { _isValid = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsValid))); }
        }

        /// <summary>
        /// Validates both items, then the pair rules.
        /// </summary>
        public bool Validate()
        {
            bool first = Item1.Validate();
            bool second = Item2.Validate();
            IsValid = first && second && Validations.All(v => v.Check(this));
            return IsValid;
        }
    }
}
