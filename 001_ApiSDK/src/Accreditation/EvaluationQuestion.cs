/*
 * Models an evaluation question with its answer options, plus the objects that carry a user's
 * responses back for a piece of content. EvaluationQuestion and EvaluationAnswer implement
 * INotifyPropertyChanged, but only Answers, QuestionComment, ShareYourComments and IsSelected
 * raise PropertyChanged. Every other property changes silently, so bound listeners see updates to
 * those four alone. TestEvaluationResponse holds a ContentId, flags, a comment and a list of
 * UserEvaluationResponse items.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ApiSDK.Accreditation
{
    public class EvaluationQuestion : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional invoke makes raising a no-op when no listener is attached.
        /// </summary>
        private void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        public string Order { get; set; }
        public Guid QuestionItemGuid { get; set; }
        public Guid? AssociatedItemGuid { get; set; }
        public string QuestionText { get; set; }
        public bool IsMultipleOptions { get; set; }
        public string AdditionalText { get; set; }
        public bool ShowCommentBox { get; set; }
		public bool HasMultipleAnswers { get; set; }

		private ObservableCollection<EvaluationAnswer> _answers;
		public virtual ObservableCollection<EvaluationAnswer> Answers
		{
			get
			{
				return _answers;
			}
			set
			{
				// Compares references, not contents: assigning the same collection instance raises
				// nothing. Items added to or removed from the collection are reported by the
				// ObservableCollection itself, not by this property.
				if (_answers != value)
				{
					_answers = value;
					RaisePropertyChanged(nameof(Answers));
				}
			}
		}

		public virtual string Name { get; set; }
		public virtual EvaluationQuestionTemplateType Template { get; set; }

		/// <summary>
		/// Starts as an empty string rather than null, so a new question reports an empty comment
		/// until one is assigned.
		/// </summary>
		private string questionComment = "";
		public string QuestionComment
		{
			get
			{
				return questionComment;
			}
            set
            {
                // Raises on every assignment, even when the value is unchanged, unlike the Answers
                // setter.
                questionComment = value;
                RaisePropertyChanged(nameof(QuestionComment));
            }
		}

        
        private bool shareYourComments;

        public bool ShareYourComments
        {
            get
            {
                return shareYourComments;
            }
            set
            {
                shareYourComments = value;
                RaisePropertyChanged(nameof(ShareYourComments));
            }
        }

		public virtual int? StoreResponseAt { get; set; }

	}

	public class EvaluationAnswer : INotifyPropertyChanged
	{
		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		private void RaisePropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		#endregion

		public Guid AnswerGuid { get; set; }
		public string AnswerText { get; set; }
		public short? AnswerValue { get; set; }
		private bool isSelected;
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				// Notifies on every set, so setting true twice produces two events for the same
				// state.
				isSelected = value;
				RaisePropertyChanged(nameof(IsSelected));
			}
		}
	}

	public class TestEvaluationResponse
	{
		public ContentId ContentId { get; set; }
		public bool Allow { get; set; }
		public string Comment { get; set; }
		public bool Show { get; set; }
		public System.Collections.Generic.IList<UserEvaluationResponse> Responses { get; set; }
	}

	public class UserEvaluationResponse
	{
		public Guid QuestionItemGuid { get; set; }
		public Guid AssociatedItemGuid { get; set; }
		public Guid? ResponseItemGuid { get; set; }
		public Guid[] MultipleAnswers { get; set; }
		public string Response { get; set; }
		public string Comment { get; set; }
		public bool isMultipleQuestion { get; set; }
	}

	public class ContentId
	{
		public int Id { get; set; }
		public ContentType Type  { get; set; }
	}
}
