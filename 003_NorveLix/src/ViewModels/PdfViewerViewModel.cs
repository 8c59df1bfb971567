/*
 * Holds the title and PDF stream that a viewer page binds to; both setters raise property change,
 * so the view refreshes when either is replaced.
 */
using System.IO;

namespace NorveLix.ViewModels
{
    public class PdfViewerViewModel : BaseViewModel
    {
        /// <summary>
        /// The stream is only stored and returned; this class neither opens nor disposes it.
        /// </summary>
        Stream m_pdfDocumentStream;
        string titleHeader = "";
        public PdfViewerViewModel()
        {
        }
        public string TitleHeader
        {
            get => titleHeader;
            set
            {
                titleHeader = value;
                OnPropertyChanged(nameof(TitleHeader));
            }
        }
        public Stream PdfDocumentStream
        {
            get
            {
                return m_pdfDocumentStream;
            }

            set
            {
                m_pdfDocumentStream = value;
                OnPropertyChanged(nameof(PdfDocumentStream));
            }
        }
    }
}
