using System.ComponentModel;
using NorveLix.Interfaces;

namespace NorveLix.Models
{
    /// <summary>
    /// A row of a sort or overflow sheet: its name, what it does and whether it is marked.
    /// </summary>
    public class SortByModel : INotifyPropertyChanged
    {
        bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }

        public string Name { get; set; }

        public OverflowEventType type { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
