/*
 * Shows a Xamarin.Forms ContentPage as a full-screen, transparent, non-cancelable Android dialog
 * over the current activity, as a loading overlay. InitLoadingPage builds the dialog from the
 * page's native renderer and keeps it in _dialog. ShowLoadingPage dismisses any dialog it already
 * holds, rebuilds it and shows it. HideLoadingPage dismisses the dialog and clears the field. The
 * shared _dialog field links the three calls, so the service holds one overlay at a time.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using NorveLix.Interfaces;
using NorveLix.Utils;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="LodingPageServiceDroid" />.
    /// </summary>
    internal class LodingPageServiceDroid : ILodingPageService
    {
        /// <summary>
        /// Defines the _nativeView.
        /// </summary>
        private Android.Views.View _nativeView;

        /// <summary>
        /// Defines the _dialog.
        /// </summary>
        private Android.App.Dialog _dialog;

        /// <summary>
        /// The InitLoadingPage.
        /// </summary>
        /// <param name="loadingIndicatorPage">The loadingIndicatorPage<see cref="ContentPage"/>.</param>
        public void InitLoadingPage(ContentPage loadingIndicatorPage)
        {
            // With a null page nothing is built, and _dialog keeps whatever it held before.
            if (loadingIndicatorPage != null)
            {
                // The page gets a parent and a layout the size of the main page, so the overlay
                // has the same measured area as the app's main screen.
                loadingIndicatorPage.Parent = Application.Current.MainPage;
                loadingIndicatorPage.Layout(new Rectangle(0, 0, Application.Current.MainPage.Width, Application.Current.MainPage.Height));

                // Reuses the page's renderer if it has one, or creates one against the current
                // activity.
                var nativeLoadingIndicatorPage = loadingIndicatorPage.GetOrCreateRenderer();
                _nativeView = nativeLoadingIndicatorPage.View;
                // An Android view can have only one parent. If the page was shown before, its
                // native view is still attached to the old dialog and must be detached before
                // SetContentView.
                if (_nativeView.Parent != null)
                {
                    ((ViewGroup)_nativeView.Parent).RemoveView(_nativeView);
                }

                _dialog = new Android.App.Dialog(CrossCurrentActivity.Current.Activity);
                // Android requires window features to be requested before content is set, so this
                // call must come before SetContentView.
                _dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
                // Back presses and outside touches do not close it; it goes away through
                // HideLoadingPage or the next ShowLoadingPage.
                _dialog.SetCancelable(false);
                _dialog.SetContentView(_nativeView);
                var window = _dialog.Window;
                // The window is stretched to full screen, is not dimmed, and has a transparent
                // background, so only the page's own drawing shows over the activity.
                window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                window.ClearFlags(WindowManagerFlags.DimBehind);

                window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
            }
        }

        /// <summary>
        /// The ShowLoadingPage.
        /// </summary>
        /// <param name="loadingIndicatorPage">The loadingIndicatorPage<see cref="ContentPage"/>.</param>
        public void ShowLoadingPage(ContentPage loadingIndicatorPage)
        {
            try
            {
                if (_dialog != null)
                {
                    _dialog.Dismiss();
                    _dialog = null;
                }

                InitLoadingPage(loadingIndicatorPage);
                // If InitLoadingPage built nothing, _dialog is null here, and the resulting
                // exception is caught and logged by the outer handler.
                if (!_dialog.IsShowing)
                {
                    try
                    {
                        // Show can throw when the activity's window is no longer valid. That error
                        // is logged here and the method returns normally.
                        _dialog.Show();
                    }
                    catch (Exception Ex)
                    {
                        Ex.AnalyticsLogError("Widnow manager error while showing a  dialog in one of the context");
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error showing loading page");
            }
        }

        /// <summary>
        /// The XamFormsPage_Appearing.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        private void XamFormsPage_Appearing(object sender, EventArgs e)
        {
            // Rotates the content one full turn from its current angle, over 800 ms at 16 ms
            // frames. The repeat callback returns true, so the turn restarts until the named
            // animation is aborted.
            var rotation = new Animation(d => ((ContentPage)sender).Content.Rotation = d, ((ContentPage)sender).Content.Rotation, ((ContentPage)sender).Content.Rotation + 360, Easing.Linear);

            rotation.Commit(((ContentPage)sender).Content, "RotationLoopAnimation", 16, 800, null, null, () => true);
        }

        /// <summary>
        /// The HideLoadingPage.
        /// </summary>
        public void HideLoadingPage()
        {
            if (_dialog != null)
            {
                try
                {
                    _dialog.Dismiss();
                    // If Dismiss throws, _dialog keeps its reference, and the next ShowLoadingPage
                    // tries to dismiss it again.
                    _dialog = null;
                }
                catch (Exception Ex)
                {
                    Ex.AnalyticsLogError("Widnow manager error while dismissing a  dialog in one of the context");
                }
            }
        }
    }
}
