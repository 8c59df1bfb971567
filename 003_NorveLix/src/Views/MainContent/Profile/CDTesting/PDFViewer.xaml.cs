/*
 * Shows a PDF stream in a modal page and lets the user share, save or close it. The constructor
 * puts the stream and title on a view model and binds it before the XAML loads. Share and save
 * both write the viewer's current document to a file through the platform ISave service, named by
 * the title; share then hands that file to the system share sheet.
 */
using System;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile.CDTesting
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFViewer : ContentPage
    {       
        public bool IsCDTestingPage { get; set; }

        PdfViewerViewModel viewerViewModel = new PdfViewerViewModel();

        public PDFViewer(System.IO.Stream pdfDocumentStream,
                         string title = "Transcript", 
                         bool isCDTestingPage = false)
        {
            viewerViewModel.PdfDocumentStream = pdfDocumentStream;
            IsCDTestingPage = isCDTestingPage;
            viewerViewModel.TitleHeader = title;
            // The binding context is set before InitializeComponent, so the XAML bindings find the
            // stream and title as the controls are created.
            BindingContext = viewerViewModel;
            InitializeComponent();
        }

        private async void Share_Clicked(object sender, EventArgs e)
        {
            try
            {
                var fileString = Xamarin.Forms.DependencyService.Get<Interfaces.ISave>().Save(viewerViewModel.TitleHeader, 
                                                                  pdfViewerControl.SaveDocument() as System.IO.MemoryStream);
                // iOS tablets present the share sheet as a popover that needs an anchor, so a
                // zero-size rectangle 20 points from the top is given there; other devices pass an
                // empty rectangle.
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = viewerViewModel.TitleHeader,
                    File = new ShareFile(fileString),
                    PresentationSourceBounds = DeviceInfo.Platform == DevicePlatform.iOS
                    && DeviceInfo.Idiom == DeviceIdiom.Tablet
                        ? new System.Drawing.Rectangle(0, 20, 0, 0)
                        : System.Drawing.Rectangle.Empty,
                });
                // Logged only after the share request completes without throwing.
                Analytics.TrackEvent("Profile_Transcript_Share");
            }
            catch (Exception ex)
            {
                // A failure in saving or sharing shows a generic alert, then logs the error.
                await NorveLix.Utils.Utility.ShortAlert(NorveLix.Resources.AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while tapping on share PDF.");
            }
        }

        private async void BackPage_Clicked(object sender, EventArgs e)
        {
            
            // Passing false closes the modal without animation.
            await Shell.Current.Navigation.PopModalAsync(false);
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                string fileString = Xamarin.Forms.DependencyService.Get<Interfaces.ISave>().Save(viewerViewModel.TitleHeader,
                                                                pdfViewerControl.SaveDocument() as System.IO.MemoryStream);
                await NorveLix.Utils.Utility.ShortAlert("The PDF has been saved to " + fileString);
            }
            catch (Exception ex)
            {
                // Save failures are only alerted, not logged.
                _ = ex;
                await NorveLix.Utils.Utility.ShortAlert(NorveLix.Resources.AppResource.SystemSomethingWrongMessage);
            }
        }
    }
}
