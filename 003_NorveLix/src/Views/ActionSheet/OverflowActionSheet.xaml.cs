/*
 * A Xamarin.Forms page that works as a custom action sheet, listing overflow options for one item.
 * ShowOverflowPage stores the item, the callback and the option list, sizes the page from the
 * list's count, and then shows itself through the loading-page service. Tapping a selected option,
 * or pressing cancel, hides the page and passes the item to the stored callback, with the chosen
 * event type or None. ShowOverflowPage has to run first, because the tap and cancel handlers read
 * the item and callback it stores.
 */
using ApiSDK.MyLibrary;
using NorveLix.Interfaces;
using NorveLix.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.ActionSheet {
    /// Helper class for Overflow AcionSheet.
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OverflowActionSheet : ContentPage, INotifyPropertyChanged {

        #region Fields
        private LibraryForSP lectureObj;
        private Action<LibraryForSP, OverflowEventType> CompletionHandler;
        /// <summary>
        /// The 55 default row height is the unit used in the MainGridHeight formula in the
        /// SortByModelList setter.
        /// </summary>
        private double sortByModelListRowHeight = 55, mainGridHeight;
        private ObservableCollection<SortByModel> sortByModelList;
        #endregion

        #region Constructor
        /// Initializing a new instance of OverflowActionSheet class.
        public OverflowActionSheet() {
            InitializeComponent();
            listView.ItemTapped += async (sender, e) => {
                var listValues = e.Item as SortByModel;
                // Only options marked IsSelected close the sheet and report their type; taps on
                // any other option do nothing.
                if (listValues.IsSelected) {
                    DependencyService.Get<ILodingPageService>().HideLoadingPage();
                    // The page is hidden before the callback runs, and with no callback it still
                    // closes without notifying anyone.
                    CompletionHandler?.Invoke(LectureObj, listValues.type);
                }
            };
        }
        #endregion

        #region Property
        public LibraryForSP LectureObj {
            get {
                return lectureObj;
            }
            set {
                lectureObj = value;
                OnPropertyChanged(nameof(LectureObj));
            }
        }

        public double SortByModelListRowHeight {
            get => sortByModelListRowHeight;
            set {
                sortByModelListRowHeight = value;
                OnPropertyChanged(nameof(SortByModelListRowHeight));
            }
        }

        public double MainGridHeight {
            get => mainGridHeight;
            set {
                mainGridHeight = value;
                OnPropertyChanged(nameof(MainGridHeight));
            }
        }

        public ObservableCollection<SortByModel> SortByModelList {
            get {
                return sortByModelList;
            }
            set {
                // The page is one row per option, plus one more row, plus 55 fixed; for example, 3
                // options at 55 give 55*3 + 55 + 45 + 10 = 275.
                MainGridHeight = (SortByModelListRowHeight * value.Count) + SortByModelListRowHeight + 45 + 10;
                sortByModelList = value;
                OnPropertyChanged(nameof(SortByModelList));
            }
        }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// Method to open overflow page
        /// Model class of the page
        /// List values for Sortby
        /// Call back method when sortby selected - passed the obj and event occured.
        /// Custom Action sheet page 
        public async Task ShowOverflowPage(LibraryForSP lectureObj, ObservableCollection<SortByModel> listObj, Action<LibraryForSP, OverflowEventType> completionHandler = null) {
            LectureObj = lectureObj;
            CompletionHandler = completionHandler;
            SortByModelList = listObj;
            // Nothing here is awaited, so the task finishes as soon as the page is handed to the
            // service.
            DependencyService.Get<ILodingPageService>().ShowLoadingPage(this);
        }

        private void SfButton_Cancel_Clicked(object sender, EventArgs e) {
            DependencyService.Get<ILodingPageService>().HideLoadingPage();
            CompletionHandler?.Invoke(LectureObj, OverflowEventType.None);
        }
    }
}
