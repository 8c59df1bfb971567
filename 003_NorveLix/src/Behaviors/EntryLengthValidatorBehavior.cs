using Xamarin.Forms;

namespace NorveLix.Behaviors
{
    /// <summary>
    /// Checks the text of a search bar against a minimum length: IsValid is true while the text
    /// has at least MinLength characters.
    /// </summary>
    public class EntryLengthValidatorBehavior : Behavior<SearchBar>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(EntryLengthValidatorBehavior), false);

        /// <summary>
        /// The fewest characters a valid text has.
        /// </summary>
        public int MinLength { get; set; }

        /// <summary>
        /// Whether the bar's current text is long enough.
        /// </summary>
        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            private set => SetValue(IsValidProperty, value);
        }

        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
            Validate(bindable.Text);
        }

        protected override void OnDetachingFrom(SearchBar bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Validate(e.NewTextValue);
        }

        void Validate(string text)
        {
            IsValid = (text ?? string.Empty).Length >= MinLength;
        }
    }
}
