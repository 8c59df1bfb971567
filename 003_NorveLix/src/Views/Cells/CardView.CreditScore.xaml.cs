/*
 * Fills the credit label on a recycled list cell from the bound lecture: expired lectures show
 * zero, CRNA users get the CRNA credit figure, and everyone else gets the general one. The result
 * is drawn as a large number over a smaller "Credit"/"Credits" caption.
 */
using NorveLix.Controls;
using NorveLix.Utils;
using ApiSDK;
using ApiSDK.MyLibrary;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    public partial class CardView : MyViewCell, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the lecture the cell shows. It is two-way and defaults to null, and a null lecture
        /// leaves the label untouched.
        /// </summary>
        public static readonly BindableProperty LectureObjProperty =
            BindableProperty.Create("LectureObj", typeof(LibraryForSP), typeof(CardView), null, BindingMode.TwoWay, null);

        public static readonly BindableProperty IsCatalogProperty =
            BindableProperty.Create("IsCatalog", typeof(bool), typeof(CardView), null, BindingMode.TwoWay, null);

        /// <summary>
        /// Resolved once, when the type is first used, and shared by every cell.
        /// </summary>
        static IMobileApi _mobileApi = ServiceProviderServiceExtensions.GetService<IMobileApi>(App.ServiceProvider);

        /// <summary>
        /// Cells are recycled in lists, so the credit label is rebuilt each time a new lecture is
        /// bound (called from OnBindingContextChanged).
        /// </summary>
        void UpdateCreditScore()
        {
            if (this.LectureObj != null)
            {
                var model = this.LectureObj;
                double credit = 0.0;
                // Both the CRNA and the general expiration dates are passed, so one check covers
                // either kind of user.
                if (Utility.CheckIfLectureExpired(LectureObj.LectureExpirationDateCrna, LectureObj.LectureExpirationDate))
                {
                    credit = 0.0;
                }
                else
                {
                    if (UserAttributes.Instance.IsCRNAUser == true)
                    {
                        if (model.LectureCreditsCrna != null)
                        {
                            // If the text does not parse, TryParse sets credit to 0.
                            double.TryParse(model.LectureCreditsCrna, out credit);
                        }
                        else
                        {
                            credit = 0.0;
                        }
                    }
                    else
                    {
                        // A null or unparsable string also yields 0 here.
                        double.TryParse(model.LectureCredits, out credit);
                    }
                }

                // A negative or NaN credit skips the update, so the label keeps its previous text.
                if(credit >= 0.0)
                {
                    string CreditString = "Credits";
                    // Only exactly 1 gets the singular. For example, 1.5 and 0 both show
                    // "Credits".
                    if (credit == 1.0)
                    {
                        CreditString = "Credit";
                    }

                    this.CreditScoreLabel.FormattedText = new FormattedString
                    {
                        Spans = {
                            new Span {Text = credit.ToString(), FontFamily = "Avenir-Heavy", FontSize = 20},
                            new Span {Text = Environment.NewLine},
                            new Span {Text = CreditString, FontFamily = "Avenir-Medium", FontSize = 14}
                        }
                    };
                }
            }
        }
    }
}
