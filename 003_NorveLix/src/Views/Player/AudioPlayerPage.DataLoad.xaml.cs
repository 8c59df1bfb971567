/*
 * Loads lecture data and starts playback on the UI thread, and shows a post-test success modal
 * before moving the accordion on to its next section.
 */
using NorveLix.Resources;
using NorveLix.Utils;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        public async Task GetDataAsync(bool isSample) {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                // Runs before InitPlay, and GetSampleDataAsync keeps the same order.
                GetLectureDataByID();
                audioplayerviewmodel.InitPlay(isSample);
            }).ConfigureAwait(false);
        }

        public async Task GetSampleDataAsync(bool isSample)
        {
            await Device.InvokeOnMainThreadAsync(async () =>
            {
                GetLectureDataByID();

                audioplayerviewmodel.InitPlay(isSample);
            }).ConfigureAwait(false);
        }

        private bool OpenPostTestSuccessModal(string arg)
        {
            // The caller is not kept waiting: the method returns false at once, before the modal
            // or the accordion change has happened.
            Task.Run(async () =>
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        var moreInformationPage = new MoreInformationPage();
                        moreInformationPage.InitForm(AppResource.CRNAPosttestModalHeader, arg);
                        await Shell.Current.Navigation.PushModalAsync(moreInformationPage);
                        // Runs only after the modal push completes; it collapses the fourth
                        // accordion item and expands the fifth.
                        Accordion.Items[3].IsExpanded = false;
                        Accordion.Items[4].IsExpanded = true;
                        // Height follows the grid plus 200, so a 600-unit grid gives 800.
                        Accordion.HeightRequest = AudioViewGrid.Height + 200d;
                    }
                    catch (Exception e)
                    {
                        // Any failure in the push or the accordion update is logged and not
                        // rethrown.
                        UtilityExtension.AnalyticsLogError(e, "Error while opening success message model in CRNA Evaluation");
                    }
                }).ConfigureAwait(false);
            }).ConfigureAwait(false);
            return false;
        }
    }
}
