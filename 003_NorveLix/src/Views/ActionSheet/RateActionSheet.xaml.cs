/*
 * A modal page lets the user choose a star rating from 1 to 5 for a LibraryForSP item and hands
 * the choice back through a callback. ShowRatePage stores the item and the callback, then shows
 * the page through the ILodingPageService dependency. Storing the item sets RateValue from the
 * item's Rating, and every RateValue assignment redraws the five star images through updateRating.
 * Tapping a star sets RateValue to that star's tag. Submit or Cancel invokes the stored callback
 * with the event type, the item and the current value, hides the page and clears IsRateShowing.
 */
using ApiSDK.MyLibrary;
using NorveLix.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.ActionSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateActionSheet : ContentPage
    {
        #region Variables
        /// <summary>
        /// Set by ShowRatePage and left null when no callback is passed, which is why both button
        /// handlers invoke it with the null-conditional operator.
        /// </summary>
        Action<RateEventType, LibraryForSP, double> CompletionHandler;
        /// <summary>
        /// Set to true by ShowRatePage and back to false by either button handler, so it tells
        /// callers whether the sheet is currently open.
        /// </summary>
        public bool IsRateShowing;
        #endregion

        #region Properties
        double rateValue;
        /// <summary>
        /// Each assignment redraws the stars before raising PropertyChanged, even when the new
        /// value equals the old one.
        /// </summary>
        public double RateValue
        {
            get { return rateValue; }
            set
            {
                rateValue = value;
                updateRating(value);
                OnPropertyChanged();
            }
        }

        LibraryForSP lectureObj;
        /// <summary>
        /// Expects a non-null item, because the setter reads value.Rating. A null Rating becomes 0,
        /// which leaves all five stars empty.
        /// </summary>
        public LibraryForSP LectureObj
        {
            get { return lectureObj; }
            set
            {
                lectureObj = value;
                RateValue = value.Rating ?? 0;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Constructor
        public RateActionSheet()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        /// <summary>
        /// Maps the tapped star's Tag to a whole rating. A Tag outside 1 to 5 leaves rate at 0, and
        /// that clears every star.
        /// </summary>
        private void RateImage_Clicked(object sender, EventArgs e)
        {
            var button = sender as Controls.TagImageButton;
            int rate = 0;
            switch (button.Tag)
            {
                case 1:
                    {
                        rate = 1;
                        break;
                    }
                case 2:
                    {
                        rate = 2;
                        break;
                    }
                case 3:
                    {
                        rate = 3;
                        break;
                    }
                case 4:
                    {
                        rate = 4;
                        break;
                    }
                case 5:
                    {
                        rate = 5;
                        break;
                    }
            }

            // Assigning through the property rather than the field redraws the stars. Because the
            // value is whole, no half star appears.
            RateValue = rate;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Draws the rating as five themed star images, each with a light and a dark resource
        /// chosen by SetOnAppTheme. Every star is first reset to empty so that stars from an
        /// earlier, higher rating do not linger. Only the stars the value covers are then filled.
        /// </summary>
        void updateRating(double value)
        {
            RateImage1.SetOnAppTheme(Image.SourceProperty,
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmpty.png"),
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmptyDark.png"));
            RateImage2.SetOnAppTheme(Image.SourceProperty,
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmpty.png"),
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmptyDark.png"));
            RateImage3.SetOnAppTheme(Image.SourceProperty,
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmpty.png"),
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmptyDark.png"));
            RateImage4.SetOnAppTheme(Image.SourceProperty,
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmpty.png"),
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmptyDark.png"));
            RateImage5.SetOnAppTheme(Image.SourceProperty,
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmpty.png"),
                ImageSource.FromResource("NorveLix.Resources.Images.ModalRateEmptyDark.png"));

            // Rounds to one decimal, then splits the result into a whole part and a fraction. For
            // example, 3.74 becomes 37.4, rounds to 37 and gives 3.7, so afterPoint is about 0.7
            // and newRate is 3.
            var newRate = Math.Round(value * 10) / 10;
            double afterPoint = newRate - Math.Truncate(newRate);
            newRate = Math.Truncate(newRate);
            // The whole part picks how many stars are filled. A whole part of 6 or more matches no
            // case, so all stars stay empty.
            switch (newRate)
            {
                case 1:
                    RateImage1.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    // A half star follows the filled ones only when the fraction is strictly above
                    // 0.5. A value of 1.5 shows one full star and nothing else, while 1.6 shows
                    // one full star and a half second star.
                    if (afterPoint > 0.5)
                    {
                        RateImage2.SetOnAppTheme(Image.SourceProperty,
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalf.png"),
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalfDark.png"));
                    }
                    break;

                case 2:
                    RateImage1.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage2.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    // With 2.7, stars 1 and 2 are filled and star 3 shows half.
                    if (afterPoint > 0.5)
                    {
                        RateImage3.SetOnAppTheme(Image.SourceProperty,
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalf.png"),
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalfDark.png"));
                    }
                    break;

                case 3:
                    RateImage1.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage2.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage3.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    // With 3.74, stars 1 to 3 are filled and star 4 is half, as traced above.
                    if (afterPoint > 0.5)
                    {
                        RateImage4.SetOnAppTheme(Image.SourceProperty,
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalf.png"),
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalfDark.png"));
                    }
                    break;

                case 4:
                    RateImage1.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage2.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage3.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage4.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    // Star 5 is the last slot that can show half, so 4.6 shows four full stars and
                    // a half fifth.
                    if (afterPoint > 0.5)
                    {
                        RateImage5.SetOnAppTheme(Image.SourceProperty,
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalf.png"),
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalfDark.png"));
                    }
                    break;

                // There is no half check here because there is no sixth star. Any value from 5.0
                // up to 5.9 fills all five.
                case 5:
                    RateImage1.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage2.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage3.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage4.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    RateImage5.SetOnAppTheme(Image.SourceProperty,
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilled.png"),
                        ImageSource.FromResource("NorveLix.Resources.Images.ModalRateFilledDark.png"));
                    break;

                // Below 1 only a half first star can appear: 0.6 shows it, while 0.3 or 0 leaves
                // everything empty.
                case 0:
                    if (afterPoint > 0.5)
                    {
                        RateImage1.SetOnAppTheme(Image.SourceProperty,
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalf.png"),
                            ImageSource.FromResource("NorveLix.Resources.Images.ModalRateHalfDark.png"));
                    }

                    break;
            };

        }
        #endregion

        #region API
        /// <summary>
        /// Sets the item before the page is shown, so the stars already reflect the stored rating
        /// when it appears. The method has no await, so the returned task is already complete when
        /// it returns.
        /// </summary>
        public async Task ShowRatePage(LibraryForSP lectureObj, Action<RateEventType, LibraryForSP, double> completionHandler = null)
        {
            LectureObj = lectureObj;
            this.CompletionHandler = completionHandler;
            IsRateShowing = true;
            // The page is handed to the loading-page service instead of being pushed onto a
            // navigation stack, so HideLoadingPage in the button handlers is what closes it.
            DependencyService.Get<ILodingPageService>().ShowLoadingPage(this);
        }
        #endregion

        #region Common Events
        private void SfButton_Submit_Clicked(object sender, EventArgs e)
        {
            // The callback runs before the page is hidden and receives whatever value is on
            // screen, whether it came from the item's rating or from the last star tapped.
            CompletionHandler?.Invoke(RateEventType.Submit, LectureObj, RateValue);
            // Hides the page through the same service that showed it, so the callback has already
            // run by the time the sheet closes.
            DependencyService.Get<ILodingPageService>().HideLoadingPage();
            IsRateShowing = false;
        }

        private void SfButton_Cancel_Clicked(object sender, EventArgs e)
        {
            // Cancel passes the current RateValue as well, not the item's original rating, so the
            // receiver must tell the two outcomes apart by the event type.
            CompletionHandler?.Invoke(RateEventType.Cancel, LectureObj, RateValue);
            DependencyService.Get<ILodingPageService>().HideLoadingPage();
            IsRateShowing = false;
        }
        #endregion
    }
}
