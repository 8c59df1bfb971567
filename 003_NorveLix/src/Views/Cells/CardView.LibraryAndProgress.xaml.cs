/*
 * Updates one card cell for a lecture: adding the lecture to the library, switching between
 * selection mode and play mode, and drawing its progress bar and credit badge from a library
 * model. SaveToLibrary sends a one-lecture request behind a loading page and, on success, swaps
 * the action buttons so that only play and download stay visible. CellViewSelectState changes
 * several bindable layout values and adds or removes the tap-to-play recognizer. UpdateProgress
 * turns the model's length and bookmark into a minutes label and a 0–1 progress fraction, then
 * styles the cell by its numeric status. The finalizer removes this cell's MessagingCenter
 * subscriptions.
 */
using Syncfusion.XForms.ProgressBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Essentials;
using NorveLix.Utils;
using NorveLix.Models;
using System.Threading.Tasks;
using ApiSDK.MyLibrary;

using NorveLix.Services;
using Refit;
using NorveLix.Resources;
using Syncfusion.XForms.Buttons;
using NorveLix.ViewModels;

namespace NorveLix.Views.Cells
{
    public partial class CardView : Controls.MyViewCell, INotifyPropertyChanged
    {
        private async System.Threading.Tasks.Task SaveToLibrary()
        {
            // With no lecture bound there is nothing to send, so no request is made and no loading
            // page is shown.
            if (LectureObj == null)
                return;

            List<int> selLecture = new List<int>();
            selLecture.Add(LectureObj.LectureId);

            var request = new AddUpdateLecturesRequest { Lectures = selLecture, IsFromCatalog = true };

            // The loading page is closed before either alert, so the alert is not shown on top of
            // it.
            await Utility.ShowLoadingPage();

            var response = await LectureGroup.AddLecturesToLibrary(request);
            await Utility.HideLoadingPage();
            if (response)
            {
                // On success only Play and the download grid stay visible; Buy, Add, Pending and
                // Sample are hidden.
                BuyImageButton.IsVisible = false;
                ADDImageButton.IsVisible = false;
                PlayImageButton.IsVisible = true;
                PendingImageButton.IsVisible = false;
                DownloadImgBtnGrid.IsVisible = true;
                SampleImgBtn.IsVisible = false;

                await Utility.ShortAlert(AppResource.LectureAddedToMyLibraryMessage);
            }
            else
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
            }
        }

        /// <summary>
        /// MessagingCenter matches an unsubscribe by subscriber, sender type, argument type and
        /// message name, so each pair here has to use the same types as the matching subscribe.
        /// This runs only when the garbage collector finalizes the cell, not when it scrolls out of
        /// view.
        /// </summary>
        ~CardView()
        {
            MessagingCenter.Unsubscribe<LibraryViewModel, long>(
                this,
                Constants.kLectureCancelDownloadIdentifier);
            MessagingCenter.Unsubscribe<LibraryViewModel, long>(
                this,
                Constants.kLectureExceptionWhileDownloadIdentifier);
            MessagingCenter.Unsubscribe<LibraryViewModel, long>(
                this,
                Constants.kLectureDownloadCompletedIdentifier);
            MessagingCenter.Unsubscribe<LibraryViewModel, List<object>>(
                this,
                Constants.kLectureDownloadProgressIdentifier);
            MessagingCenter.Unsubscribe<LibraryViewModel, long>(
                this,
                Constants.kLectureStartLectureDownloadIdentifier);
            MessagingCenter.Unsubscribe<LibraryViewModel>(
                this,
                Constants.kAddToPlaylistIdentifier);
            // This message is keyed by a literal string rather than a Constants entry, and its
            // sender type is object.
            MessagingCenter.Unsubscribe<object, PurchaseStatus>(this, "Product purchase status");
        }

        public void IsCellEdited(bool value)
        {
        }
        /// <summary>
        /// In edit mode the selection image shows and the progress frame hides. Content moves to
        /// column 1 with span 1, and the name spans 2 columns. The tap recognizer is removed so a
        /// tap does not start playback. In normal mode all of this is reversed.
        /// </summary>
        private void CellViewSelectState(bool isEdited)
        {
            if (isEdited)
            {
                IsSelectionImgCellVisible = true;
                ProgressBarFrame.IsVisible = false;
                IsCardViewGridColumnCell = 1;
                IsCardViewGridColumnSpanCell = 1;
                IsCardViewNameStackLayoutNameColumnSpanCell = 2;
                IsPlayStackLayoutNameVisible = false;
                MainGrid.GestureRecognizers.Remove(TapPlayGestureRecognizer);
            }
            else
            {
                IsSelectionImgCellVisible = false;
                ProgressBarFrame.IsVisible = true;
                IsCardViewGridColumnCell = 0;
                IsCardViewGridColumnSpanCell = 2;
                IsCardViewNameStackLayoutNameColumnSpanCell = 1;
                IsPlayStackLayoutNameVisible = true;
                // Removing before adding keeps exactly one copy of the recognizer, even when
                // normal mode is applied several times in a row.
                MainGrid.GestureRecognizers.Remove(TapPlayGestureRecognizer);
                MainGrid.GestureRecognizers.Add(TapPlayGestureRecognizer);
            }
        }

        private async void View_BindingContextChanged(object sender, EventArgs e)
        {
            ;
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName with the name of the calling property setter when no
        /// argument is given.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Minutes are rounded up. For example, a length of 125 s gives 2 min and 5 s, so the label
        /// reads "3 min", while 120 s reads "2 min". With a bookmark of 50 and a length of 125, p =
        /// 50*100/125/100 = 0.4. If the length is negative, the label is left unchanged and p stays
        /// 0.
        /// </summary>
        private void UpdateProgress(LibraryForSP model)
        {
            double p = 0;

            int lecLength = model.LectureLength;
            int bookmark = model.Bookmark;
            if (lecLength >= 0)
            {
                long minutes = lecLength / 60;
                long seconds = lecLength - (minutes * 60);
                // A length of 0 is guarded so p becomes 0 instead of dividing by zero. The result
                // is not clamped, so a bookmark past the length gives a value above 1.
                p = lecLength == 0 ? 0 : bookmark * 100d / lecLength / 100;

				if (seconds > 0)
				{
                    PlayedLengthLbl.Text = string.Format("{0} min", minutes + 1);
				}
				else
				{
                    PlayedLengthLbl.Text = string.Format("{0} min", minutes );
				}

			}

            // Statuses 0 and 1 share their colours and differ only in the bar, which is empty for
            // 0 and set to p for 1. Statuses 2 and 3 fill the bar. Status 3 also fills the credit
            // frame, turns its text white and shows a tick image. Negative or unlisted values
            // leave the previous styling as it was.
            if (model.Status >= 0)
            {

                switch (model.Status)
                {
                    case 0:
                        // SetAppThemeColor takes the light-theme colour first and the dark-theme
                        // colour second.
                        CreditFrameView.SetAppThemeColor(Frame.BackgroundColorProperty, Color.FromHex("E7F2FC"), Color.FromHex("4F4E4E"));
                        ProgressBarFrame.SetAppThemeColor(Frame.BorderColorProperty, Color.FromHex("6F95B6"), Color.FromHex("BFBFBF"));
                        ProgressBarView.SetAppThemeColor(SfLinearProgressBar.ProgressColorProperty, Color.FromHex("6F95B6"), Color.FromHex("BFBFBF"));
                        CreditScoreLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("006095"), Color.FromHex("FFFFFF"));
                        // Clearing the source removes any tick left on this cell from an earlier
                        // status-3 rendering.
                        CreditCompletedImage.Source = null;
                        ProgressBarView.Progress = 0;
                        break;
                    case 1:
                        CreditFrameView.SetAppThemeColor(Frame.BackgroundColorProperty, Color.FromHex("E7F2FC"), Color.FromHex("4F4E4E"));
                        ProgressBarFrame.SetAppThemeColor(Frame.BorderColorProperty, Color.FromHex("6F95B6"), Color.FromHex("BFBFBF"));
                        ProgressBarView.SetAppThemeColor(SfLinearProgressBar.ProgressColorProperty, Color.FromHex("6F95B6"), Color.FromHex("BFBFBF"));
                        CreditScoreLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("006095"), Color.FromHex("FFFFFF"));
                        CreditCompletedImage.Source = null;
                        ProgressBarView.Progress = p;
                        break;
                    case 2:
                        CreditFrameView.SetAppThemeColor(Frame.BackgroundColorProperty, Color.FromHex("E7F2FC"), Color.FromHex("4F4E4E"));
                        ProgressBarFrame.SetAppThemeColor(Frame.BorderColorProperty, Color.FromHex("014E87"), Color.FromHex("A1D1ED"));
                        ProgressBarView.SetAppThemeColor(SfLinearProgressBar.ProgressColorProperty, Color.FromHex("014E87"), Color.FromHex("A1D1ED"));
                        CreditScoreLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("006095"), Color.FromHex("FFFFFF"));
                        CreditCompletedImage.Source = null;
                        ProgressBarView.Progress = 1;
                        break;
                    case 3:
                        CreditFrameView.SetAppThemeColor(Frame.BackgroundColorProperty, Color.FromHex("105083"), Color.FromHex("3594D3"));
                        ProgressBarFrame.SetAppThemeColor(Frame.BorderColorProperty, Color.FromHex("014E87"), Color.FromHex("A1D1ED"));
                        ProgressBarView.SetAppThemeColor(SfLinearProgressBar.ProgressColorProperty, Color.FromHex("014E87"), Color.FromHex("A1D1ED"));
                        CreditScoreLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("FFFFFF"), Color.FromHex("FFFFFF"));
                        // The tick images are loaded as embedded resources by their full resource
                        // names, with one image for each app theme.
                        CreditCompletedImage.SetOnAppTheme(Image.SourceProperty, ImageSource.FromResource(
                         "NorveLix.Resources.Images.CompletedTickLight.png"),
                        ImageSource.FromResource(
                         "NorveLix.Resources.Images.CompletedTickDark.png")
                        );
                        ProgressBarView.Progress = 1;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
