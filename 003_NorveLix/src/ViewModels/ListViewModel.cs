/*
 * Builds test data for a list view. The constructor calls GenerateSource with 10, which fills a
 * DataTable named PlayList with one row per index and then copies each DataRow into ContactsInfo.
 * Each row holds its index and the playlist name at that index. The action, speciality and author
 * strings are picked at random, so two instances differ in those three columns.
 */
using System;
using System.Data;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;

namespace NorveLix.ViewModels

{
    [Preserve(AllMembers = true)]
    public class ListViewModel
    {
        #region Fields

        private readonly string[] ActionType = new string[] { "Play", "Play", "Play", "Play", "Play" };
        private readonly string[] Author = new string[] { "Alex P Morgan", "Jordan T Reyes", "Casey L Whitford", "Robin E Hale", "Taylor M Brooks", "Sam D Linden" };
        private readonly string[] Speciality = new string[] { "Anesthesiology", "Cardiology", "Family Medicine", "Emergency Medicine", "Internal Medicine"};
        private readonly string[] PlayListName = new string[] { "Adrenal Disorders in Infants and Children", "Cardiovascular Infections in Children",
            "Drug-induced Liver Injury", "Update in Pediatric Ophthalmology", "Management of Neonatal Jaundice", "Zoonotic Infections in Children",
            "Advances in less invasive surgery", "Update on prostate cancer pathology", "Hypogonadism and testosterone replacement therapy", "Update on penile implant surgery", "Focal Therapy for Prostate Cancer: Pro and Con" };

        /// <summary>
        /// A random number generator that will create random numbers.
        /// </summary>
        private Random random = new Random();

        // for test data purpose
        public DataTable dt;

        public ListViewModel()
        {
            GenerateSource(10);
        }

        private ObservableCollection<object> contactsInfo;
        public ObservableCollection<object> ContactsInfo
        {
            get
            {
                return contactsInfo;
            }
            set
            {
                contactsInfo = value;
            }
        }
        #endregion
        /// <summary>
        /// count must not exceed 11, the length of PlayListName, because row i reads
        /// PlayListName[i]; with 10 the rows get Ratings 0 to 9 and the first ten names.
        /// </summary>
        public void GenerateSource(int count)
        {
            contactsInfo = new ObservableCollection<object>();
            dt = new DataTable("PlayList");
            dt.Columns.Add("Ratings", typeof(int));
            dt.Columns.Add("PlayListName", typeof(string));
            dt.Columns.Add("Action", typeof(string));
            dt.Columns.Add("Speciality", typeof(string));
            dt.Columns.Add("Date", typeof(string));
            
            dt.Columns.Add("Author", typeof(string));

            for (int i = 0; i < count; i++)
            {
                // Values follow the column order added above. random.Next(0,5) returns 0 to 4, so
                // each random pick indexes one of the first five entries of its array. Date is
                // today's date as a short date string in the current culture, the same on every
                // row.
                dt.Rows.Add(new object[] { i, PlayListName[i], ActionType[random.Next(0,5)],Speciality[random.Next(0,5)], DateTime.Today.Date.ToShortDateString(), Author[random.Next(0, 5)] });
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The DataRow reference itself is added, so ContactsInfo and dt hold the same row
                // instances.
                this.contactsInfo.Add(dt.Rows[i]);
            }
        }
    }
}
