using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace NorveLix.Triggers
{
    /// <summary>
    /// Clicked action of a password's eye button: each click shows or hides the password and swaps
    /// the button's icon. Entries bind IsPassword to <see cref="HidePassword"/>.
    /// </summary>
    public class ShowPasswordTriggerAction : TriggerAction<ImageButton>, INotifyPropertyChanged
    {
        private bool _hidePassword = true;

        /// <summary>
        /// Raised when <see cref="HidePassword"/> changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The icon shown while the password is visible.
        /// </summary>
        public string ShowIcon { get; set; }

        /// <summary>
        /// The icon shown while the password is hidden.
        /// </summary>
        public string HideIcon { get; set; }

        /// <summary>
        /// Whether the password is hidden.
        /// </summary>
        public bool HidePassword
        {
            get => _hidePassword;
            set
            {
                _hidePassword = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HidePassword)));
            }
        }

        /// <summary>
        /// Toggles the password and the icon.
        /// </summary>
        protected override void Invoke(ImageButton sender)
        {
            HidePassword = !HidePassword;
            sender.Source = HidePassword ? HideIcon : ShowIcon;
        }
    }
}
