/*
 * Fetches the quick guide image set for the current app and chooses the dark or light variant from
 * the OS theme. The constructor loads the images once and subscribes to theme changes, so that
 * each theme switch fetches the set again and replaces the bound collection. A close command
 * navigates back one level in Shell.
 */
using ApiSDK;
using ApiSDK.QuickGuide;
using NorveLix.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels.QuickGuide
{
    public class QuickGuideViewModel : BaseViewModel
    {
        List<QuickGuideImage> quickGuideImageCollection = new List<QuickGuideImage>();

        public QuickGuideViewModel()
        {

            setUpQuickGuideImages();
            // A new fetch runs on every theme change, so the light and dark images swap while the
            // page is open.
            Xamarin.Forms.Application.Current.RequestedThemeChanged += (s, a) =>
            {
                setUpQuickGuideImages();

            };

            btn_Close_Tapped = new Command(async (obj) => await ClickCloseTapped());
        }

        public List<QuickGuideImage> QuickGuideImageCollection
        {
            get { return quickGuideImageCollection; }
            set
            {
                quickGuideImageCollection = value;
                OnPropertyChanged(nameof(QuickGuideImageCollection));
            }
        }
        /*Commands*/
        public Command btn_Close_Tapped { get; }

        private async Task ClickCloseTapped()
        {
            try
            {
                    // ".." navigates up one level in the Shell stack, with animation. Failures are
                    // logged, not shown to the user.
                    await Shell.Current.GoToAsync("..", true);

            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while clicking close button from QuickGuide page ");
            }
        }

        /// <summary>
        /// Builds the new list separately and assigns it in one step. The view therefore gets a
        /// single property change, and a failed or null fetch keeps the images already shown.
        /// </summary>
        private async void setUpQuickGuideImages()
        {
            try
            {

                // The "default" argument and the app name are both passed to the API as they
                // stand.
                QuickGuideImages quickGuideImages = await _mobileApi.GetQuickGuideImages("default",AppManager.Instance.AppName);
                List<QuickGuideImage> tmpCollection = new List<QuickGuideImage>();
                if (quickGuideImages != null)
                {
                    // The theme is read when the response arrives, not when the request starts.
                    if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
                    {

                        foreach(var tmp in quickGuideImages.introImagesDark)
                        {
                            tmpCollection.Add(new QuickGuideImage(tmp));
                        }
                    }
                    else
                    {
                        foreach (var tmp in quickGuideImages.introImages)
                        {
                            tmpCollection.Add(new QuickGuideImage(tmp));
                        }

                    }

                    QuickGuideImageCollection = tmpCollection;

                }
            }
            catch (Exception exp)
            {
                exp.AnalyticsLogError("Error while showing Quick Guide.");
            }

        }
    }
}
