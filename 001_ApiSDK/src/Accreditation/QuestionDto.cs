/*
 * Holds one test question: its text, intro, type, grouping and position, plus its answer options
 * in an observable collection. Only replacing the whole Answers collection raises PropertyChanged
 * from this class.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ApiSDK.Accreditation
{
    public class QuestionDto : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Answers; it is null until a collection is assigned.
        /// </summary>
        ObservableCollection<AnswerDto> _answerDto;
        public int Id { get; set; }

        public string Text { get; set; }

        public int Type { get; set; }

        public int Position { get; set; }

        public string Intro { get; set; }

        public int InGroup { get; set; }

        public string RationalStatement { get; set; }

        public string PeersResponse { get; set; }

        public virtual ObservableCollection<AnswerDto> Answers
        {
            get
            {
                return _answerDto;
            }
            set
            {
                // The check compares references, so assigning the same instance again raises
                // nothing. Items added to or removed from the collection are reported by the
                // collection itself, not here.
                if (_answerDto != value)
                {
                    _answerDto = value;
                    RaisePropertyChanged("Answers");
                }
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
