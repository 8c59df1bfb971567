/*
 * Presents one state license entry of a profile as an editable list cell, with a state combo box,
 * a license ID entry and a reporting due date picker. The cell is its own binding context, and
 * user edits are written straight into the bound LicenseObj and flag it IsEdited. State, ID and
 * picked-date changes also raise OnSelectCardItem with MoreInformation so the page can react,
 * while the remove command raises StatesRemove. State choices come from a static list fetched
 * through IMobileApi, shared across cells and loaded by Initialize.
 */
using ApiSDK;
using ApiSDK.Tracker;
using NorveLix.Controls;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StateOfLicensureViewCell : MyViewCell, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Binds two-way by default with a null default, so LicenseObj stays null until a binding
        /// or caller sets it.
        /// </summary>
        public static readonly BindableProperty LicenseObjProperty = BindableProperty.Create(
            "LicenseObj", typeof(StateOfLicensureForProfile), typeof(StateOfLicensureViewCell), null, BindingMode.TwoWay);

        /// <summary>
        /// Resolved once when the type is first used and shared by every cell.
        /// </summary>
        static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();

        #endregion

        #region Properties

        public StateOfLicensureForProfile LicenseObj
        {
            get
            {
                return (StateOfLicensureForProfile)GetValue(LicenseObjProperty);
            }
            set
            {
                SetValue(LicenseObjProperty, value);
            }
        }

        /// <summary>
        /// Static cache of the sorted states, shared by all cells so the API is queried only while
        /// it is null or empty.
        /// </summary>
        public static ObservableCollection<StateOfLicensure> StateNameComboList { get; set; }

        private ObservableCollection<StateOfLicensure> stateNameComboDataSource;


        public ObservableCollection<StateOfLicensure> StateNameComboDataSource
        {
            get
            {
                return stateNameComboDataSource;
            }
            set
            {
                stateNameComboDataSource = value;
                OnPropertyChanged("StateNameComboDataSource");
            }
        }

        private StateOfLicensure stateNameComboDataSourceSelectedItem;

        public StateOfLicensure StateNameComboDataSourceSelectedItem
        {
            get
            {
                return stateNameComboDataSourceSelectedItem;
            }
            set
            {
                stateNameComboDataSourceSelectedItem = value;


                OnPropertyChanged("StateNameComboDataSourceSelectedItem");
            }
        }

        private string stateLicenseId;

        public string StateLicenseId
        {
            get
            {
                return stateLicenseId;
            }
            set
            {
                stateLicenseId = value;
                OnPropertyChanged("StateLicenseId");
            }
        }

        private System.DateTime? stateReportingDueDate;

        public System.DateTime? StateReportingDueDate
        {
            get
            {
                return stateReportingDueDate;
            }
            set
            {
                stateReportingDueDate = value;
                OnPropertyChanged("StateReportingDueDate");
            }
        }

        private ICommand selectDateCommand;
        public ICommand SelectDateCommand
        {
            get
            {
                return selectDateCommand;
            }
            set
            {
                selectDateCommand = value;
                OnPropertyChanged("SelectDateCommand");
            }
        }

        private ICommand removeStatesCommand;
        public ICommand RemoveStatesCommand
        {
            get
            {
                return removeStatesCommand;
            }
            set
            {
                removeStatesCommand = value;
                OnPropertyChanged("RemoveStatesCommand");
            }
        }

        #endregion

        #region Event

        public event OnSelectCardViewItem OnSelectCardItem;
        #endregion

        #region Constructor

        public StateOfLicensureViewCell()
        {
            InitializeComponent();

            // Points the XAML bindings inside View at this cell's own properties and commands
            // rather than at the list item.
            View.BindingContext = this;

            SelectDateDatepicker.OkButtonClicked += (s, e) =>
            {
                // The `as` cast yields null when the picker's new value is not a DateTime.
                StateReportingDueDate = e.NewValue as System.DateTime?;
                LicenseObj.IsEdited = true;
                LicenseObj.ReportingDueDate = StateReportingDueDate;

                OnSelectCardItem(this, new MyCardEventArgs(LicenseObj, CardSelectionType.MoreInformation));
            };

            ReportingDateEntry.TextChanged += (s, e) =>
            {
                // Only an emptied entry is handled here. It clears the license date and marks it
                // edited without raising OnSelectCardItem, and any non-empty text is ignored.
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    LicenseObj.ReportingDueDate = null;
                    LicenseObj.IsEdited = true;
                }
            };

            ComboBoxStateOfLicName.SelectionChanged += (s, e) =>
            {
                var stateOfLicensure = (StateOfLicensure)e.Value;
                // Acts only on a real change. If LicenseObj.StateAbrv is "TX" and the picked
                // item's is also "TX", nothing happens. Picking "CA" copies the abbreviation, name
                // and ID into LicenseObj and notifies the page.
                if (stateOfLicensure.StateAbrv != LicenseObj.StateAbrv)
                {
                    LicenseObj.StateAbrv = stateOfLicensure.StateAbrv;
                    LicenseObj.StateName = stateOfLicensure.StateName;
                    LicenseObj.StateId = stateOfLicensure.ID;
                    LicenseObj.IsEdited = true;
                    OnSelectCardItem(this, new MyCardEventArgs(LicenseObj, CardSelectionType.MoreInformation));
                }
            };

            StateLicenseIDEntryName.TextChanged += (s, e) =>
            {
                // Comparing first avoids marking the license edited when the text matches the
                // stored ID, such as when the entry is first filled.
                if (LicenseObj.StateLicenceId != e.NewTextValue)
                {
                    LicenseObj.IsEdited = true;
                    LicenseObj.StateLicenceId = e.NewTextValue;
                    OnSelectCardItem(this, new MyCardEventArgs(LicenseObj, CardSelectionType.MoreInformation));
                }
            };

            // The command parameter is ignored; it just opens the date picker.
            SelectDateCommand = new Command((parameter) =>
            {
                SelectDateDatepicker.IsOpen = true;
            });

            RemoveStatesCommand = new Command((parameter) =>
            {
                // Removal itself is left to whoever handles OnSelectCardItem; the cell only
                // reports the request with its LicenseObj.
                OnSelectCardItem(this, new MyCardEventArgs(LicenseObj, CardSelectionType.StatesRemove));
            });

            // Loads the state list only if LicenseObj is already set and marked IsNew at the
            // moment the constructor runs.
            if (LicenseObj != null && LicenseObj.IsNew)
            {
                // Task.Run runs Initialize on a thread-pool thread, so its PropertyChanged
                // notifications are raised from that thread.
                Task.Run(async () => 
                {
                    await Initialize();
                });
            }

            // This closes the drop-down whenever the tracker's TrackerEditCMECEProfilePage sends kDismissDropDowns.
            Xamarin.Forms.MessagingCenter.Subscribe<Views.MainContent.Tracker.TrackerEditCMECEProfilePage>(this, Services.Constants.kDismissDropDowns, (sender) =>
            {
                // Passing null as the source filter accepts the message from any
                // TrackerEditCMECEProfilePage instance.
                this.ComboBoxStateOfLicName.IsDropDownOpen = false;

            }, null);
        }

        /// <summary>
        /// Fills the shared cache if needed, gives the cell its own data source built from it, then
        /// preselects the item matching LicenseObj.
        /// </summary>
        private async Task Initialize()
        {
            if (StateNameComboList == null || StateNameComboList.Count == 0)
            {
                // Sorts the fetched states by StateName before caching, so every cell shows them
                // alphabetically.
                StateNameComboList = new ObservableCollection<StateOfLicensure>((await _mobileApi.GetAllStatesOfLicensure()).OrderBy((x) => x.StateName));
            }

            StateNameComboDataSource = StateNameComboList.ToObservableCollection();

            if (LicenseObj != null)
            {
                StateNameComboDataSourceSelectedItem = StateNameComboDataSource.Where((p) => p.StateAbrv == LicenseObj.StateAbrv).FirstOrDefault();
                // With no abbreviation match, the first state in sorted order is selected. If the
                // list is empty, the selection stays null.
                if (StateNameComboDataSourceSelectedItem == null) StateNameComboDataSourceSelectedItem = StateNameComboDataSource.FirstOrDefault();
            }
        }
        #endregion

        #region Methods

        #endregion
        #region INotify
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Setters here pass explicit names, so the CallerMemberName default is not relied on.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Opens the same date picker as SelectDateCommand, whose OK button writes the date back.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            SelectDateDatepicker.IsOpen = true;
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Clears only the cell's displayed due date property.
            this.StateReportingDueDate = null;
        }
        #endregion
    }
}
