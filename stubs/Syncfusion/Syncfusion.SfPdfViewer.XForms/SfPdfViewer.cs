// Stand-in for Syncfusion.SfPdfViewer.XForms.SfPdfViewer (Syncfusion.SfPdfViewer.XForms, licensed): holds the
// PDF document given as a stream, tells how many pages it has, and hands the document back on SaveDocument.
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Syncfusion.SfPdfViewer.XForms
{
    /// <summary>
    /// Shows a PDF document. Here the screen shows a line naming the page count; <see cref="PageCount"/>
    /// gives it to code.
    /// </summary>
    public class SfPdfViewer : ContentView
    {
        /// <summary>
        /// Backs <see cref="InputFileStream"/>.
        /// </summary>
        public static readonly BindableProperty InputFileStreamProperty =
            BindableProperty.Create(nameof(InputFileStream), typeof(Stream), typeof(SfPdfViewer), null,
                propertyChanged: (b, o, n) => ((SfPdfViewer)b).LoadDocument((Stream)n));

        /// <summary>
        /// Backs <see cref="IsToolbarVisible"/>.
        /// </summary>
        public static readonly BindableProperty IsToolbarVisibleProperty =
            BindableProperty.Create(nameof(IsToolbarVisible), typeof(bool), typeof(SfPdfViewer), true);

        private static readonly Regex PageObject = new Regex(@"/Type\s*/Page(?![a-zA-Z])", RegexOptions.Compiled);

        private readonly Label _status = new Label();
        private byte[] _document;

        /// <summary>
        /// Creates a viewer with no document.
        /// </summary>
        public SfPdfViewer()
        {
            Content = _status;
            ShowStatus();
        }

        /// <summary>
        /// The PDF document to show, read from its start.
        /// </summary>
        public Stream InputFileStream
        {
            get => (Stream)GetValue(InputFileStreamProperty);
            set => SetValue(InputFileStreamProperty, value);
        }

        /// <summary>
        /// Whether the viewer's toolbar is shown.
        /// </summary>
        public bool IsToolbarVisible
        {
            get => (bool)GetValue(IsToolbarVisibleProperty);
            set => SetValue(IsToolbarVisibleProperty, value);
        }

        /// <summary>
        /// Number of pages of the loaded document (0 with none).
        /// </summary>
        public int PageCount { get; private set; }

        /// <summary>
        /// Loads the PDF document read from <paramref name="stream"/> (null unloads).
        /// </summary>
        public void LoadDocument(Stream stream)
        {
            if (stream == null)
            {
                _document = null;
                PageCount = 0;
            }
            else
            {
                if (stream.CanSeek)
                {
                    stream.Position = 0;
                }

                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    _document = copy.ToArray();
                }

                PageCount = PageObject.Matches(Encoding.Latin1.GetString(_document)).Count;
            }

            ShowStatus();
        }

        /// <summary>
        /// The loaded document as a new memory stream, or null with none.
        /// </summary>
        public Stream SaveDocument()
        {
            return _document == null ? null : new MemoryStream(_document);
        }

        private void ShowStatus()
        {
            _status.Text = _document == null
                ? "No PDF document"
                : $"PDF document, {PageCount} page(s), {_document.Length} bytes";
        }
    }
}
