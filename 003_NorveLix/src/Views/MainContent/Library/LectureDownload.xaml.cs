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
        public LectureDownload()
        {
            InitializeComponent();
        }

        private void btn_LectureDownload_Clicked(System.Object sender, System.EventArgs e)
        {
            // Reset first so each press restarts the bar from empty, not from the XAML's 0.6.
            pb_ProgressBar.Progress = 0;
            Task.Run(() => {
                for (var i = 0; i < 1000; i++)
                {
                    Thread.Sleep(5);
                    // Progress goes 0 to 0.999 over at least 5 seconds.
                    pb_ProgressBar.Progress = i / 1000d;
                }
            });
        }
    }
}
