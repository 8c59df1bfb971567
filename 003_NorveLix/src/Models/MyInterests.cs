/*
 * An interest with a name and a selection flag. Setting IsSelected raises PropertyChanged, even
 * for an unchanged value, so bound views follow the selection. Changes to Name are not reported.
 */
using ApiSDK;
using Syncfusion.XForms.TabView;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace NorveLix.Models
{
    public class MyInterests : INotifyPropertyChanged
    {
        bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public bool IsSelected
        {
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
            get { return isSelected; }
        }

        /// <summary>
        /// The null-conditional call skips raising the event when there are no subscribers.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
