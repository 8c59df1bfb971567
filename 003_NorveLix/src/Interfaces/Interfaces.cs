using System;
using System.IO;
using Xamarin.Forms;

namespace NorveLix.Interfaces
{
    /// <summary>
    /// Short messages shown by the platform (a toast on Android).
    /// </summary>
    public interface IMessage
    {
        void LongAlert(string message);

        void ShortAlert(string message);

        void ShortAlert(string message, int delay);
    }

    /// <summary>
    /// Shows a page over the current screen while work runs (the loading indicator, action sheets).
    /// </summary>
    public interface ILodingPageService
    {
        void InitLoadingPage(ContentPage loadingIndicatorPage);

        void ShowLoadingPage(ContentPage loadingIndicatorPage);

        void HideLoadingPage();
    }

    /// <summary>
    /// The loading overlay of the iOS player; only iOS branches call it.
    /// </summary>
    public interface AudioPlayerInterface
    {
        void ShowLoadingPage(Page page);

        void HideLoadingPage();
    }

    /// <summary>
    /// Saves a stream to a file of the app and returns its path.
    /// </summary>
    public interface ISave
    {
        string Save(string fileNamePath, MemoryStream stream);
    }

    /// <summary>
    /// The name of the running app variant.
    /// </summary>
    public interface IAppInfo
    {
        string AppName();
    }

    /// <summary>
    /// Hands on what a tapped notification carries.
    /// </summary>
    public interface INotificationReceiver
    {
        event EventHandler<string> NotificationReceived;

        event EventHandler<string> ErrorReceived;

        void RaiseErrorReceived(string message);

        void RaiseNotificationReceived(string message);
    }

    /// <summary>
    /// Hides the on-screen keyboard.
    /// </summary>
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }

    /// <summary>
    /// Downloads a file into a folder and tells when it is saved.
    /// </summary>
    public interface IDownLoader
    {
        void DownloadFile(string url, string folder);

        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }

    /// <summary>
    /// Whether a download was saved.
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved { get; set; }

        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
