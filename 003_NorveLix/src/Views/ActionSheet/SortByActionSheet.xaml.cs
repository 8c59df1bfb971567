/*
 * Shows a sheet of sort options bound to SortByModelList and reports the user's choice through
 * OnSelectCardItem. Assigning the list sets the sheet height through MainGridHeight. Tapping a row
 * marks it as the only selected option and sends every option plus the chosen name; the cancel
 * button or a failed tap sends null with "Cancel".
 */
using NorveLix.Fonts;
using NorveLix.Models;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.ActionSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortByActionSheet : ContentPage, INotifyPropertyChanged
    {
        #region Variables
        private double sortByModelListRowHeight = 55;
        private double mainGridHeight;
        /// <summary>
        /// Subscribers receive either the full option list with the tapped name, or null with
        /// "Cancel".
        /// </summary>
        public delegate void OnSelectCardViewItem(object sender, MySortByEventArgs e);
        private ObservableCollection<SortByModel> sortByModelList;
        public bool IsSortByShowing = false;
        #endregion
        #region Properties
        public double MainGridHeight
        {
            get
            {
                return mainGridHeight;
            }
            set
            {
                mainGridHeight = value;
                OnPropertyChanged(nameof(MainGridHeight));
            }
        }
        public double SortByModelListRowHeight
        {
            get
            {
                return sortByModelListRowHeight;
            }
            set
            {
                sortByModelListRowHeight = value;
                OnPropertyChanged(nameof(SortByModelListRowHeight));
            }
        }
        public ObservableCollection<SortByModel> SortByModelList
        {
            get
            {
                return sortByModelList;
            }
            set
            {
                // One row per option, one extra row and 55 fixed units; with row height 55 and
                // three options this is 55*3+55+45+10 = 275. The value must not be null, and a
                // later row height change does not recompute this.
                MainGridHeight = SortByModelListRowHeight * value.Count + SortByModelListRowHeight + 45 + 10;
                sortByModelList = value;
                OnPropertyChanged(nameof(SortByModelList));
            }
        }
        #endregion

        #region Event Handlers
        public event OnSelectCardViewItem OnSelectCardItem;
        #endregion

        #region Constructor
        public SortByActionSheet()
        {
            InitializeComponent();
            listView.ItemTapped += (s, e) =>
            {
                try
                {
                    SortByModel TempSortByModel = e.Item as SortByModel;
                    // The predicate sets IsSelected true only where the id matches the tapped one,
                    // clears it elsewhere and always returns true, so ToObservableCollection runs
                    // it over every option and returns them all.
                    var TempResult = SortByModelList.Where(q =>
                    {
                        if (TempSortByModel.Id == q.Id)
                        {
                            q.IsSelected = true;
                        }
                        else
                        {
                            q.IsSelected = false;
                        }
                        return true;
                    }).ToObservableCollection();
                    OnSelectCardItem.Invoke(this, new MySortByEventArgs(TempResult, TempSortByModel.Name));

                }
                catch (Exception)
                {
                    // A tapped item that is not a SortByModel leaves TempSortByModel null, so the
                    // predicate throws and the tap is reported as a cancel.
                    OnSelectCardItem.Invoke(this, new MySortByEventArgs(null, "Cancel"));
                }
            };
        }
        #endregion

        #region Events
        /// <summary>
        /// Hides the page's own PropertyChanged, so OnPropertyChanged below raises only this event.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SfButton_Cancel_Clicked(object sender, EventArgs e)
        {
            // Same result as a failed tap, so subscribers treat both as a cancel.
            OnSelectCardItem.Invoke(this, new MySortByEventArgs(null, "Cancel"));
        }
        #endregion
    }
}
