/*
 * Binds MiniPlayerView to a view model from MiniAudioPlayerViewModel.GetMiniAudioPlayer and opens
 * the full audio player when the summary label is tapped. The tap runs inside the view model's
 * RunIsBusyTaskAsync, then branches by platform: Android pushes the player page modally through
 * the Shell, while iOS hands it to a dependency service. Errors are logged, and the last allocated
 * size is recorded.
 */
using NorveLix.Interfaces;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.Views.Player;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Custom_Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MiniAudioPlayer : ContentView
    {
        private double width1;
        private double height1;
        /// <summary>
        /// Created with the field, so the view model exists before the constructor sets it as
        /// MiniPlayerView's binding context.
        /// </summary>
        private MiniAudioPlayerViewModel miniAudioPlayerVM = MiniAudioPlayerViewModel.GetMiniAudioPlayer();
        public MiniAudioPlayer()
        {
            InitializeComponent();
            MiniPlayerView.BindingContext = miniAudioPlayerVM;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 1;
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                await miniAudioPlayerVM.RunIsBusyTaskAsync(async () => 
                { 
                    try
                    {
                        // Only the "Android" and "iOS" strings are handled; any other platform
                        // leaves the tap without effect.
                        if (Device.RuntimePlatform == "Android")
                        {
                            AudioPlayerPage audioPlayer = MiniAudioPlayerViewModel.GetAudioPlayerInstance();
                            // A null page instance means the tap pushes nothing.
                            if (audioPlayer != null)
                                await Shell.Current.Navigation.PushModalAsync(audioPlayer);
                        }
                        else if (Device.RuntimePlatform == "iOS")
                        {
                            // Check for playing lecture
                            if (MiniAudioPlayerViewModel.LecturesList != null && MiniAudioPlayerViewModel.PlayingLecture != null)
                            {
                                // Reached only when both LecturesList and PlayingLecture are
                                // non-null.
                                AudioPlayerPage audioPlayer = MiniAudioPlayerViewModel.GetAudioPlayerInstance();
                                DependencyService.Get<AudioPlayerInterface>().ShowLoadingPage(audioPlayer);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged and swallowed, so the async tap handler does not rethrow.
                        ex.AnalyticsLogError("Error while initializing Mini Audio Player.");
                    }
                });
            };
            lblSummary.GestureRecognizers.Add(tapGestureRecognizer);
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Both fields start at 0, so the first non-zero allocation is always stored.
            if (width != width1 || height != height1)
            {
                width1 = width;  // save for next time
                height1 = height;
            }
        }
    }
}
