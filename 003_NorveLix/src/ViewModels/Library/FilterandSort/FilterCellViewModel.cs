/*
 * Holds the display state of one selectable row: a label, the FIlterModel it stands for, and three
 * independent flags that show or hide a forward arrow, a switch and an edited mark. Every setter
 * stores the value and then raises a change notification under the property's own name, so bound
 * views refresh.
 */
using NorveLix.Models;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    public class FilterCellViewModel : BaseViewModel
    {
        private bool isForwardArrowVisible;
        public bool IsForwardArrowVisible
        {
            get
            {
                return isForwardArrowVisible;
            }
            set
            {
                // The notification fires on every assignment, even when the new value equals the
                // old one.
                isForwardArrowVisible = value;
                OnPropertyChanged("IsForwardArrowVisible");
            }
        }

        private bool isSwitchVisible;
        public bool IsSwitchVisible
        {
            get
            {
                return isSwitchVisible;
            }
            set
            {
                isSwitchVisible = value;
                OnPropertyChanged("IsSwitchVisible");
            }
        }

        private bool isCellEditedMarkVisible;
        public bool IsCellEditedMarkVisible
        {
            get
            {
                return isCellEditedMarkVisible;
            }
            set
            {
                isCellEditedMarkVisible = value;
                OnPropertyChanged("IsCellEditedMarkVisible");
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Kept as the row's backing model, so whoever builds the cell can read it back when the
        /// row is chosen.
        /// </summary>
        private FIlterModel modelObj;
        public FIlterModel ModelObj 
        {
            get
            {
                return modelObj;
            }
            set
            {
                modelObj = value;
                OnPropertyChanged("ModelObj");
            }
        }

        public FilterCellViewModel()
        {

        }
        /// <summary>
        /// Receives the switch's new state; its body leaves every property of the cell unchanged.
        /// </summary>
        public void SwitchStateChanged(bool isOn)
        {
        }
    }
}
