/*
 * Fakes a lecture download on the button click: a background loop sleeps 5 ms per step for 1000
 * steps and posts each fraction to the progress bar on the UI thread, so a run lasts about five
 * seconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LectureDownload : ContentPage
    {
        private int downloadRun;

        public LectureDownload()
        {
            InitializeComponent();
        }

        private void btn_LectureDownload_Clicked(System.Object sender, System.EventArgs e)
        {
            // Each click takes a new run number, and an older loop stops as soon as it sees the
            // counter has moved on.
            var run = ++downloadRun;
            pb_ProgressBar.Progress = 0;
            Task.Run(() => {
                for (var i = 0; i < 1000; i++)
                {
                    Thread.Sleep(5);
                    if (run != Volatile.Read(ref downloadRun))
                        return;
                    var progress = i / 1000d;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Rechecked on the UI thread because updates queued before a newer click
                        // could otherwise overwrite its reset progress.
                        if (run == downloadRun)
                            pb_ProgressBar.Progress = progress;
                    });
                }
            });
        }
    }
}
