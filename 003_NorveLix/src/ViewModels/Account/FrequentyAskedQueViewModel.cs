/*
 * Supplies the question-and-answer list for the FAQ screen and a command to navigate back. The
 * constructor picks one of two hard-coded lists from the app identity reported by AppManager. It
 * assigns the list through the FAQQuestionAnswers property, which raises a change notification for
 * bindings. Each answer is an HTML paragraph with inline font styling, and border flags are set
 * only on the first and last entries of each list.
 */
using NorveLix.Models;
using NorveLix.Utils;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Account
{
	public class FrequentyAskedQueViewModel : BaseViewModel
    {
        /// <summary>
        /// Stays null unless one of the two app checks in the constructor matches.
        /// </summary>
        private ObservableCollection<FAQQuestionAnswer> _faqQuestionAnswers;
        public ICommand GoBackCommand { get; protected set; }


        /// <summary>
        /// Bindable list of entries; the only assignment in this class happens once, in the
        /// constructor.
        /// </summary>
        public ObservableCollection<FAQQuestionAnswer> FAQQuestionAnswers
        {
            get
            {
                return _faqQuestionAnswers;
            }
            // Replacing the whole collection is what raises the notification here; the
            // ObservableCollection itself reports any later additions or removals.
            set {
                _faqQuestionAnswers = value;
                // The literal must match the property name exactly, or bound views will not
                // refresh.
                OnPropertyChanged("FAQQuestionAnswers");
            }
        }

        

        /// <summary>
        /// The branch is chosen once, so the list reflects the app identity at construction and is
        /// not rebuilt afterwards.
        /// </summary>
        public FrequentyAskedQueViewModel()
        {
            // The relative route ".." pops the current page off the Shell navigation stack; the
            // command parameter is ignored.
            GoBackCommand = new Command(async parameter => await Shell.Current.GoToAsync(".."));

            // IsBelneLioApp is tested first. If neither flag matches, no list is assigned and the
            // page binds to null.
            if (AppManager.Instance.IsBelneLioApp)
            {
                // Seven entries. The verbatim strings use doubled quotes to put literal quote
                // marks into the HTML style attributes and the answer text. Every question except
                // the receipt one ends with a trailing space.
                FAQQuestionAnswers = new ObservableCollection<FAQQuestionAnswer>()
                {
                    new FAQQuestionAnswer(){
                        // Only the first entry turns its top border off, and only the last entry
                        // turns its bottom border on; the entries between leave both properties
                        // unset.
                        TopBorderVisible = false,
                        Question = "Can I listen offline and in airplane mode? ",
                        Answer =@"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Yes, press the <strong>Download</strong> icon next to any lecture title. That lecture will play offline and in airplane mode. The <strong>Download</strong> button also comes in handy if you are often in areas with poor cell service.</p>"
                    },
                    new FAQQuestionAnswer(){
                        Question = "What happens to downloaded lectures? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">They are stored in your phone’s storage and take up a minimal amount of space. If you’d like, you can remove them from your phone’s storage by pressing the overflow menu icon for any downloaded lecture and pressing ""Remove Download."" The lecture will stay in your library but the audio file will be removed from your phone’s storage. You can re-download whenever you like. </p>"
                    },
                    new FAQQuestionAnswer()
                    {
                        Question = "How do I earn credit? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Press <strong>Play</strong> on any lecture to open the player, which is where the course activities reside. Pass the posttest with a score greater than or equal to 80% to earn credit on a lecture.</p>"
                    },
                    new FAQQuestionAnswer()
                    {
                        Question = "Can I play lectures via Bluetooth (car, wireless speaker, wireless headphones)? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Yes, the audio will play via Bluetooth on your connected device. </p>"
                    },
                    new FAQQuestionAnswer()
                    {
                        Question = "How can I test directly on the CDs I received in the mail? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">If you receive CDs and do not wish to test lecture-by-lecture, you can press on your Account (the avatar at the top left) and choose CD Testing. This section will only appear for customers who receive CDs.</p>"
                    },
                    new FAQQuestionAnswer()
                    {
                        Question = "How do I renew my membership? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Log in to your account at <strong>membership-portal.example</strong> from a computer and click <strong>RENEW</strong> at the top of the screen. You can also click on the <strong>Purchases</strong> tab in your <strong>Profile</strong> to renew. If you prefer to renew over the phone, please call us at <strong>800-555-0100</strong> and choose <strong>option 6</strong> for Sales.</p> "
                    },
                    new FAQQuestionAnswer()
                    {
                        BottomBorderVisible = true,
                        Question = "Where is my order receipt?",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Log in to your account at <strong>membership-portal.example</strong> from a computer and click on the <strong>Purchases</strong> tab in your <strong>Profile</strong> to view the receipt for each purchased product.</p>"
                    }
                };
            }
            else if(AppManager.Instance.IsPrisaNexClinicalPulseApp)
            {
                // Five entries. The first four repeat the other list word for word, and the CD
                // testing and renewal entries are left out. The receipt answer points to in-app
                // navigation instead of a website.
                FAQQuestionAnswers = new ObservableCollection<FAQQuestionAnswer>()
                {
                    new FAQQuestionAnswer(){
                        // This list uses the same border pattern: the top border is off here, and
                        // the bottom border is on for the final receipt entry.
                        TopBorderVisible = false,
                        Question = "Can I listen offline and in airplane mode? ",
                        Answer =@"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Yes, press the <strong>Download</strong> icon next to any lecture title. That lecture will play offline and in airplane mode. The <strong>Download</strong> button also comes in handy if you are often in areas with poor cell service.</p>"
                    },
                    new FAQQuestionAnswer(){
                        Question = "What happens to downloaded lectures? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">They are stored in your phone’s storage and take up a minimal amount of space. If you’d like, you can remove them from your phone’s storage by pressing the overflow menu icon for any downloaded lecture and pressing ""Remove Download."" The lecture will stay in your library but the audio file will be removed from your phone’s storage. You can re-download whenever you like. </p>"
                    },
                    new FAQQuestionAnswer()
                    {
                        Question = "How do I earn credit? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Press <strong>Play</strong> on any lecture to open the player, which is where the course activities reside. Pass the posttest with a score greater than or equal to 80% to earn credit on a lecture.</p>"
                    },
                    new FAQQuestionAnswer()
                    {
                        Question = "Can I play lectures via Bluetooth (car, wireless speaker, wireless headphones)? ",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Yes, the audio will play via Bluetooth on your connected device. </p>"
                    }
                    ,
                    new FAQQuestionAnswer()
                    {
                        BottomBorderVisible = true,
                        Question = "Where is my order receipt?",
                        Answer = @"<p style=""font-family:AvenirLTStd-Roman;font-size:16px;"">Go to Account > Profile > Purchases > and press the “View Receipt” button</p>"
                    }
                };
            }
        }
    }
}
