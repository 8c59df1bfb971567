// Stand-in for Xamarin.Essentials.Share, ShareTextRequest, ShareFileRequest and ShareFile (not
// usable on this platform): the share sheet the OS would open is recorded on DeviceActions.Log.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the OS share sheet.
    /// </summary>
    public static class Share
    {
        /// <summary>
        /// Shares text and/or a link: logs "share: &lt;title&gt; &lt;uri&gt; &lt;text&gt;".
        /// </summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (string.IsNullOrEmpty(request.Text) && string.IsNullOrEmpty(request.Uri))
            {
                throw new ArgumentException("Both the text and uri are invalid. Make sure to include at least one of them.");
            }
            DeviceActions.Record(Join("share:", request.Title, request.Uri, request.Text));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shares one file: logs "share-file: &lt;title&gt; &lt;path&gt; (&lt;bytes&gt; bytes)".
        /// </summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            if (request.File == null)
            {
                throw new ArgumentException("File must not be null.", nameof(request));
            }
            var file = new FileInfo(request.File.FullPath);
            if (!file.Exists)
            {
                throw new FileNotFoundException("The file to share does not exist.", file.FullName);
            }
            DeviceActions.Record(Join("share-file:", request.Title, file.FullName, $"({file.Length} bytes)"));
            return Task.CompletedTask;
        }

        private static string Join(params string[] parts) =>
            string.Join(" ", Array.FindAll(parts, p => !string.IsNullOrEmpty(p)));
    }

    /// <summary>
    /// Text and/or link to share.
    /// </summary>
    public class ShareTextRequest
    {
        /// <summary>Title of the share sheet.</summary>
        public string Title { get; set; }

        /// <summary>Text to share.</summary>
        public string Text { get; set; }

        /// <summary>Link to share.</summary>
        public string Uri { get; set; }
    }

    /// <summary>
    /// One file to share.
    /// </summary>
    public class ShareFileRequest
    {
        /// <summary>Title of the share sheet.</summary>
        public string Title { get; set; }

        /// <summary>The file.</summary>
        public ShareFile File { get; set; }

        /// <summary>Where an iPad popover is anchored; unused on a phone.</summary>
        public System.Drawing.Rectangle PresentationSourceBounds { get; set; }
    }

    /// <summary>
    /// A file on the phone, by full path.
    /// </summary>
    public class ShareFile
    {
        /// <summary>
        /// Names the file at <paramref name="fullPath"/>.
        /// </summary>
        public ShareFile(string fullPath)
        {
            FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath));
        }

        /// <summary>Full path of the file.</summary>
        public string FullPath { get; }
    }
}
