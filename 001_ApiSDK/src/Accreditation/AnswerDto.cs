/*
 * Represents one answer option of a question. Only IsSelected raises PropertyChanged, so a bound
 * view learns of selection changes but not of changes to Id, Text, Position or IsRight.
 */
using System.ComponentModel;
namespace ApiSDK.Accreditation
{
    public class AnswerDto : INotifyPropertyChanged
    {
        public int Id { get; set; }

        public string Text { get; set; }

        public int Position { get; set; }

        public bool IsRight { get; set; }

        private bool isSelected;

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                // The event is raised on every set, even when the new value equals the old one.
                this.isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region ##Methods##
        private void RaisePropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
