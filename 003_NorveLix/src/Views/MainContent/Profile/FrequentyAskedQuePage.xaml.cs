/*
 * Keeps the chevron icons and the last item's bottom border in step with the accordion as
 * questions open and close. The page binds to its own view model, and the handlers edit
 * FAQQuestionAnswers items at the index each event reports. The field prevIndex holds the last
 * expanded index between calls, so a later expanding can turn that item's icon back down.
 */
namespace NorveLix.Views.MainContent.Profile
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using NorveLix.Fonts;
    using NorveLix.ViewModels.Account;
    using NorveLix.Views.Cells;
    using Syncfusion.XForms.Accordion;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrequentyAskedQuePage : ContentPage
    {
        #region Declarations

        /// <summary>
        /// Created with the page and set as its binding context, so the bindings and the handlers
        /// share the same items.
        /// </summary>
        public FrequentyAskedQueViewModel ViewModel = new FrequentyAskedQueViewModel();

        /// <summary>
        /// -1 means no item has been expanded yet; otherwise it holds the index from the latest
        /// expanding event.
        /// </summary>
        int prevIndex = -1;

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="T:NorveLix.Views.MainContent.Profile.FrequentyAskedQuePage"/> class.
        /// </summary>
        public FrequentyAskedQuePage()
        {
            this.InitializeComponent();
            this.BindingContext = ViewModel;
        }

        /// <summary>
        /// Method to event that occurs when a property of an accordion item changes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void AccordionItem_PropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Method to event that occurs when accordion items expanding.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void Accordion_Expanding(System.Object sender, Syncfusion.XForms.Accordion.ExpandingAndCollapsingEventArgs e)
        {
            // Turns the previously expanded item's chevron back down before the new item is marked
            // up.
            if (this.prevIndex != -1)
            {
                this.ViewModel.FAQQuestionAnswers[this.prevIndex].Icon = WKIconCode.ChevronDown;                
            }
            
            // Stored before the range check, so an out-of-range index is remembered too.
            this.prevIndex = e.Index;
            
            if (e.Index < 0 || e.Index >= this.ViewModel.FAQQuestionAnswers.Count)
                return;

            // Only the last item's border moves. With five items, expanding index 4 draws its
            // border under the content, while expanding index 2 puts item 4's border back under
            // its header.
            if (e.Index == this.ViewModel.FAQQuestionAnswers.Count - 1)
            {
                this.ViewModel.FAQQuestionAnswers[e.Index].BottomBorderVisibleContent = true;
                this.ViewModel.FAQQuestionAnswers[e.Index].BottomBorderVisible = false;
            }
            else
            {
                this.ViewModel.FAQQuestionAnswers[this.ViewModel.FAQQuestionAnswers.Count - 1].BottomBorderVisibleContent = false;
                this.ViewModel.FAQQuestionAnswers[this.ViewModel.FAQQuestionAnswers.Count - 1].BottomBorderVisible = true;
            }
            this.ViewModel.FAQQuestionAnswers[e.Index].Icon = WKIconCode.ChevronUp;
        }

        /// <summary>
        /// Method to event that occurs when accordion items collapsing.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void Accordion_Collapsing(System.Object sender, Syncfusion.XForms.Accordion.ExpandingAndCollapsingEventArgs e)
        {
            if (e.Index < 0 || e.Index >= this.ViewModel.FAQQuestionAnswers.Count)
                return;

            // Collapsing the last item moves its border back to the header; other items' borders
            // stay as they are.
            if (e.Index == this.ViewModel.FAQQuestionAnswers.Count - 1)
            {
                this.ViewModel.FAQQuestionAnswers[e.Index].BottomBorderVisibleContent = false;
                this.ViewModel.FAQQuestionAnswers[e.Index].BottomBorderVisible = true;
            }
            this.ViewModel.FAQQuestionAnswers[e.Index].Icon = WKIconCode.ChevronDown;
        }

        /// <summary>
        /// Empty body, so expanded events change no state here.
        /// </summary>
        void SfAccordion_Expanded(System.Object sender, Syncfusion.XForms.Accordion.ExpandedAndCollapsedEventArgs e)
        {

        }
    }
}
