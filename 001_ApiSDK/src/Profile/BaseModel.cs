using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ApiSDK
{
    /// <summary>
    /// Base of the library and playlist models that pages bind to: tells bindings a property changed.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property (the caller's name when left out).
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
